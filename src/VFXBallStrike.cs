using UnityEngine;

/// <summary>
/// The flash on a ball when the cat strikes it; PlayerCtrl plays it on every swipe.
/// </summary>
public class VFXBallStrike : MonoBehaviour
{
	public void Play()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
	}
}
