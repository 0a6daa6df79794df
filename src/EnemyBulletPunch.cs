/*
 * Two-hit bullet whose damage to the player scales with its remaining HP and which turns red at
 * one HP. A sounded hit always removes exactly one HP whatever d is, while a silent hit removes d
 * truncated to an int. Hits past the reference plane add combo instead of fever.
 */
using UnityEngine;

public class EnemyBulletPunch : EnemyBulletBase{

	public static float BULLET_Y_OFFSET = 3f;
	public Material redCoreMat;
	/// <summary>
	/// The Color is converted to Color32, so each channel is stored as a byte.
	/// </summary>
	Color32 redMoonColor = new Color (1f, 0.4f, 0.4f);
	public int MaxHP = 2;

	// Use this for initialization
	void Start ()
	{
		OnStart ();
	}

	protected override void OnStart ()
	{
		base.OnStart ();
		// Restored from MaxHP on each start so a pooled punch comes back at full strength.
		HP = MaxHP;
		reflectBall = false;
	}

	public override void TakeDamage (float d, bool playSfx = true, bool isbomb = false)
	{
		if (!playSfx) {
				HP -= (int)d;
		} else {
				AudioManager.Instance.PlaySfx ("se_Hitbullet");
				HP -= 1;
		}
		ChangeAppearance (HP);
		if (tr != null) {
			if (tr.position.z > MainGameCtrl.instance.tranReference.position.z) {
				ComboIndicator.Instance.AddUpCombo (1);
				FeverIndicator.Instance.resetSafeTime ();
				Game.instance.stagePlayData.addStageBulletHitCount (1);
			}
		}
	
		if (HP <= 0) {
			if (parentEnemy != null) {
				StageManager.Instance.bulletList.Remove (gameObject);	
			}
			gameObject.Recycle ();
		}
	}

	private void ChangeAppearance (int HP)
	{
		// changes to red moon
		if (HP == 1) {
			ParticleSystem particle = tr.FindChild ("bulletCore/OrbitCenter1/ParticleCenter/Moon").particleSystem;
			// A one-slot buffer, so only the first particle of each system is recolored and
			// resized.
			ParticleSystem.Particle[] parr = new ParticleSystem.Particle[1];
			particle.GetParticles (parr);
			parr [0].color = redMoonColor;
			parr [0].size = 2;
			particle.SetParticles (parr, 1);
			particle = tr.FindChild ("bulletCore/OrbitCenter2/ParticleCenter/Moon").particleSystem;
			particle.GetParticles (parr);
			parr [0].color = redMoonColor;
			parr [0].size = 2;
			particle.SetParticles (parr, 1);
			
				
			tr.FindChild ("bulletCore/ghostFire").particleSystem.enableEmission = false;
			tr.FindChild ("bulletCore/ghostFire2").particleSystem.enableEmission = true;
				
			particle = tr.FindChild ("bulletCore").particleSystem;
			
			particle.renderer.material = redCoreMat;
			particle.GetParticles (parr);
			parr [0].size = 1.5f;
			particle.SetParticles (parr, 1);
		}
	}

	protected override void HitPlayer() {
		if( PlayerCtrl.Instance.hp > 0 ) {
			Game.instance.shareEnemyName2 = parentName;	
		}
		// With attack 1, an undamaged punch deals 2 and a punch hit once deals 1.
		PlayerCtrl.Instance.TakeDamage(attack * HP);
	}

	protected override void TestHitPlayer ()
	{
		Vector3 dis = PlayerCtrl.Instance.tr.position - tr.position;
		dis.y = 0;
		if (dis.magnitude > 3f)
			return;
		
		if (PlayerCtrl.Instance.hp > 0) {
			HitPlayer ();
		}
		// The hit effect is created with Instantiate rather than the pool Spawn the base uses.
		Instantiate(vfx_hit, tr.position, Quaternion.identity);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy");
		FieldUIManager.Instance.AddDamageLabel (PlayerCtrl.Instance.tr.position, attack * HP);   
		
		StageManager.Instance.bulletList.Remove(gameObject);
		gameObject.Recycle();
	}
}
