using UnityEngine;

/// <summary>
/// A skill effect that plays while game time is frozen (a ball's skill sets Time.timeScale to 0).
/// Once prepared it plays its particles and counts stillTime in real seconds; if time was frozen
/// when it started, it lets time run again at the end.
/// </summary>
public class unTimeScaledParticle : MonoBehaviour
{
	public bool isPrepared = false;
	public float stillTime = 0.4f;

	private bool playing = false;
	private bool holdsFreeze = false;
	private float startTime;

	public void PrepareForPlay(float stillTime)
	{
		this.stillTime = stillTime;
		isPrepared = true;
		playing = false;
	}

	void Update()
	{
		if (!isPrepared)
		{
			return;
		}
		if (!playing)
		{
			playing = true;
			holdsFreeze = Time.timeScale == 0f;
			startTime = Time.realtimeSinceStartup;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}
		}
		if (Time.realtimeSinceStartup - startTime >= stillTime)
		{
			isPrepared = false;
			playing = false;
			if (holdsFreeze && Time.timeScale == 0f)
			{
				Time.timeScale = 1f;
			}
		}
	}
}
