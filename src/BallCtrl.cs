/*
 * Moves one ball by integrating its own velocity each frame rather than letting physics move it.
 * Update applies buffered reflections, advances the position through GetNewBallPos, reports
 * crossings of the reference z plane to PlayerCtrl, then CheckVelocityZ clamps against the walls
 * and, during a zone-closing skill, the batting plane. Trigger contacts go through DoReflectBall,
 * which dispatches by tag; capsule hits push reflected velocities into ballReflectBuffer, and
 * LateUpdate averages them. Swipes and taps set a fresh velocity at max speed, and the per-level
 * tables indexed by level feed speed, attack and critical chance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class BallCtrl : MonoBehaviour
{
	/// <summary>
	/// Seconds that canSwipe stays false after a swipe; disableSwipeShortly hands it to the
	/// ActiveSwipe coroutine.
	/// </summary>
	private const float CAN_SWIPE_INTERVAL = 0.5f;
	
	/// <summary>
	/// The integer value indexes both the suffix array and voiceVariety in PlayVoice, so the order
	/// START, SKILL must match those arrays.
	/// </summary>
	public enum VOICETYPE
	{
		START,
		SKILL
	};
	
	public int SP_SKILL_VALUE = 50;
	public int atk = 5;
	public float bonusSpd = 1.0f;
	public int skillLevel = 1;
	/// <summary>
	/// Cached in Awake; later methods use tr and transform for the same object.
	/// </summary>
	[HideInInspector]
	public Transform tr;
	public GameObject HitEffect;
	public GameObject HitEffectCritical;
	[HideInInspector]
	public BallFXControl ballFX;
	/// <summary>
	/// Per-level tables are indexed by level, which setLevel caps at 5. At level 0 GetBaseAtk draws
	/// from 11 to 12 inclusive, because integer Random.Range excludes its upper bound and the +1
	/// there compensates.
	/// </summary>
	public int[] atkTableMin = new int[] {11, 12, 13, 14, 15, 16};
	public int[] atkTableMax = new int[] {12, 15, 19, 23, 26, 28};
	/// <summary>
	/// Critical chance in percent per level; HitEnemy divides it by 100, so level 2 rolls a 3%
	/// chance.
	/// </summary>
	public float[] criticalRat = new float [] {1.0f, 2.0f, 3.0f, 4.0f, 5.0f, 6.0f};
	public float feverSpeedUp;
	public float skillTimeLeft;
	public bool closeBattingZoneWhileSkilling;
	/// <summary>
	/// Start uses this as the initial and default speed, and swipes launch at this value times
	/// swipeBonus.
	/// </summary>
	public float[] ballSpeedMax = new float[] {113.0f, 115.0f, 117.0f, 119.0f, 121.0f, 133.0f};
	protected float _ballRadius;
	/// <summary>
	/// Floor for the speed decay in AdjustVelocity.
	/// </summary>
	public float[] ballSpeedMin = new float[] {103.0f, 105.0f, 107.0f, 109.0f, 111.0f, 123.0f};
	public int level = 0;
	public int debugLevel = 0;
	public int debugSkillLevel = 0;
	public float[] spCharge = new float[] {2.0f, 2.0f, 2.1f, 2.1f, 2.2f, 2.3f};
	public float[] readyCoolDown = new float[] {10.0f, 9.5f, 9.0f, 8.5f, 8.0f, 7.5f};
	public int ballId = 0;
	public int[] bonusOfComboCondition = new int[] {1, 2, 3, 4, 5, 7, 9, 15, 20, 25, 30, 40};
	public float[] bonusOfCombo = new float[] {1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2.0f, 2.1f, 2.2f};
	/// <summary>
	/// Skill attack multipliers, indexed by skillLevel - 1, so skillLevel must stay within 1..3
	/// while a skill is running.
	/// </summary>
	public float[] ATK_RAT = new float[] {1.0f, 1.0f, 1.0f};
	
	/// <summary>
	/// Multiplies the swipe launch speed and raises the upper speed clamp in AdjustVelocity; at 1
	/// the clamp top is just ballSpeedMax.
	/// </summary>
	public float swipeBonus = 1f;
	public Vector3 ballVelocity = Vector3.zero;
	/// <summary>
	/// Counted down by CheckWeakBuff; while it is positive, GetBaseAtk returns 1.
	/// </summary>
	protected float weakBuffTime = 0.0f;
	/// <summary>
	/// Seconds until Update starts removal; 36,000,000 seconds is about 10,000 hours.
	/// </summary>
	public float lifeTime = 36000000;
	
	public GameObject DieVFXPrefab;

	#region BallPhysics
	protected float weakBuffScale = 1;
	protected float _ballSpeedDefault;
	/// <summary>
	/// The scale the ball returns to outside the slow zone and on every swipe; the fever events
	/// switch it between feverSpeedUp and 1.
	/// </summary>
	protected float baseBallTimeScale = 1;
	/// <summary>
	/// Multiplies per-frame movement in GetNewBallPos; AdjustVelocity ramps it down while the ball
	/// approaches behind the reference plane.
	/// </summary>
	public float ballTimeScale = 1;
	/// <summary>
	/// Seconds for ballTimeScale to fall by 1. At 0.2 the rate is 5 per second, so the scale goes
	/// from 1 to the 0.02 floor in about 0.196 s.
	/// </summary>
	protected float ballSlowDownTime = 0.2f;
	public float poisonSlowDown = 1f;
	/// <summary>
	/// Speed lost per second, set in Start as (max - min) / speedChangeLastingTime.
	/// </summary>
	protected float _ballVelchangingSpeed;
	protected float _ballSpeedCurrent;
	public float speedChangeLastingTime = 3f;
	
	/// <summary>
	/// Reflected velocities gathered from capsule hits within a frame; LateUpdate averages and
	/// clears them, so overlapping hits give one blended direction.
	/// </summary>
	protected List<Vector3> ballReflectBuffer = new List<Vector3>();
	/// <summary>
	/// Base angle in degrees for the extra yaw that CheckVelocityZ adds on shallow wall-to-wall
	/// bounces.
	/// </summary>
	private float factorChangeZVelocity = 10;
	public float factorRandomColliding = 5;
	
	protected bool drillable;
	public bool canCombo = false;
	[HideInInspector]
	public bool ComeToBattingZone = true;
	public Transform tranRightWall { get; set; }   
	public Transform tranAvailableRegion { get; set; } 
	
	float minZReflectRegion;
	/// <summary>
	/// Set once the switch tween starts, so a later switch first stops the running iTween on this
	/// object.
	/// </summary>
	bool isTweening = false;
	#endregion
	
	public Vector3 BallVel { get { return ballVelocity; } }
	
	private float ballSpeedCurrent { 
		get { return _ballSpeedCurrent; } 
		set { _ballSpeedCurrent = value; } 
		}
	public bool isActive { get; set; }
	public bool isToBeDeleted { get; set; }
	public bool isSkillTimeLimit { get; set; }//skill 한번당 duration 1회 적용. 그것을 표시하는 flag
	public int comboCount { get; set; }
	public int rallyCount { get; set; }
	public bool canSwipe { get; set; }
	
	/// <summary>
	/// The collider hit last; DoReflectBall ignores it until the ball exits it, touches a wall, or
	/// is reset.
	/// </summary>
	public Collider previousCollider { get; set; }
	
	/// <summary>
	/// HitEnemy and HitBoxObstacle do nothing while this is false; it starts true.
	/// </summary>
	private bool _isCollided = true;
	public bool isCollided {
		get { return _isCollided; }
		set { _isCollided = value; }
	}
	
	/// <summary>
	/// Subscribes to the static fever events here and removes the handlers in OnDestroy, so the
	/// events stop calling this ball once it is destroyed.
	/// </summary>
	void Awake() {
		tr = transform;
		ballFX = GetComponent<BallFXControl>();
		
		EventManager.onFeverStart += onFeverStart;
		EventManager.onFeverEnd += onFeverEnd;
		
		ComeToBattingZone = true;
		feverSpeedUp = 1f;
	}
	
	/// <summary>
	/// Seeds the speed state from the per-level tables, so setLevel must run before Start. The ball
	/// begins at max speed and decays from there; _ballRadius is half the world y scale.
	/// </summary>
	protected virtual void Start()
	{	
		isActive = true;
		canSwipe = true;  
		isToBeDeleted = false;
		previousCollider = null;
		
		isSkillTimeLimit = true;
		
		_ballSpeedDefault = ballSpeedMax[level];
		_ballVelchangingSpeed = ((float)ballSpeedMax[level] - ballSpeedMin[level])/ (float) speedChangeLastingTime;
	
		_ballSpeedCurrent = ballSpeedMax[level];
		_ballRadius = transform.lossyScale.y * 0.5f;
		
		atk = GetBaseAtk();

		PlayVoice(VOICETYPE.START);
	}
				
	private void OnDestroy() {
		EventManager.onFeverStart -= onFeverStart;
		EventManager.onFeverEnd -= onFeverEnd;
		}	
	
	/// <summary>
	/// Copies state from an existing ball, keeping its speed but taking the given direction, so
	/// direct should be unit length. atk is then rerolled through GetBaseAtk, so the copied value
	/// does not survive.
	/// </summary>
	public void Init(BallCtrl other, Vector3 direct) {
		ballVelocity = direct * other.ballVelocity.magnitude;
		transform.position = other.transform.position;
		tranRightWall = other.tranRightWall;
		tranAvailableRegion = other.tranAvailableRegion;

		rigidbody.useGravity = other.rigidbody.useGravity;
		rigidbody.isKinematic = other.rigidbody.isKinematic;
		isActive = other.isActive;
		ComeToBattingZone = other.ComeToBattingZone;
		isToBeDeleted = other.isToBeDeleted;
		atk = other.atk;
		canSwipe = other.canSwipe;
		previousCollider = other.previousCollider;
		atk = GetBaseAtk();
	}
	
	public void InitAnimation() {
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().SetTrigger("Trigger_ComeOut");
	}
	
	public void SwitchBallAnimation(float time) {
		StartCoroutine(SwitchBallAnimationCoroutine(time));
	}
	
	/// <summary>
	/// Counts the weak debuff down once per frame; weakBuffEnd runs on the frame the timer goes
	/// negative.
	/// </summary>
	protected void CheckWeakBuff() {
		if(weakBuffTime > 0) {
			weakBuffTime -= Time.deltaTime;
			
			if(weakBuffTime < 0) {
				weakBuffTime = 0;
				weakBuffEnd();
			}
		}
	}
	
	public virtual void Update()
	{
		// Applies the reflections that trigger callbacks buffered, before this frame's movement is
		// computed.
		LateUpdate();
		CheckWeakBuff();
		
		// When the time left is no more than this frame's deltaTime, it is zeroed and SkillOver
		// runs once.
		if(skillTimeLeft > 0) {
			if(skillTimeLeft <= Time.deltaTime) {
				skillTimeLeft = 0;
				SkillOver();
			}
			else
			{
				skillTimeLeft -= Time.deltaTime;
			}
		}
		
		// isToBeDeleted makes removal start only once; the ball does not move on that frame.
		if(lifeTime <= 0 && !isToBeDeleted) {
			isToBeDeleted = true;
			RemoveBall(1f);
			return;
		}else lifeTime -= Time.deltaTime;
		
		// Faces the ball along its velocity, except while a swipe is in progress.
		if(ballVelocity != Vector3.zero && !MainGameCtrl.instance.isSwiping) {
			transform.rotation = Quaternion.LookRotation((ballVelocity));
		}

		// Near the out-of-bounds line and still heading toward it, the ball stays where it is and
		// the wall checks are skipped.
		if(transform.position.z < (MainGameCtrl.instance.transOutOfBoundPos.position.z + 5.0f) 
			&& ballVelocity.z < 0) {
			return;
		}
		
		//calculate an estimate position of ball
		Vector3 newPos = GetNewBallPos();
		
		// Compares the current and predicted z against the reference plane to report crossings in
		// either direction to PlayerCtrl.
		if(transform.position.z < MainGameCtrl.instance.tranReference.position.z) {
			if(newPos.z >= MainGameCtrl.instance.tranReference.position.z) {
				PlayerCtrl.Instance.BallGoOutBattingZoon();
			}
		}
		
		if(transform.position.z > MainGameCtrl.instance.tranReference.position.z) {
			if(newPos.z <= MainGameCtrl.instance.tranReference.position.z) {
				PlayerCtrl.Instance.BallComeInBattingZoon();
			}
		}
        								
		#region COLLIDE WITH WALLS
		// Wall handling may change both newPos and ballVelocity before the position is committed.
		newPos = CheckVelocityZ(transform.position, newPos);
		#endregion				
		transform.position = newPos;		
	}
	
	/// <summary>
	/// While the player's skill closes the batting zone, the reference plane acts as a wall: the
	/// ball is put 0.01 in front of it and its z velocity is made positive. When Time.timeScale is
	/// 0, hitWallSFXPlayedFlag lets the sound play only once until time runs again; otherwise the
	/// sound plays on each bounce and the flag is reset.
	/// </summary>
	public Vector3 ReflectBallEnterHitZone(Vector3 newPos) {
		if(PlayerCtrl.Instance.IsInSkilling() && PlayerCtrl.Instance.isToCloseBattingZone())
		{
			if(newPos.z < MainGameCtrl.instance.tranReference.position.z)
			{
				newPos.z = MainGameCtrl.instance.tranReference.position.z + 0.01f;
				if(ballVelocity.z < 0) ballVelocity.z = -ballVelocity.z;
				if(Time.timeScale == 0) { 
					if(!AudioManager.hitWallSFXPlayedFlag) AudioManager.Instance.PlaySfx ("se_ballHitWall1", 1.0f, 1f, 0.0f, false, 255);
					AudioManager.hitWallSFXPlayedFlag = true;
				} else { 
					AudioManager.Instance.PlaySfx ("se_ballHitWall1", 1.0f, 1f, 0.0f, false, 255);
					AudioManager.hitWallSFXPlayedFlag = false;
				}
			}
		}
		return newPos;
	}
	/// <summary>
	/// Behind the plane and approaching, the ball slows to 0.02, loses combo unless a zone-closing
	/// skill or fever runs, and on its first such frame reports rally and combo and clears
	/// ComeToBattingZone. Behind the plane but receding, a scale at or below 0.95 drops 0.1 per
	/// frame down to 0. In front of the plane the scale snaps back to baseBallTimeScale.
	/// </summary>
	public virtual void AdjustVelocity()
	{	
		if (tr.position.z < MainGameCtrl.instance.tranReference.position.z) {
			if (ballVelocity.z < 0) {
				// Stage 65534 is left out of this tutorial prompt.
				if (!Game.instance.playerData.tutorialDone [8] && Game.instance.ActiveStageId != 65534) {
					TutorialManager.Instance.ShowTutorialWithoutTarget (8, false);
				}
				if (!PlayerCtrl.Instance.IsInSkilling () || !closeBattingZoneWhileSkilling) {
					if (!PlayerCtrl.Instance.IsFevering ()) {
						canCombo = false;
					}
				}
				ballTimeScale -= Time.deltaTime * (1 / ballSlowDownTime);
				ballTimeScale = ballTimeScale < 0.02f ? 0.02f : ballTimeScale;
				if (ComeToBattingZone) {
					if (!PlayerCtrl.Instance.IsInSkilling () || !closeBattingZoneWhileSkilling) {
						PlayerCtrl.Instance.CheckAndSetRallyAndCombo (canCombo);
						previousCollider = null;
						ComeToBattingZone = false;
						if (PlayerCtrl.Instance.IsInSkilling () && !closeBattingZoneWhileSkilling) {
						}
					}
				}
			} else if(ballTimeScale <= 0.95f) {
				ballTimeScale -= 0.1f;
				if(ballTimeScale < 0) {
					ballTimeScale = 0; 
				}
			}
		} else {
			ballTimeScale = baseBallTimeScale;
		}

		// Speed decays linearly from max to min over speedChangeLastingTime. With level 0 this
		// gives (113 - 103) / 3 ≈ 3.33 a second. The clamp bounds it between min and
		// max*swipeBonus.
		_ballSpeedCurrent -= _ballVelchangingSpeed * Time.deltaTime;
		_ballSpeedCurrent = Mathf.Clamp(_ballSpeedCurrent, ballSpeedMin[level], ballSpeedMax[level] * swipeBonus);
		// Rescales the direction to the current speed times bonusSpd; a zero velocity stays zero
		// because normalizing a zero vector yields zero.
		ballVelocity = ballVelocity.normalized * _ballSpeedCurrent * bonusSpd;
	}

	/// <summary>
	/// Clamps the predicted position to side walls at ±tranRightWall.x and the back wall at
	/// tranBackWall.z, and flips the matching velocity component. preWallTag remembers the last
	/// wall, so the sound plays once per contact and a bounce from one side wall to the other can
	/// be detected.
	/// </summary>
	protected Vector3 CheckVelocityZ(Vector3 oldPos, Vector3 newPos)
	{
		//Collide with Wall				
		float maxX = MainGameCtrl.instance.tranRightWall.position.x;
		float maxZ = MainGameCtrl.instance.tranBackWall.position.z;
		
		float minX = -maxX;
		
		float deltaForX = 1;
		
		// Below 0.3 the ball moves nearly sideways; with zero x velocity this is infinity or NaN,
		// and either one fails the 0.3 test.
		float slopeOldVel = Mathf.Abs(ballVelocity.z / ballVelocity.x);

		if(newPos.x < minX) {
			// A shallow bounce straight from the opposite wall is yawed by factorChangeZVelocity /
			// (1 + 2·slope) degrees, so slope 0.1 gives about 8.3°. The sign turns the ball
			// further along its current z direction before x is flipped.
			if(slopeOldVel < 0.3 && preWallTag == "tag_wall_right") {	//방향을 바꾸어준다.
				deltaForX = factorChangeZVelocity / (1 + slopeOldVel * 2);
				deltaForX = ballVelocity.z > 0 ? deltaForX : -deltaForX;
				Quaternion tilt45 = Quaternion.Euler(0, deltaForX, 0);
				ballVelocity = tilt45 * ballVelocity; 
			}
			if(ballVelocity.x < 0) ballVelocity.x = -ballVelocity.x;
			// Plays only on the first frame of contact; a ball still pressed against this wall
			// stays silent.
			if(Time.timeScale != 0 && preWallTag != "tag_wall_left") { 
				AudioManager.Instance.PlaySfx ("se_ballHitWall1", 1.0f, 1f, 0.0f, false, 255);
				AudioManager.hitWallSFXPlayedFlag = false;
			}
			// Touching a wall lets the ball hit the last enemy again.
			previousCollider = null;
			preWallTag = "tag_wall_left";
			newPos.x = minX;
		}
		
		if(newPos.x > maxX) {
			if(slopeOldVel < 0.3 && preWallTag == "tag_wall_left") {	//방향을 바꾸어준다.
				deltaForX = factorChangeZVelocity / (1 + slopeOldVel * 2);
				deltaForX = ballVelocity.z > 0 ? -deltaForX : deltaForX;
				Quaternion tilt45 = Quaternion.Euler(0, deltaForX, 0);
				ballVelocity = tilt45 * ballVelocity; 
			}
			if(ballVelocity.x > 0) ballVelocity.x = -ballVelocity.x;
			if(Time.timeScale != 0 && preWallTag != "tag_wall_right") { 
				AudioManager.Instance.PlaySfx ("se_ballHitWall1", 1.0f, 1f, 0.0f, false, 255);
				AudioManager.hitWallSFXPlayedFlag = false;
			}
			previousCollider = null;
			preWallTag = "tag_wall_right";
			newPos.x = maxX;
		}
		
		if(newPos.z > maxZ) {
			if(Time.timeScale != 0 && preWallTag != "tag_wall_back") { 
				AudioManager.Instance.PlaySfx ("se_ballHitWall1", 1.0f, 1f, 0.0f, false, 255);
				AudioManager.hitWallSFXPlayedFlag = false;
			}
			if(ballVelocity.z > 0) ballVelocity.z = -ballVelocity.z;
			previousCollider = null;
			preWallTag = "tag_wall_back";
			newPos.z = maxZ;
		}
		
		newPos = ReflectBallEnterHitZone (newPos);
		
		return newPos;
	}
	
	/// <summary>
	/// Parks the ball at y 6 above the start position with zero velocity and a kinematic,
	/// gravity-free rigidbody. Rally and combo counts restart and attack is rerolled.
	/// </summary>
	public void Reset() {
		transform.position = new Vector3(MainGameCtrl.instance.transStartPos.position.x, 6f, MainGameCtrl.instance.transStartPos.position.z);
		ballVelocity = Vector3.zero;
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		this.rallyCount = 0;
		atk = GetBaseAtk();
		comboCount = 0;
		previousCollider = null;
	}
	
	public void Miss() {
		Reset();
	}

	/// <summary>
	/// A downward swipe aims at one of two fixed points 5 units in from the bounding rect's edges,
	/// chosen by the swipe's x direction. An upward swipe is compared in slope with lines from the
	/// ball to those points. If it is steeper, the target is where a camera ray through a screen
	/// point 3 pixels from the ball along the swipe meets the plane y = 6; otherwise the point on
	/// that side is used.
	/// </summary>
	public virtual void ReactForSwiping(Vector2 startPos, Vector2 endPos) {
		if(!canSwipe) return;
		this.ballTimeScale = baseBallTimeScale;
		if(PlayerCtrl.Instance.poisonSlowTime > 0) this.poisonSlowDown = PlayerCtrl.Instance.poisonSlowScale;
		else this.poisonSlowDown = 1f;
		ComeToBattingZone = true;
		disableSwipeShortly();
		Vector3 targetPos = Vector3.zero;
		Vector2 startPoint = Vector2.zero;
		// rightBottomPosition3D sits 5 units in from the rect's low-x edge and
		// leftBottomPosition3D 5 units in from its high-x edge; their screen points are stored
		// under the opposite names.
		Vector3 rightBottomPosition3D = new Vector3(MainGameCtrl.instance.bounding.x + 5f, 3f, 0); 
		Vector3 leftBottomPosition3D = new Vector3(MainGameCtrl.instance.bounding.x + MainGameCtrl.instance.bounding.width - 5f, 3f, 0); 
		
		Vector2 leftBottomPoint = Camera.main.WorldToScreenPoint (rightBottomPosition3D); 
		Vector2 rightBottomPoint = Camera.main.WorldToScreenPoint (leftBottomPosition3D); 
		Vector2 ballPoint = Camera.main.WorldToScreenPoint(transform.position);
		
		float s1 = 0, s2 = 0, s3 = 0;
		
		// A vertical swipe counts as infinitely steep, so an upward one takes the ray path
		// whenever s3 is finite.
		if ((endPos.x - startPos.x) != 0) {
			s1 = (endPos.y - startPos.y)/(endPos.x - startPos.x);
		} else {
			s1 = float.PositiveInfinity;
		}
		
		if (transform.position.x == -30) {
			s2 = float.PositiveInfinity;
		} else {
			s2 = ((leftBottomPoint.y - ballPoint.y)/(leftBottomPoint.x - ballPoint.x));
		}
		
		if (transform.position.x == 30) {
			s3 = float.PositiveInfinity;
		} else {
			s3 = ((rightBottomPoint.y - ballPoint.y)/(rightBottomPoint.x - ballPoint.x));
		}
		
		if((endPos.y - startPos.y) < 0) {
			if((endPos.x - startPos.x) < 0) {
				targetPos = rightBottomPosition3D;
			} else {
				targetPos = leftBottomPosition3D;
			}
		} else if((endPos.x - startPos.x) >= 0) {
			if(s3 < s1) {
				Vector2 m = (endPos - startPos);
				m = m.normalized * 3;
				startPoint = ballPoint + m;
				Ray cameraRay = Camera.main.ScreenPointToRay(startPoint);
				// Steps (6 - origin.y) / direction.y along the ray to reach the plane y = 6.
				targetPos.x = cameraRay.origin.x + cameraRay.direction.x / cameraRay.direction.y * (6 - cameraRay.origin.y);
				targetPos.z = cameraRay.origin.z + cameraRay.direction.z / cameraRay.direction.y * (6 - cameraRay.origin.y);
				targetPos.y = 6;
			} else {
				targetPos = leftBottomPosition3D;
			}
		} else {
			if(s2 > s1) {
				Vector2 m = (endPos - startPos);
				m = m.normalized * 3;
				startPoint = ballPoint + m;
				Ray cameraRay = Camera.main.ScreenPointToRay(startPoint);
				targetPos.x = cameraRay.origin.x + cameraRay.direction.x / cameraRay.direction.y * (6 - cameraRay.origin.y);
				targetPos.z = cameraRay.origin.z + cameraRay.direction.z / cameraRay.direction.y * (6 - cameraRay.origin.y);
				targetPos.y = 6;
			} else {
				targetPos = rightBottomPosition3D;
			}
		}
		
		Vector3 vel = Vector3.zero;
		
		Vector3 d = targetPos - transform.position;
		// Drops y and makes z non-negative, so every swipe sends the ball level and toward
		// positive z.
		d = new Vector3(d.x, 0, Mathf.Abs(d.z));
		vel = d.normalized;
		// Speed resets to max times swipeBonus, which is 113 at level 0 with a bonus of 1, and
		// AdjustVelocity decays it from there.
		_ballSpeedCurrent = ballSpeedMax[level] * swipeBonus;
		ballVelocity = vel * ballSpeedMax[level] * swipeBonus;
		
		Game.instance.stagePlayData.addStageSwipeCount(1);
	}
	
	/// <summary>
	/// Treats a tap as a swipe from the ball's screen position to the tapped point.
	/// </summary>
	public void ReactForTap(Vector2 targetPos) {
		Vector2 ballPos = Camera.main.WorldToScreenPoint(this.tr.position);
		ReactForSwiping(ballPos, targetPos);
	}
	
	void OnTriggerEnter(Collider col) {
		DoReflectBall(col);
	}
	
	public virtual void OnTriggerStay(Collider col) {
	}

	public virtual void OnTriggerExit(Collider col) 
	{
		// Exiting the remembered collider allows it to be hit again on the next entry.
		if(col == previousCollider) {
			previousCollider = null;
		}
	}
	
	/// <summary>
	/// Handles only the listed tags and ignores a repeat entry of the last collider hit. effPos is
	/// the point on the ball's surface facing the object, shifted 1 unit toward -z, and it places
	/// the hit effects.
	/// </summary>
	public virtual void DoReflectBall(Collider col) {
		if(previousCollider == col) return;
		if(col.tag != "tag_drop_item" && col.tag != "tag_enemy" && col.tag != "tag_enemy_bullet" && col.tag != "tag_weakpoint" && col.tag != "tag_boxobstacle" && col.tag != "tag_levelUp_item")	{
			return;
		}
		
		previousCollider = col;
		// Clearing the wall memory makes the next wall hit play its sound, and a wall-to-wall tilt
		// then needs two walls in a row.
		preWallTag = string.Empty;
		//사물체의 이격 거리를 구하기 		
		Vector3 effPos = transform.position;
		Vector3 dist = col.gameObject.transform.position - effPos;
		effPos += dist.normalized * _ballRadius;
		effPos.z -= 1;
		
		switch((string)col.gameObject.tag) {
		case "tag_enemy":
			HitEnemy(col, effPos);
			break;
		case "tag_weakpoint":
			HitEnemy(col, effPos, true);
			break;
		case "tag_enemy_bullet":
			HitBullet(col, effPos);
			break;
		case "tag_drop_item":
			HitDropItem(col, effPos);
			break;
		case "tag_boxobstacle":
			HitBoxObstacle(col, effPos);
			break;
		case "tag_levelUp_item":
			HitLvUpItem(col);
			break;
		}
		
		//공이 타격원에서 잘 안튀어나가는 현상 방지
		if(!(col.tag == "tag_enemy" || col.tag == "tag_weakpoint"))
			return;
		
		// Enemies and weak points must use CapsuleCollider, or this cast throws
		// InvalidCastException.
		CapsuleCollider capsuleColl = (CapsuleCollider)col;
		Vector3 enemyPos = capsuleColl.transform.TransformPoint(capsuleColl.center);
		
		float ballCollRadius = tr.GetComponent<SphereCollider>().radius;
		float cylinderRadius = capsuleColl.radius;
		
		Vector3 collBallCenter = tr.position;
		Vector3 collCylinderCenter = enemyPos;
		collCylinderCenter.y = tr.position.y;
		
		// Puts the ball at the sum of both radii plus one frame of travel from the capsule axis in
		// the ball's plane. With radii 0.5 and 2 and speed 113 at 60 fps, that is about 2.5 + 1.88
		// = 4.38 units.
		tr.position = collCylinderCenter + (collBallCenter - collCylinderCenter).normalized * (ballCollRadius + cylinderRadius + ballVelocity.magnitude * Time.deltaTime); 
	}
	
	protected virtual void HitLvUpItem(Collider col)
	{
		col.gameObject.GetComponent<Item_ParameterUp>().OnBallHit();
	}
	
	/// <summary>
	/// Damages the bullet with a fresh attack roll; only bullets flagged reflectBall bounce the
	/// ball, and that path needs a CapsuleCollider.
	/// </summary>
	protected virtual void HitBullet(Collider col, Vector3 effPos) {
		if(!canCombo) {
			canCombo = true;
		}	
		EnemyBulletBase bulletBase = col.gameObject.GetComponent<EnemyBulletBase>();
		bulletBase.TakeDamage(GetBaseAtk(), true, false);
		HitEffect.Spawn(effPos, Quaternion.identity);
		
		if(bulletBase.reflectBall) {
			ReflectBallHitObject(col, col.transform.position);
		}
	}
	
	/// <summary>
	/// A weak point finds its EnemyBase on a parent. During a skill, damage is GetBaseAtk times
	/// ATK_RAT[skillLevel - 1], rounded up, so 12 × 1.5 would give 18. The critical roll is
	/// criticalRat[level] percent.
	/// </summary>
	public virtual void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false) {
		if(!isCollided) return;
		if(!canCombo) {
			canCombo = true;
		}
		
		CapsuleCollider capsuleColl = (CapsuleCollider)col;
		Vector3 enemyPos = capsuleColl.transform.TransformPoint(capsuleColl.center);
		ReflectBallHitObject(col, enemyPos);
		
		EnemyBase enemy;
		if(weakpoint) {
			enemy = col.gameObject.GetComponentInParent<EnemyBase>();
		} else {
			enemy = col.gameObject.GetComponent<EnemyBase>();
		}
		
		int baseAtk = GetBaseAtk();
		if(skillTimeLeft > 0) {
			baseAtk = (int) Mathf.CeilToInt((float)baseAtk * ATK_RAT[skillLevel-1] );
		}

		bool isCritical = UnityEngine.Random.Range(0.0f, 1.0f) < criticalRat[level]/100 ? true : false;
		// The value passed here is the midpoint between the ball and the capsule centre.
		Vector3 normalVectorOfHit = (this.tr.position + enemyPos) / 2;
		enemy.TakeDamage(baseAtk, isCritical, effPos, normalVectorOfHit, weakpoint, true, false);
	}

	/// <summary>
	/// Treats the capsule as a circle in the xz plane and finds the signed distance d along the
	/// velocity to where the ball centre touches the circle of both radii. The contact is ahead of
	/// the ball when the capsule is in front and behind it otherwise. The normal from the capsule
	/// centre to that point reflects the velocity, and the result is buffered for LateUpdate
	/// instead of being applied now.
	/// </summary>
	protected void ReflectBallHitObject(Collider col, Vector3 pos) {
		CapsuleCollider capsuleColl = (CapsuleCollider)col;
		SphereCollider ballSphereColl = (SphereCollider)collider;
		
		float s, a, dist, d;
		Vector3 enemyPos = capsuleColl.transform.TransformPoint(capsuleColl.center);
		enemyPos.y = tr.position.y;
		float ballToEnemyDistance = (tr.position - enemyPos).magnitude;
		
		float cathetus, hypotenuse;
		float sphereRadius = ballSphereColl.radius + capsuleColl.radius;
		if(ballVelocity.x != 0) {
			a = ballVelocity.z / ballVelocity.x;
			s = tr.position.z - tr.position.x * a;
			// The path is z = a·x + s, so this is the point-to-line distance |a·x0 − z0 + s| /
			// √(a² + 1).
			dist = Mathf.Abs(enemyPos.x * a - enemyPos.z * 1 + s) / Mathf.Sqrt(a * a + 1);
		} else {
			// With no x velocity the path is the line x = ball x, and the offset in x is the
			// distance.
			dist = enemyPos.x - tr.position.x;
		}
		
		// For example, with the ball 10 units from the centre, dist 3 and a radius sum of 5:
		// cathetus is √91 ≈ 9.54 and hypotenuse is 4, so d ≈ 5.54 ahead.
		cathetus = Mathf.Sqrt(ballToEnemyDistance * ballToEnemyDistance - dist * dist);
		hypotenuse = Mathf.Sqrt(sphereRadius * sphereRadius - dist * dist);
		
		if(Vector3.Dot(enemyPos - tr.position, ballVelocity) >= 0) {
			d = cathetus - hypotenuse;
		}
		else {
			d = -hypotenuse - cathetus;
		}
		
		Vector3 point = tr.position + (ballVelocity.normalized * d);
		Vector3 normalVectorOfHit = (point - enemyPos);
		normalVectorOfHit.y = 0;
		Vector3 refVelocity = Vector3.Reflect(ballVelocity, normalVectorOfHit.normalized);
		ballReflectBuffer.Add(refVelocity);
	}
	
	/// <summary>
	/// Averages the buffered reflections: hits giving (1,0,1) and (1,0,-1) average to (1,0,0). The
	/// average can be shorter than its inputs, and AdjustVelocity restores the magnitude when it
	/// runs.
	/// </summary>
	public virtual void LateUpdate()
	{
		int reflectCnt = ballReflectBuffer.Count;
		
		if(reflectCnt == 0) return;
		Vector3 newVelocity = Vector3.zero;
		 
		for(int i=reflectCnt-1;i>=0;--i)
		{
			newVelocity += ballReflectBuffer[i];
		}
		
		this.ballVelocity = newVelocity/reflectCnt;
		
		ballReflectBuffer.Clear();
	}
	
	/// <summary>
	/// Gets a 2D contact normal from the box centre and scale and the ball centre; a zero normal
	/// leaves the velocity unchanged.
	/// </summary>
	protected virtual void HitBoxObstacle(Collider col, Vector3 effPos) {
		if(!isCollided) return;
		
		SphereCollider ballSphereColl = (SphereCollider)collider;
		BoxCollider boxColl = (BoxCollider)col;
		
		Vector3 normal = Common.calNormalWhenSphereHitBox2D(
			boxColl.transform.TransformPoint(boxColl.center), 
			boxColl.transform.localScale, 
			ballSphereColl.transform.TransformPoint(ballSphereColl.center), 
			ballSphereColl.radius, 
			ballVelocity);
		
		if(normal == Vector3.zero) return;
		
		ballVelocity = Vector3.Reflect(ballVelocity, normal);
	}

	/// <summary>
	/// A drop-item tag without a DropItemBase is ignored; otherwise combo is enabled and the item
	/// is used.
	/// </summary>
	protected void HitDropItem(Collider col, Vector3 effPos) {		
		DropItemBase dropItem = col.gameObject.GetComponent<DropItemBase>();
		if(dropItem != null)
		{
			if(!canCombo) {
				canCombo = true;
			}
			dropItem.UseItem();
		}
	}
	
	//Utility 
	public void executeSkillChangeVelocity(bool isEnable, float factor) {
		// Enabling scales both the velocity and the current speed by factor. Disabling divides the
		// velocity back but resets the speed to the level's max, so factor must be non-zero.
		if(isEnable) {
			ballVelocity *= factor;
			_ballSpeedCurrent *= factor;
    	} else {
            ballVelocity /= factor;
			_ballSpeedCurrent = _ballSpeedDefault;
    	}
	}
		
	IEnumerator ActiveSwipe(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		canSwipe = true;
	}
	
	/// <summary>
	/// Records the skill in stage, wave, event, achievement and daily-mission counters, then starts
	/// the skill visuals and plays the sound and voice. The wave counter goes to the first or
	/// second ball by comparing the main ball id with the player's first ball id.
	/// </summary>
	public virtual void LaunchSkill(float stillTime = 0.5f) {
		Game.instance.stagePlayData.lastSkillWave = StageManager.Instance.waveCnt;
		
		if(PlayerCtrl.Instance.mainBallId == Game.instance.playerData.firstBallId) {
			StageManager.Instance.waveLogData.firstBallSkillCnt++;
		} else {
			StageManager.Instance.waveLogData.secondBallSkillCnt++;
		}
		StageManager.Instance.waveLogData.skillCnt++;
		EventLog.SaveWithParameters(EventLog.EventType.UseSkill, "waveCnt", StageManager.Instance.waveCnt.ToString());
		
		Game.instance.stagePlayData.addStageSkillCount(1);
		AchievementManager.Instance.AddAchiveCnt("skill_cnt_"+ballId, 1);
		
		DailyMissionManager.Instance.TryToReportMission(
			DailyMission.TYPE.EXCUTE_SKILL, 1);
		
		ballFX.SkillRelease(stillTime);
		
		AudioManager.Instance.PlaySfx ("ball_skill", -1f, 1f, 0.0f, false, 255); 
		PlayVoice(VOICETYPE.SKILL);
	}
	
  /// <summary>
  /// An active ball blinks, then leaves PlayerCtrl.balls and is destroyed when ballFX reports its
  /// action finished, without using time. An inactive ball waits time seconds instead.
  /// </summary>
  public void RemoveBall(float time) {
		if(isActive) {
			ballFX.BeginBlink();
			ballFX.OnActionFinished += delegate() {
				PlayerCtrl.Instance.balls.Remove(this);
				DestroyImmediate(gameObject);
			};
		} else {
			StartCoroutine(RemoveBallCoroutine(time));
		}		
	}
    	
	IEnumerator RemoveBallCoroutine(float time) {
		yield return new WaitForSeconds(time);
		PlayerCtrl.Instance.balls.Remove(this);
		DestroyImmediate(gameObject);
	}
	
	#region Skill relevant methods
	
	public virtual void playHitEffect(Vector3 effPos, bool isCriticle) {
		if(isCriticle) {
			HitEffectCritical.Spawn(effPos, Quaternion.identity);
		}
		else {
			HitEffect.Spawn(effPos, Quaternion.identity);
		}
	}
	
	public virtual void SkillOver() {
		if(!Game.instance.playerData.tutorialDone[(int)TutorialManager.TUTTYPE.SKILL_TIME_OVER])
		{
			StartCoroutine(SkillOverTutorialCorutine());
		}
	}
	
	IEnumerator SkillOverTutorialCorutine() {
		yield return new WaitForSeconds(0.2f);
		TutorialManager.Instance.ShowTutorialWithoutTarget((int)TutorialManager.TUTTYPE.SKILL_TIME_OVER, false);
	}
	#endregion
	
	#region events
	void onFeverStart() {
		baseBallTimeScale = feverSpeedUp;
	}
	
	void onFeverEnd() {
		baseBallTimeScale = 1;
	}
	#endregion
	
	#region getters and setters
	public void setBallTimeScale(float ballTimeScale) {
		this.ballTimeScale = ballTimeScale;
	}
	
	public float getBallTimeScale() {
		return this.ballTimeScale;
	}
	
	public void disableSwipeShortly() {
		canSwipe = false;
		// Started by name, so StopCoroutine("ActiveSwipe") can cancel it.
		StartCoroutine("ActiveSwipe", CAN_SWIPE_INTERVAL);
	}
	#endregion
	
	/// <summary>
	/// Stops an earlier tween and waits one frame, then tweens to (0, 6, -30) with easeOutBack;
	/// iTween calls SwitchComplete by message when it finishes.
	/// </summary>
	IEnumerator SwitchBallAnimationCoroutine(float time) {
		if(isTweening) {
			iTween.Stop(gameObject);
			yield return null;
		}
		Hashtable dashHash = new Hashtable();
        dashHash.Add("name", "switchBall");
		dashHash.Add("position", new Vector3(0, 6, -30));
		dashHash.Add("time", time);
        dashHash.Add("easetype", iTween.EaseType.easeOutBack);
        dashHash.Add("oncomplete", "SwitchComplete");
        iTween.MoveTo(this.gameObject, dashHash);
		isTweening = true;
	}
	
	
	public void SwitchComplete() {
		StartCoroutine(SwitchCompleteCoroutine());
	}
	
	/// <summary>
	/// Swiping is re-enabled at once, and the child named tail is shown 0.3 s later.
	/// </summary>
	public IEnumerator SwitchCompleteCoroutine() {
		MainGameCtrl.instance.canSwipe = true;
		
		yield return new WaitForSeconds(0.3f);
		
		this.transform.FindChild("tail").gameObject.SetActive(true);
	}
	
	public void PlayDieVFX() {
		Instantiate(DieVFXPrefab, this.transform.position, Quaternion.identity);
	}
	
	/// <summary>
	/// A positive debugLevel overrides lv, and the result is capped at 5, the last index of the
	/// six-entry tables.
	/// </summary>
	public void setLevel(int lv) {
		if(debugLevel <= 0) {			
			level = lv;
		} else {
			level = debugLevel;
		}
		
		if(level > 5) {
			level = 5;
		}
	}
	
	/// <summary>
	/// Unless debugSkillLevel is negative, it overrides lv shifted up by one, so the default of 0
	/// gives skillLevel 1.
	/// </summary>
	public void setSkillLevel(int lv) {
		if(debugSkillLevel < 0) {			
			skillLevel = lv;
		} else {
			skillLevel = debugSkillLevel + 1;
		}
	}
	
	/// <summary>
	/// Rolls from the level tables, then applies the modifiers in order. ATK_INVERT_BY_HP scales by
	/// 2 - hp ratio, so at half HP a roll of 12 becomes 18. Endless stages add a flat bonus for the
	/// ability level. An attack buff adds a share of the HP-adjusted roll, not of the endless
	/// total, and the weak debuff overrides everything to 1.
	/// </summary>
	public virtual int GetBaseAtk() {
		
		int atk = UnityEngine.Random.Range(atkTableMin[level], atkTableMax[level]+1);
		
		if(Game.instance.activeGameItem[(int)GAME_ITEM.ATK_INVERT_BY_HP]) {
			// Adding 0.0f forces float division, so the ratio is not truncated to 0.
			float USER_HP_RATIO = (0.0f + PlayerCtrl.Instance.hp)/PlayerCtrl.Instance.getUserMaxHP();
			atk = (int)(atk * (2f - USER_HP_RATIO));
		}
		
		//EndlessMode : plus atk by endlessPlus
		int retAtk = atk;
		if(Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID) {
			retAtk = atk + StageManager.Instance.endlessAtkPlus[Game.instance.endlessInGameAbilityLevel[(int)ENDLESS_ABILITY.ATK_UP]];
		}
		
		if(PlayerCtrl.Instance.atkBuffTime > 0) {
			retAtk += (int)(atk * PlayerCtrl.Instance.atkBuffScale);
		}
		
		if(this.weakBuffTime > 0) {
			retAtk = 1;
		}
		
		return retAtk;
	}
	
	public void ApplyATKDownTint() {
		Color color = new Color(0f, 180f/255, 50f/255);
		float degree = 0.8f;
		ApplyTintColor(color, degree);
	}
	
	public void ApplyATKRecoverTint() {
		ApplyTintColor(Color.white, 0);
	}
	
	/// <summary>
	/// Sets _TintColor and _TintDegree on every material of the renderers under the child named
	/// ball; white at degree 0 serves as the untinted state.
	/// </summary>
	void ApplyTintColor(Color color, float degree) {
		
		Renderer[] renderers;
		Transform ball = tr.FindChild("ball");
		
		renderers = ball.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers) {
			for(int i=0; i<r.materials.Length; i++) {
				r.materials[i].SetColor("_TintColor", color);
				r.materials[i].SetFloat("_TintDegree", degree);
			}
		}
	}
	
	/// <summary>
	/// GetBaseAtk returns 1 until CheckWeakBuff runs the timer out and weakBuffEnd removes the
	/// tint.
	/// </summary>
	public virtual void ApplyWeakBuff(float weakBuffScale, float weakBuffTime) {
		this.weakBuffTime = weakBuffTime;
		this.weakBuffScale = weakBuffScale;
		
		ApplyATKDownTint();
	}
		
	void weakBuffEnd() {
		weakBuffScale = 1;
		ApplyATKRecoverTint();
	}
	
	public  void speedUpBuffEnd() {
		this.ballFX.SpeedItemRunOut();
	}
	
	public void ATKUpByItem() {
		this.ballFX.GetAtkItem();
	}
	
	public void SPDUpByItem() {
		this.ballFX.GetSpeedItem();
	}
	
	public  void ATKBuffEnd () {
		this.ballFX.AtkItemRunOut();
	}
	
	/// <summary>
	/// With speed 113, dt 0.02, time and poison scales 1 and a speed buff of 1.5, the ball moves
	/// about 3.39 units.
	/// </summary>
	protected virtual Vector3 GetNewBallPos() {
		float spdBuffScale = 1;
		
		if(PlayerCtrl.Instance.spdBuffTime > 0) {
			spdBuffScale = PlayerCtrl.Instance.spdBuffScale;
		}
		
		Vector3 newPos = tr.position + ballVelocity * Time.deltaTime * ballTimeScale * poisonSlowDown * spdBuffScale; 
		return newPos;
	}
	
	/// <summary>
	/// Builds prefix + suffix + a random number from 1 to voiceVariety[type] inclusive. With an
	/// empty prefix nothing plays and voiceVariety is never read.
	/// </summary>
	public void PlayVoice(VOICETYPE voiceType) {
		string []  voiceName = { "_start", "_skill"};
		if(voicePreName.CompareTo(string.Empty) != 0  && voiceVariety.Length > 0) {			
			string fileName = voicePreName + voiceName[(int)voiceType] + UnityEngine.Random.Range(1, voiceVariety[(int)voiceType]+1);
			AudioManager.Instance.PlaySfx (fileName, 1.0f, 1f, 0.0f, false, 253);
		}
	}
	
	/// <summary>
	/// Clip counts for each VOICETYPE, indexed the same way as the suffixes in PlayVoice.
	/// </summary>
	protected int[] voiceVariety;
	
	public static int selectedCatId = 0;
	/// <summary>
	/// Tag of the last wall touched, or empty after an object hit.
	/// </summary>
	protected string preWallTag = string.Empty;
	protected string voicePreName = string.Empty;
	
	static Dictionary<string,int> oz;
}
