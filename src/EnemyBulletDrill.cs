/*
 * Drill bullet that starts still and speeds up by 50 units per second while spinning its model,
 * with movement and hits left to the base bullet. When it is recycled or destroyed, it tells its
 * parent EnemyBattleArmor to reset its drill.
 */
using UnityEngine;

public class EnemyBulletDrill : EnemyBulletBase
{
		public static float BULLET_Y_OFFSET = 3f;
		float Acceleration = 50f;

		// Use this for initialization
		void Start ()
		{
				OnStart ();
		}

		protected override void OnStart ()
		{
				base.OnStart ();
				// Speed 0 means homing first produces a zero velocity; after one second speed has
				// reached 50.
				speed = 0;
		}

		protected override void OnRecycled (ObjectPool pool)
		{
				ResetParentEnemy ();
		}

		void OnDestroy ()
		{
				ResetParentEnemy ();
		}

		// Update is called once per frame
		protected override void Update ()
		{
				speed += Acceleration * Time.deltaTime;

				Vector3 rotationDir = new Vector3 (0, 0, -10);
				// The spin is skipped while the game is paused.
				if (Time.timeScale > 0) {
						tr.FindChild ("bulletCore/blackcatdrill").transform.Rotate (rotationDir);
				}
				base.Update ();
		}

		protected void ResetParentEnemy ()
		{
				if (parentEnemy != null) {
						// Requires the parent enemy to carry an EnemyBattleArmor component.
						parentEnemy.GetComponent<EnemyBattleArmor> ().ResetDrill ();
				}
		}
}
