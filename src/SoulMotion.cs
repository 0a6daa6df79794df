/*
 * Moves a soul particle object along a Bezier curve from its position to a fixed target in one
 * second. On arrival it adds soulNum to SoulIndicator, stops emission on its particle systems, and
 * destroys itself a second later. Play must be called before the first Update, because Update
 * moves along the path that Initiate builds.
 */
using UnityEngine;
using System.Collections;

public class SoulMotion : MonoBehaviour {

	Transform tr;
	Transform trShadow;

	Bezier bezierPath;

	public int soulNum;

	float normalTimeDelta;
	float normalTime;

    bool addedFlag;

	Vector3 targetPos = new Vector3(-41.6f, 14.6f, 56.8f);

	float flyTime = 1f;


	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(!addedFlag)
		{
			SoulFly();
		}

	}

	public void Play(int soul)
	{
		Initiate(soul);
	}

	void Initiate(int pSoul)
	{
		tr = transform;
		soulNum = pSoul;

		Vector3 midPoint = Vector3.zero;
		midPoint = tr.position;
		midPoint.x +=  30f;
		midPoint.y +=  10f;

		Vector3 midPoint2 = Vector3.zero;
		midPoint2 = targetPos;
		midPoint2.x += 50f;

		bezierPath = new Bezier();
		bezierPath.CreatePath(tr.position, midPoint, midPoint2, targetPos);

		normalTime = 0f;
	}

	void SoulFly()
	{
		normalTime += Time.deltaTime / flyTime;
		tr.position = bezierPath.BezierPathCalculation(normalTime);

		// Arrival counts at 0.99 rather than 1. addedFlag then stops Update from moving the object
		// or adding the soul again.
		if (normalTime >= 0.99f)
		{
			AddSoul();
		}
	}

	void AddSoul()
	{
		addedFlag = true;
		SoulIndicator.Instance.AddTargetNumber(soulNum);
		StartCoroutine(DestroyLittleSoulCoroutine());
	}

	IEnumerator DestroyLittleSoulCoroutine()
	{
		particleSystem.enableEmission = false;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			p.enableEmission = false;


		yield return new WaitForSeconds(1f);
		DestroyImmediate(gameObject);
	}
}
