/*
 * Runs the in-battle UI for a Unity scene. Awake finds the canvases and child widgets and sets the
 * static Instance; later calls spawn enemy bars, boss markers and floating labels. Bars sit in a
 * dictionary keyed by enemy, so they can be removed one enemy at a time or all at once; labels go
 * into a list that the fade and hide methods empty. Pause and result panels are switched by path
 * lookups under the screen canvas. Pausing sets Time.timeScale to 0 and may show an interstitial
 * ad, whose success callback opens a purchase dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoCoCatGame;

public class FieldUIManager : MonoBehaviour {

	Transform tr;
	[HideInInspector] public RectTransform fieldCanvas;
	[HideInInspector] public RectTransform fieldUpperCanvas;
	[HideInInspector] public RectTransform screenCanvas;
	[HideInInspector] public RectTransform labelsCanvas;

	/// <summary>
	/// Holds one bar per enemy. Dictionary.Add throws on a duplicate key, so each enemy can be
	/// added only once until its bar is removed.
	/// </summary>
	Dictionary<EnemyBase, EnemyIndicatorControl> barList = new Dictionary<EnemyBase, EnemyIndicatorControl>();
	/// <summary>
	/// Labels stay here until RemoveLabel, RemoveAllStaffLabels or HideDamageLabels drops them.
	/// </summary>
	List<DamageLabelControl> damageLabelList = new List<DamageLabelControl>();


	public GameObject bossIndicatorPrefab;
	public GameObject enemyIndicatorPrefab;
	public GameObject enemyBossIndicatorPrefab;
	public GameObject damageLabelPrefab;

	private static FieldUIManager _instance;
	public static FieldUIManager Instance { get { return _instance; } }

	/// <summary>
	/// True from a pause press until the unpause press.
	/// </summary>
	private bool positivePause = false;
	public bool IsPositivePause { get { return positivePause; } }

	private RallyIndicator _rallyIndicator;
	public RallyIndicator RallyIndicator { get { return _rallyIndicator; } }
	private ComboIndicator _comboIndicator;
	public ComboIndicator ComboIndicator { get { return _comboIndicator; } }
	private EndlessPopUpMenu _popUpMenu;
	public EndlessPopUpMenu PauseMenu { get { return _popUpMenu; } }

	private Text pauseInfo;
	private AimingMark[] _marks;
	public AimingMark[] marks { get { return _marks; } }
	private PlayerIndicatorControl _playerIndicator;
	public PlayerIndicatorControl PlayerIndicator { get { return _playerIndicator; } }
	private StatusLabelControl[] statusLabels;
	void Awake () {
		// The first instance to wake keeps Instance; later copies never overwrite it.
		if (!_instance)
			_instance = this;

		tr = transform;
		fieldCanvas = (RectTransform)tr.FindChild ("InFieldUI_Canvas");
		fieldUpperCanvas = (RectTransform)tr.FindChild ("FieldUpperUI_Canvas");
		screenCanvas = (RectTransform)tr.FindChild ("ScreenUI_Canvas");
		// Labels is looked up under screenCanvas, so this line has to come after the screenCanvas
		// lookup.
		labelsCanvas = (RectTransform)screenCanvas.FindChild ("Labels");

		_playerIndicator = fieldCanvas.GetComponentInChildren <PlayerIndicatorControl> ();
		_rallyIndicator = screenCanvas.GetComponentInChildren<RallyIndicator> ();
		_comboIndicator = screenCanvas.GetComponentInChildren<ComboIndicator> ();
		_popUpMenu = screenCanvas.GetComponentInChildren<EndlessPopUpMenu> ();
		// Searches every child of this object, not just one canvas. DeployMark(Vector2) reads
		// index 0, so at least one AimingMark must exist.
		_marks = GetComponentsInChildren <AimingMark> ();

		pauseInfo = tr.FindChild ("ScreenUI_Canvas/Panel_pause/Black/Pause_icon/Info").GetComponent<Text> ();
		statusLabels = tr.GetComponentsInChildren <StatusLabelControl> ();
	}

	void Start () {
		LocalizationManager.SetUITextContent (tr.FindChild ("ScreenUI_Canvas/Panel_exit_confirm/Ok/Text").GetComponent<Text> (), "common_ok");
		LocalizationManager.SetUITextContent (tr.FindChild ("ScreenUI_Canvas/Panel_exit_confirm/Cancel/Text").GetComponent<Text> (), "common_no");
		// Starts each battle with the pause and result panels hidden.
		ResetUI ();
	}

	public void ResetUI () {
		screenCanvas.FindChild ("Panel_pause").gameObject.SetActive (false);
		screenCanvas.FindChild ("Panel_result").gameObject.SetActive (false);
	}

	// 添加boss或小怪状态栏
	public EnemyIndicatorControl AddIndicator (EnemyBase enemy, bool bossIndicator = false) {

		if (enemy == null)
			return null;

		GameObject indicator;
		if (bossIndicator)
			indicator = enemyBossIndicatorPrefab.Spawn();
		else
			indicator = enemyIndicatorPrefab.Spawn ();

		EnemyIndicatorControl eIndicator = indicator.GetComponent <EnemyIndicatorControl> ();
		eIndicator.transform.SetParent (fieldCanvas);
		eIndicator.transform.localRotation = Quaternion.identity;
		eIndicator.SetOwner (enemy);
		// Add throws ArgumentException if this enemy already has a bar. Enemies with id 999 then
		// get a marker from AddBossIndicator, which finds the bar just added and does not call
		// back here.
		barList.Add (enemy, eIndicator);
		// 添加boss地点指示
		if (enemy.id == 999)
			AddBossIndicator (enemy);

		return eIndicator;
	}

	// 添加boss地点指示
	public void AddBossIndicator (EnemyBase enemy) {

		if (enemy == null)
			return;

		// 如果正在显示警报则不显示指示器
		if (StageManager.Instance.showingWaveIndicator)
			return;

		// Without a bar, AddIndicator gives the boss its bar and, through this method, its marker.
		if (!barList.ContainsKey (enemy)) {
			AddIndicator (enemy, true);
			return;
		}
		// The marker follows the bar's transform, not the enemy's, and is parented to
		// fieldUpperCanvas rather than fieldCanvas.
		GameObject indicator = bossIndicatorPrefab.Spawn ();
		indicator.GetComponent <BossIndicator> ().follow = barList [enemy].transform;
		indicator.transform.SetParent (fieldUpperCanvas);
		indicator.transform.localRotation = Quaternion.identity;
	}

	public void RemoveAllBars () {
		// Unity's overloaded == reports destroyed bars as null, so those are skipped. Clear runs
		// after the loop because changing a dictionary while enumerating it throws.
		foreach (EnemyIndicatorControl bar in barList.Values) {
			if (bar != null)
				bar.DestroySelf ();
		}
		barList.Clear ();
	}

	// 移除相应状态栏
	public void RemoveRelativeBar (EnemyBase enemy) {
		
		EnemyIndicatorControl eIndicator;
		// An enemy without a bar is ignored, but a null enemy makes TryGetValue throw
		// ArgumentNullException.
		if (barList.TryGetValue (enemy, out eIndicator)) {
			eIndicator.DestroySelf ();
			barList.Remove (enemy);
		}
	}

	// 伤害飘动字符
	public void AddDamageLabel (Vector3 worldPos, float pNumber, DamageType pType = DamageType.normal) {
		// 数值为负的，不添加飘动字符
		if (pNumber < 0)
			return;
		
		GameObject dmgLabel = damageLabelPrefab.Spawn (labelsCanvas);
		DamageLabelControl dmgLabelControl = dmgLabel.GetComponent <DamageLabelControl> ();
		// Tracked so that the bulk fade and hide methods can reach it.
		damageLabelList.Add (dmgLabelControl);
		dmgLabelControl.InitiateDamageLabel (worldPos, pNumber, pType);
	}

	// 名称飘动字符
	public void AddStaffLabel(Vector3 worldPos, string enemyName) {
		// Uses the string overload of InitiateDamageLabel and has no sign check.
		GameObject dmgLabel = damageLabelPrefab.Spawn (labelsCanvas);
		DamageLabelControl dmgLabelControl = dmgLabel.GetComponent <DamageLabelControl> ();
		damageLabelList.Add (dmgLabelControl);
		dmgLabelControl.InitiateDamageLabel (worldPos, enemyName);
	}

	public void AddHealLabel(Vector3 worldPos, float pNumber){
		// 数值为负的，不添加飘动字符
		if (pNumber < 0)
			return;

		GameObject dmgLabel = damageLabelPrefab.Spawn (labelsCanvas);
		DamageLabelControl dmgLabelControl = dmgLabel.GetComponent <DamageLabelControl> ();
		damageLabelList.Add (dmgLabelControl);
		dmgLabelControl.InitiateDamageLabel (worldPos, pNumber, DamageType.recover);
	}

	public void AddItemLabel(Vector3 worldPos, float pNumber, DamageType pType){
		// Unlike the damage and heal labels, negative values are still shown here.
		GameObject dmgLabel = damageLabelPrefab.Spawn (labelsCanvas);
		DamageLabelControl dmgLabelControl = dmgLabel.GetComponent <DamageLabelControl> ();
		damageLabelList.Add (dmgLabelControl);
		dmgLabelControl.InitiateDamageLabel (worldPos, pNumber, pType);
	}

	public void AddLevelUpLabel (Transform tr, int[] lvUpItems) {
		// The coroutine runs on this MonoBehaviour, so disabling this object stops any remaining
		// labels.
		StartCoroutine (AddLevelUpLabelCoroutine (tr, lvUpItems));
	}

	IEnumerator AddLevelUpLabelCoroutine(Transform tr, int[] lvUpItems) {
		// Spawns one label per entry, 0.5 s apart: three items appear at 0, 0.5 and 1.0 s.
		// WaitForSeconds uses scaled time, so the sequence stalls while timeScale is 0.
		for (int i = 0; i < lvUpItems.Length; i++) {
			GameObject newLabelObject = damageLabelPrefab.Spawn (labelsCanvas);
			DamageLabelControl dmgLabelControl = newLabelObject.GetComponent <DamageLabelControl> ();
			damageLabelList.Add (dmgLabelControl);
			// If the target was destroyed mid-sequence, the label is still spawned and tracked but
			// never initialised.
			if (tr != null)
				dmgLabelControl.InitiateDamageLabel (tr.position, lvUpItems[i]);
			yield return new WaitForSeconds (0.5f);
		}
	}

	public void RemoveLabel (DamageLabelControl dLabel) {
		// Removing a label that is not in the list does nothing.
		damageLabelList.Remove (dLabel);
	}

	public void RemoveAllStaffLabels () {
		// Each tracked label is told to fade, then the list is emptied, so those labels are no
		// longer reachable from here.
		foreach (DamageLabelControl label in damageLabelList)
			label.FadeAwayLabel ();
		damageLabelList.Clear ();
	}

	public void HideScreenSpaceUI () {
		// Only the Canvas component is disabled; its child objects stay active.
		screenCanvas.GetComponent <Canvas> ().enabled = false;
	}

	public void ShowScreenSpaceUI () {
		screenCanvas.GetComponent <Canvas> ().enabled = true;
	}

	public void HideDamageLabels () {
		// DestroyImmediate removes each label at once instead of at the end of the frame.
		foreach (DamageLabelControl dmgLabel in damageLabelList) {
			if (dmgLabel != null)
				DestroyImmediate (dmgLabel.gameObject);
		}
		damageLabelList.Clear ();
	}

	// 按下暂停按钮
	public void OnPauseButtonPressedNew () {

		// A timeScale of 0 means play is already stopped, so a second press cannot stack another
		// pause.
		if (Time.timeScale == 0f)
			return;
		if (ResultBanner.Instance.IsShowing)
			return;
		
		EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.InGamePause.ToString());
		AudioManager.Instance.PlaySfx ("se_buttonPressed", 1.0f);
		screenCanvas.FindChild ("Panel_pause").gameObject.SetActive (true);
		screenCanvas.FindChild ("Panel_result").gameObject.SetActive (false);
		screenCanvas.FindChild ("Pause/Pause").gameObject.SetActive (false);
		screenCanvas.FindChild ("Pause/Restart").gameObject.SetActive (true);
		Time.timeScale = 0;
		// Fills the pause panel's info text from the game state when the pause is entered.
		pauseInfo.text = Game.instance.GetPauseInfo ();
		positivePause = true;
		screenCanvas.FindChild ("Panel_pause").GetComponent<Animator> ().SetTrigger ("TriggerOn");

		// 暂停界面，如果间隔时间内没有弹过插屏广告，自动弹出插屏广告
		if (Config.Instance.IsAdOn ("pause_popup")) {        // 如果这个广告开关了
			int third = Common.GetCurrentTime();
			int time = Game.instance.playerData.pausePopupAdsTimestamp + Config.Instance.GetAdIntervalSeconds("pause_popup");
			// misc is the time left until the next ad is allowed. With a last timestamp of 1000,
			// an interval of 300 and now at 1250, misc is 50 and no ad shows; at now 1300 misc is
			// 0 and the ad shows.
			int misc = time - third;

			if (misc <= 0) {    // 如果超过间隔时间，弹广告
				PeldaraSDKHelper.ShowInterstitialAd("6");
				// The timestamp is taken when the ad is requested, not when it finishes.
				Game.instance.playerData.pausePopupAdsTimestamp = third;
				// Assigning the handler replaces any earlier one rather than adding to it.
				PeldaraSDKHelper.OnInterstitialAdSuccess = OnShowInterstitialAdSucc;
			}

		}
	}

	// 展示完插屏广告后，接着弹出“是否去除广告”
	private void OnShowInterstitialAdSucc() {
		// Runs only after an interstitial reports success. Closing the dialog resumes time, so
		// either answer puts the pause back: the pause panel is still up.
		DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["info_title"]);
		DialogIndicator.instance.SetContent("是否花费6元购买去除广告？");
		DialogIndicator.instance.ShowDialog (() => {
			Time.timeScale = 0;
			// The confirm button also starts a payment request for the ad-removal item.
			PeldaraSDKHelper.PeldaraPay ("com.solvetec.cubecat.removead");
		}, () => {
			Time.timeScale = 0;
		}, false);
	}

	// 取消暂停按钮
	public void OnUnpauseButtonPressedNew () {
		AudioManager.Instance.PlaySfx ("se_buttonPressed", 1.0f);
		// This method does not restore timeScale. It starts the close animation and disables the
		// restart button so it cannot be pressed during the transition.
		screenCanvas.FindChild ("Panel_pause").GetComponent<Animator> ().SetTrigger ("TriggerOff");
		screenCanvas.FindChild ("Pause/Restart/button").GetComponent<Button> ().interactable = false;
		positivePause = false;
		EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.InGameCancelPause.ToString());
	}

	// 显示战斗结果
	public void ShowResultPopup (bool isWin, bool isTimeout = false) {
		screenCanvas.FindChild ("Panel_result").gameObject.SetActive (true);
		screenCanvas.FindChild ("Panel_pause").gameObject.SetActive (false);
		// The panel is told whether the battle ended by timeout before it opens.
		screenCanvas.FindChild ("Panel_result").GetComponent <EndlessPopUpMenu> ().SetIfIsTimeoutOrDie (isTimeout);
		SetResultPanelData (isWin);
		PauseMenu.PopUp ();
		// Floating labels are destroyed before time stops, so none stay frozen over the result
		// panel.
		HideDamageLabels ();
		Time.timeScale = 0;
	}

	public void SetResultPanelData (bool isWin) {
	}

	// 按下Yes按钮放弃战斗
	public void gotoStageSelectScene () {
		AudioManager.Instance.PlaySfx ("se_buttonPressed", 1.0f);
		AudioManager.Instance.StopBgm ();
		AudioManager.Instance.StopSpecialBgm ();
		// All music is stopped before leaving the battle.
		StageManager.Instance.LeaveGame ();
	}
	// 按下Yes按钮放弃战斗
	public void Retire() {
		// Record the event
		var eventLogData = new EventLogData ();
		eventLogData.SaveEventData(EventLogData.EventType.Retire, string.Empty);
		// The wave log is saved with the Retire result before ExitGame runs.
		StageManager.Instance.SaveWaveLog (WaveLogData.ResultCode.Retire);		
		StageManager.Instance.ExitGame(true);
	}

	public void DeployMark (BallCtrl ball) {
		// The first vacant mark locks on; if none is vacant, the ball gets no mark.
		foreach (AimingMark mark in _marks) {
			if (mark.IsVacent()) {
				mark.LockOn (ball);
				break;
			}
		}
	}

	public void DeployMark (Vector2 screenPos){
		// Always moves the first mark, whether or not it is already locked on to a ball.
		_marks [0].AimAt (screenPos);
	}

	public void DeployStatusIcon(EnemyBase enemy, EnemyStatus status) {
		// Uses the first hidden status label; when every label is showing, the status is not
		// displayed.
		foreach (StatusLabelControl label in statusLabels) {
			if (!label.show) {
				label.SetStatus (enemy, status);
				break;
			}
		}
	}
}
