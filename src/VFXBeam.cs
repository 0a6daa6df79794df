/*
 * Draws a beam with a LineRenderer. ShootBeam places both ends, widens the beam from 0 to full in
 * 0.25 s (state start, then shooting) and spawns hitVFX after 0.2 s. Update scrolls the texture
 * and wobbles a boss beam. Once beamLastingTime passes, a 0.5 s linear shrink starts and ends in
 * off. Start must run before ShootBeam, since it fetches the renderer and sets the widths.
 */
using UnityEngine;
using System.Collections;


public class VFXBeam : MonoBehaviour {

	enum BeamState{ off, start, shooting, disappear };

	public GameObject hitVFX;
	public bool isBoss = false;
	public bool isRobotCat = false;

	LineRenderer rend;
	BeamState state;
	float beamWidthStart;
	float beamWidthEnd;
	float beamStartTime;

	Color fadeColor;
	float textureSlideSpeed = -5f;
	Vector2 texOffSet = Vector2.zero;

	public Transform beamMarker;
	float beamLastingTime = 0.5f;
	/// <summary>
	/// Beam origin in this object's local space; ShootBeam converts it to world space on each shot.
	/// </summary>
	Vector3 initiallocalPos = new Vector3(0, 4, 4.5f);
	Vector3 initialWorldPos = Vector3.zero;

	float beamAmplitude = 0.1f;
	float beamWidthMultiplier = 1;

	// Use this for initialization
	void Start () {
		state = BeamState.off;
		rend = GetComponent<LineRenderer>();

		rend.useWorldSpace = true;
		if(isBoss)
		{
			beamWidthStart = 10f;
			beamWidthEnd = 15f;
			
			initiallocalPos = new Vector3(0, 8.89f, 35.72f);
			initialWorldPos = Vector3.zero;
		}
		else if(isRobotCat)
		{
			beamWidthStart = 5f;
			beamWidthEnd = 4f;
            if(isRobotCat)
			{
                if (beamMarker)
                {
                    initialWorldPos = beamMarker.position;
                }
                // The marker's position is stored as local, so later shots follow this object's
                // movement.
                initiallocalPos = transform.InverseTransformPoint(initialWorldPos);
            }
		}
        else
		{
			beamWidthStart = 3f;
			beamWidthEnd = 2f;
			
			initiallocalPos = new Vector3(0, 4, 4.5f);
			initialWorldPos = Vector3.zero;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(state == BeamState.start || state == BeamState.shooting
		   || state == BeamState.disappear)
		{
			rend.material.SetTextureOffset("_MainTex", texOffSet);
			// With textureSlideSpeed at -5, the offset moves by -5 per second.
			texOffSet.x += textureSlideSpeed * Time.deltaTime;

			if(isBoss && state != BeamState.disappear)
			{
				// Boss width swings by up to 10% at sin(30t): a start width of 10 ranges from 9 to
				// 11.
				beamWidthMultiplier = Mathf.Sin(Time.time*30)*beamAmplitude;
				rend.SetWidth(beamWidthStart * (1 + beamWidthMultiplier), beamWidthEnd * (1 + beamWidthMultiplier));
			}

			// The state check keeps the shrink tween from starting more than once.
			if(UnityEngine.Time.time - beamStartTime > beamLastingTime    && state != BeamState.disappear)
			{
				BeamDisapppear();
			}

			if(beamMarker)
			{
				// With a marker, the start point follows it every frame, and the width is forced
				// to 0 once beamLastingTime plus 0.5 s has passed, when the shrink tween ends.
				rend.SetPosition(0, beamMarker.position);
				
				if(UnityEngine.Time.time - beamStartTime >= beamLastingTime+0.5f)
				{
					rend.SetWidth(0, 0);
				}
			}
		}
	}

	public void ShootBeam(Vector3 targetPos, float beamTime)
	{
		initialWorldPos = transform.TransformPoint(initiallocalPos);

		beamLastingTime = beamTime;
		rend.SetPosition(0, initialWorldPos);
		rend.SetPosition(1, targetPos);

		Hashtable beamGrowHash = new Hashtable();
		// BeamGrow scales both set widths by the tweened 0 to 1 value, and BeamGrown switches the
		// state to shooting.
		beamGrowHash.Add("from", 0);
		beamGrowHash.Add("to", 1);
		beamGrowHash.Add("easeType", iTween.EaseType.easeOutCirc);
		beamGrowHash.Add("time", 0.25);
		beamGrowHash.Add("onupdatetarget", gameObject);
		beamGrowHash.Add("oncompletetarget", gameObject);
		beamGrowHash.Add("onupdate", "BeamGrow");
		beamGrowHash.Add("oncomplete", "BeamGrown");
		iTween.ValueTo(gameObject, beamGrowHash);

		
		rend.enabled = true;
		state = BeamState.start;
		
		// beamLastingTime counts from here.
		beamStartTime = UnityEngine.Time.time;

		if(beamMarker)
		{
			beamMarker.GetComponentInChildren<ParticleSystem>().Emit(1);
		}
		if(hitVFX)
		{
			StartCoroutine(GenerateHitVFXCoroutine(targetPos));
		}
	}

	void BeamGrow(float iptWidth)
	{
		rend.SetWidth(iptWidth * beamWidthStart, iptWidth * beamWidthEnd);
	}

	void BeamGrown()
	{
		state = BeamState.shooting;
	}

	IEnumerator GenerateHitVFXCoroutine(Vector3 targetPos)
	{
		yield return new WaitForSeconds(0.2f);

		// Places the effect 8 units from the target toward the main camera.
		Vector3 vfxOffSet = (Camera.main.transform.position - targetPos).normalized * 8;
		hitVFX.Spawn(targetPos + vfxOffSet, Quaternion.identity);
	}

	void BeamDisapppear()
	{
		state = BeamState.disappear;
		Hashtable beamDisappearHash = new Hashtable();
		beamDisappearHash.Add("from", 1);
		beamDisappearHash.Add("to", 0);
		beamDisappearHash.Add("easeType", iTween.EaseType.linear);
		beamDisappearHash.Add("time", 0.5f);
		beamDisappearHash.Add("onupdatetarget", gameObject);
		beamDisappearHash.Add("oncompletetarget", gameObject);
		beamDisappearHash.Add("onupdate", "BeamDisappearing");
		beamDisappearHash.Add("oncomplete", "BeamDisappeared");
		iTween.ValueTo(gameObject, beamDisappearHash);
	}

	void BeamDisappearing(float iptAlpha)
	{
		rend.SetWidth(iptAlpha * beamWidthStart, iptAlpha * beamWidthEnd);
	}

	void BeamDisappeared()
	{
		rend.enabled = false;
		rend.SetWidth(0, 0);
		state = BeamState.off;
		beamStartTime = 0;
	}
}
