using UnityEngine;

/// <summary>
/// A little UFO that attacks with the beam of its VFXBeam child, which hits the cat at once.
/// Without a beam it shoots like the little UFO.
/// </summary>
public class EnemyBeamLittleUFO : EnemyBase
{
	public float beamTime = 0.5f;

	protected override void ShootAttack(int id)
	{
		VFXBeam beam = GetComponentInChildren<VFXBeam>();
		if (beam == null)
		{
			base.ShootAttack(id);
			return;
		}
		Vector3 target = PlayerCtrl.Instance.tr.position;
		beam.ShootBeam(target, beamTime);
		HitPlayer(getAttack());
	}
}
