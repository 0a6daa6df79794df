using UnityEngine;

/// <summary>
/// The bomb ball's explosion: sized by the ball's level, played once, and removed after lifeTime
/// real seconds (the bomb freezes game time while it plays).
/// </summary>
public class VFX_Explosion : MonoBehaviour
{
	public float[] sizeByLevel = new float[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };
	public float lifeTime = 2f;

	private bool started = false;
	private float startTime;

	public void SetSkillLevel(int level)
	{
		level = Mathf.Clamp(level, 0, sizeByLevel.Length - 1);
		transform.localScale = Vector3.one * sizeByLevel[level];
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
		started = true;
		startTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (started && Time.realtimeSinceStartup - startTime > lifeTime)
		{
			Destroy(gameObject);
		}
	}
}
