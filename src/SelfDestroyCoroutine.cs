/*
 * Each time the object is enabled, emission is switched back on for every particle system beneath
 * it. After destroyTimer seconds emission stops, and after twice that time the object is passed to
 * Recycle. Particles that are already alive get the second interval to fade.
 */
using UnityEngine;
using System.Collections;

public class SelfDestroyCoroutine : MonoBehaviour {
    public float destroyTimer = 1f;

	void Start () {
	
	}

    void OnEnable()
    {
        // Emission goes back on, as the last use stopped it.
        foreach (ParticleSystem p in transform.GetComponentsInChildren<ParticleSystem>())
        {
            p.enableEmission = true;
        }
        // Both coroutines start together, so the delays run side by side rather than one after the
        // other. With the default of 1, emission stops at 1 s and Recycle runs at 2 s.
        StartCoroutine(StopEmissionCoroutine(destroyTimer));
        StartCoroutine(DestroyCoroutine(destroyTimer*2f));
    }

    IEnumerator StopEmissionCoroutine(float timer)
    {
        yield return new WaitForSeconds(timer);
        foreach (ParticleSystem p in transform.GetComponentsInChildren<ParticleSystem>())
		{
			p.enableEmission = false;
		}
    }

    IEnumerator DestroyCoroutine(float timer)
    {
        yield return new WaitForSeconds(timer);
        gameObject.Recycle();
    }
}
