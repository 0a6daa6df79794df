/*
 * Smoke bullet that, while selfControlOn is set (OnStart sets it), skips base movement and follows
 * its own timeline. Here life counts up from zero rather than down. The head is hidden until 1.2
 * seconds, the cloud then drifts toward negative z while sinking until 2 seconds, and it slows to
 * a stop by 3 seconds. It starts fading after 9 seconds. Damage does not lower HP; instead it
 * weakens the player's current ball, unless it comes from a bomb, and then fades the cloud out.
 */
using System.Collections;
using UnityEngine;

public class EnemyBulletSmoke : EnemyBulletBase
{
    Transform catHead;
    ParticleSystem catSmoke;
    ParticleSystem smokeCore;
    ParticleSystem bubble;
    Vector3 pos = Vector3.zero;


    public static float BULLET_Y_OFFSET = 3f;
    public float weakBuffScale = 0.5f;
    public float weakBuffTime = 5f;
    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    protected override void OnStart()
    {
        base.OnStart();

        speed = 10f;
        // Life counts up from 0 here; base Update, which counts it down, runs only when
        // selfControlOn is off.
        life = 0;
        // HP is never reduced by this class's TakeDamage, so it does not decide when the cloud
        // ends.
        HP = 100;
        selfControlOn = true;
        catHead = tr.FindChild("cat_head");
        smokeCore = tr.FindChild("Core").particleSystem;
        bubble = tr.FindChild("bubble").particleSystem;
        // The head draws above the smoke, bubble and core particles, which share order -1.
        catHead.renderer.sortingOrder = 0;
        bubble.renderer.sortingOrder = -1;
        smokeCore.renderer.sortingOrder = -1;
        tr.particleSystem.renderer.sortingOrder = -1;
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (selfControlOn)
        {
            // Up to 1.2 seconds the head is hidden and the cloud's position is left unchanged.
            if (life <= 1.2f)
            {
                catHead.GetComponent<Renderer>().enabled = false;
                pos = tr.position;
                pos.y = BULLET_Y_OFFSET + 5f;
            }
            else if (life <= 2)
            {
                catHead.GetComponent<Renderer>().enabled = true;
                pos = tr.position;
                pos.z -= speed * Time.deltaTime;
                pos.y -= 5f * Time.deltaTime;
                tr.position = pos;
            }
            else if (life <= 3)
            {
                // Slows at 20 per second from at most 10, so it reaches 0 within half a second and
                // stays clamped there.
                speed -= 20f * Time.deltaTime;
                speed = Mathf.Clamp(speed, 0f, 10f);
                pos = tr.position;
                pos.z -= speed * Time.deltaTime;
                tr.position = pos;
            }
            else if (life > 9f && (life - Time.deltaTime) <= 9f)
            {
                StartCoroutine(FadeAwayCoroutine(false));
            }
        }
        else
        {
            base.Update();
        }
        life += Time.deltaTime;
    }

    public override void TakeDamage(float d, bool playSfx = true, bool isbomb = false)
    {
        BallCtrl currentball = PlayerCtrl.Instance.getCurrentBall();
        // With no ball in play the hit is ignored and the smoke stays.
        if (currentball == null)
            return;
        // Turning the collider off stops further hits while the fade plays.
        collider.enabled = false;
        if (!isbomb)
        {
            currentball.ApplyWeakBuff(weakBuffScale, weakBuffTime);
        }
        StartCoroutine(FadeAwayCoroutine(true));
    }

    IEnumerator FadeAwayCoroutine(bool hitBall)
    {
        smokeCore.enableEmission = false;
        bubble.enableEmission = false;
        particleSystem.enableEmission = false;
        if (hitBall)
        {
            catHead.GetComponent<Animator>().SetTrigger("Trigger_Hitball");
        }
        else
        {
            catHead.GetComponent<Animator>().SetTrigger("Trigger_Fade");
        }
        // Recycles one second after the fade trigger, giving the head animation time to play.
        yield return new WaitForSeconds(1f);
        gameObject.Recycle();
    }
}
