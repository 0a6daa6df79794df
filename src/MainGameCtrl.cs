using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using CoCoCatGame;

/// <summary>
/// Controller of the battle scene. It holds the game state and the field markers that balls and
/// bullets read, starts the first wave (READY, then StageManager.UpdateStage; the first enemy sets
/// PLAYING), turns the player's touches into swipes, taps and skill launches, and ends the run:
/// a checkpoint win (NEW_WIN) goes to StageManager.NewWin, the cat's death (OVER) to
/// StageManager.Lose, and the last time-out (TIME_OUT) to the result scene.
/// </summary>
public class MainGameCtrl : BaseCtrl
{
	public enum GAME_STATE
	{
		READY,
		PLAYING,
		NEW_WIN,
		TIME_OUT,
		OVER
	}

	public static MainGameCtrl instance;

	public GAME_STATE state = GAME_STATE.READY;
	/// <summary>
	/// False while a ball flies back to the cat (switch or call-back).
	/// </summary>
	[HideInInspector] public bool canSwipe = true;
	/// <summary>
	/// True while the player's finger is down.
	/// </summary>
	[HideInInspector] public bool isSwiping = false;

	// Field markers; the missing ones are made in Awake at the default places.
	public Transform tranReference;			// z: the line of the batting zone
	public Transform tranBackWall;			// z: the far wall
	public Transform tranRightWall;			// x: the right wall (the left one is at -x)
	public Transform transOutOfBoundPos;	// z: where bullets and balls are out
	public Transform transStartPos;			// where the ball waits for the cat
	/// <summary>
	/// The field: x and width in x, y and height in z.
	/// </summary>
	public Rect bounding = new Rect(-30f, 0f, 60f, 90f);

	public float readyTime = 1f;
	public float firstEnemyDelay = 1.5f;
	public float loseDelay = 1f;
	public float winDelay = 2f;
	public float timeOutDelay = 2f;
	/// <summary>
	/// A touch that moves at most this far (pixels) is a tap, else a swipe.
	/// </summary>
	public float tapMaxDistance = 20f;
	/// <summary>
	/// A tap this near the cat (pixels) launches the skill when SP allows.
	/// </summary>
	public float skillTapRadius = 80f;

	private bool tapEnable = false;
	private bool pressing = false;
	private Vector2 pressPos;
	private GAME_STATE lastState;

	void Awake()
	{
		instance = this;
		Game.CurrentCtrl = this;
		if (Game.instance != null)
		{
			Game.instance.mainCtrl = this;
		}
	}

	void Start()
	{
		state = GAME_STATE.READY;
		lastState = state;
		StartCoroutine(StartFirstWaveCoroutine());
	}

	void Update()
	{
		if (state != lastState)
		{
			lastState = state;
			OnStateChanged();
		}
		ReadTouch();
	}

	public void SetTapEnable(bool enable)
	{
		tapEnable = enable;
		if (!enable)
		{
			pressing = false;
			isSwiping = false;
		}
	}

	/// <summary>
	/// All waves of a story stage are cleared (StageManager.allWavesClear): the field stops,
	/// StageManager records the win, and the result popup opens when the scene has one.
	/// </summary>
	public void Win()
	{
		if (state == GAME_STATE.OVER || state == GAME_STATE.NEW_WIN)
		{
			return;
		}
		state = GAME_STATE.OVER;
		SetTapEnable(false);
		StageManager.Instance.StopEnemyAndBullet();
		ResultBanner.Instance.Show(ResultBanner.ShowType.Win);
		StageManager.Instance.Win();
		PopUpMenu menu = FindObjectOfType<PopUpMenu>();
		if (menu != null)
		{
			menu.SetResult(true);
			menu.PopUp();
		}
	}

	private IEnumerator StartFirstWaveCoroutine()
	{
		// One frame first, so that StageManager.Start has built the waves.
		yield return null;
		yield return new WaitForSeconds(readyTime);
		if (state == GAME_STATE.READY)
		{
			StageManager.Instance.UpdateStage(firstEnemyDelay, true);
			if (BallSwitchIndicator.Instance != null)
			{
				BallSwitchIndicator.Instance.StartCountDown();
			}
		}
	}

	private void OnStateChanged()
	{
		switch (state)
		{
		case GAME_STATE.NEW_WIN:
			SetTapEnable(false);
			StartCoroutine(NewWinCoroutine());
			break;
		case GAME_STATE.TIME_OUT:
			SetTapEnable(false);
			StartCoroutine(TimeOutCoroutine());
			break;
		case GAME_STATE.OVER:
			SetTapEnable(false);
			if (PlayerCtrl.Instance != null && PlayerCtrl.Instance.hp <= 0)
			{
				StartCoroutine(LoseCoroutine());
			}
			break;
		}
	}

	private IEnumerator NewWinCoroutine()
	{
		// StageManager shows the win banner and logs the wave meanwhile.
		yield return new WaitForSeconds(winDelay);
		if (state == GAME_STATE.NEW_WIN)
		{
			StageManager.Instance.NewWin();
		}
	}

	private IEnumerator LoseCoroutine()
	{
		yield return new WaitForSeconds(loseDelay);
		if (state == GAME_STATE.OVER && PlayerCtrl.Instance.hp <= 0)
		{
			StageManager.Instance.Lose();
		}
	}

	/// <summary>
	/// StageManager.OnTimeOut found no add-time left: time is frozen and the temp saves are gone.
	/// </summary>
	private IEnumerator TimeOutCoroutine()
	{
		ResultBanner.Instance.Show(ResultBanner.ShowType.TimeOut);
		StageManager.Instance.SaveWaveLog(WaveLogData.ResultCode.TimeOut);
		Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.TimeOut);
		Game.instance.isTimeout = true;
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timeOutDelay));
		StageManager.Instance.ShowResultScene();
	}

	private void ReadTouch()
	{
		if (Input.GetMouseButtonDown(0))
		{
			pressing = CanTouch() && !IsOverUI();
			isSwiping = pressing;
			pressPos = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			bool wasPressing = pressing;
			pressing = false;
			isSwiping = false;
			if (wasPressing && CanTouch())
			{
				OnTouch(pressPos, Input.mousePosition);
			}
		}
	}

	private void OnTouch(Vector2 startPos, Vector2 endPos)
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		if ((endPos - startPos).magnitude <= tapMaxDistance)
		{
			if (Camera.main != null)
			{
				Vector2 catPos = Camera.main.WorldToScreenPoint(player.tr.position);
				if ((endPos - catPos).magnitude <= skillTapRadius && player.LaunchSkill())
				{
					return;
				}
			}
			if (canSwipe)
			{
				player.ReactForTap(endPos);
			}
		}
		else if (canSwipe)
		{
			player.ReactForSwiping(startPos, endPos);
		}
	}

	private bool CanTouch()
	{
		return tapEnable && Time.timeScale > 0f
			&& (state == GAME_STATE.PLAYING || state == GAME_STATE.READY)
			&& PlayerCtrl.Instance != null && PlayerCtrl.Instance.hp > 0;
	}

	private bool IsOverUI()
	{
		return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(-1);
	}
}
