/*
 * Fills and animates pooled floating text labels over world positions. Each InitiateDamageLabel
 * overload reads the child text and grandchild text. It sets their text, colour and size for a
 * level-up, a staff credit, or a damage or item event. It then projects the world point into
 * canvas-local coordinates and fires the animator trigger named by triggerName. FadeOutLabel
 * drives a timed alpha fade in Update that recycles the object. FadeAwayLabel plays a fade
 * animation and recycles after two seconds. OnSpawned resets fade state for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DamageLabelControl : MonoBehaviour {

	// MonoBehaviour
	private RectTransform tr;

	// DamageLabel
	private Text criticalLabel;
	private	Text damageLabel;

	[HideInInspector]
	private Animator textAnimator;
	/// <summary>
	/// Animator trigger chosen by the last Initiate call; PopUp fires it, so each overload must set
	/// it before calling PopUp.
	/// </summary>
	private	string	triggerName;

	// 颜色定义
	public Color CRITICAL_COLOR, 
		NORMAL_COLOR,
		HEAL_COLOR,
		SKILL_COLOR,
		SP_COLOR,
		FEVER_COLOR;
	public Color LVUP_COLOR, SPEEDUP_COLOR;

	// 默认数字大小
	public int	CRITICAL_NUMBER_SIZE = 40,
	NORMAL_NUMBER_SIZE = 28,
	SKILL_NUMBER_SIZE = 45;

	/// <summary>
	/// fadeOutFlag gates the alpha fade in Update; fadeStartingTime is when FadeOutLabel was
	/// called, and fadeTime is the fade length in seconds.
	/// </summary>
	private	bool	fadeOutFlag = false;
	private	float	fadeStartingTime;
	private	float	fadeTime = 0.1f;
	private	static Dictionary<string, int>	of = null;
	/// <summary>
	/// Level-up label: indices 0 to 5 each pick a stat text, and any other index leaves whatever
	/// text the pooled label last showed. Size and colour are fixed, and the secondary label is
	/// hidden.
	/// </summary>
	public void InitiateDamageLabel(Vector3 worldPos, int lvUpIndex){
		tr = (RectTransform)transform;
		damageLabel = tr.GetChild(0).GetComponent<Text>();
		criticalLabel = tr.GetChild(0).GetChild(0).GetComponent<Text>();
		
		damageLabel.color = LVUP_COLOR;

		damageLabel.fontSize = NORMAL_NUMBER_SIZE;
		criticalLabel.enabled = false;

		triggerName = "Item";
		switch (lvUpIndex) {
			case 0:
				damageLabel.text = "速度+1";
				break;
			case 4:
				damageLabel.text = "攻击+1";
				break;
			case 2:
				damageLabel.text = "吸收+1";
				break;
			case 5:
				damageLabel.text = "暴击+1";
				break;
			case 3:
				damageLabel.text = "技能+1";
				break;
			case 1:
				damageLabel.text = "大小+1";
				break;
		}
		// World point to canvas units: on a 1920x1080 screen, a point projected at (1060, 640)
		// minus the centre (960, 540) gives (100, 100), and at canvas scale 2 the label sits at
		// (50, 50).
		Vector3 screenCenter = new Vector3(Screen.width/2.0f, Screen.height/2, 0);
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		Vector3 uiPos = Camera.main.WorldToScreenPoint(worldPos) - screenCenter;
		uiPos.z = 0;
		uiPos/=damageLabel.canvas.scaleFactor;

		// triggerName is always Item in this overload, so the label is always raised 20 units
		// above the point.
		if (triggerName=="Item")
			uiPos.y+=20;
		tr.localPosition = uiPos;
		PopUp ();
	}
	
	
	/// <summary>
	/// Staff credit label: the name goes in the main text and the title in the secondary text,
	/// raised to y 40 above it. An unmatched enemyName leaves both texts as the pooled object last
	/// had them.
	/// </summary>
	public void InitiateDamageLabel(Vector3 worldPos, string enemyName){
		tr = (RectTransform)transform;
		damageLabel = tr.GetChild(0).GetComponent<Text>();
		criticalLabel = tr.GetChild(0).GetChild(0).GetComponent<Text>();
		
		// The main text is red; the secondary text keeps green and blue at 0 and alpha at 1, with
		// red lowered to 235/255, a slightly darker red.
		Color GOLD_COLOR = new	Color( 1f, 0f, 0f, 1f );
		damageLabel.color = GOLD_COLOR;
		GOLD_COLOR.r = 235/255f;
		criticalLabel.color = GOLD_COLOR;


		damageLabel.fontSize = 40;
		criticalLabel.fontSize = 25;
		Vector3 position = criticalLabel.transform.localPosition;
		position.y = 40;
		criticalLabel.transform.localPosition = position;


		// Some entries show only a title or only a name and blank the other line; several entries
		// share one title key.
		switch (enemyName) {
			case "enemyStaffTH0":
					criticalLabel.text = LocalizationManager.staffDictionary["THOTitle"];
					damageLabel.text = string.Empty;
				break;
			case "enemyStaffLP":
				criticalLabel.text = LocalizationManager.staffDictionary["LPTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["LPName"];
				break;
			case "enemyStaffP1":
				criticalLabel.text = LocalizationManager.staffDictionary["P1Title"];
				damageLabel.text = LocalizationManager.staffDictionary["P1Name"];
				break;
			case "enemyStaffP2":
				criticalLabel.text = LocalizationManager.staffDictionary["P2Title"];
				damageLabel.text = LocalizationManager.staffDictionary["P2Name"];
				break;
			case "enemyStaffP3":
				criticalLabel.text = LocalizationManager.staffDictionary["P3Title"];
				damageLabel.text = LocalizationManager.staffDictionary["P3Name"];
				break;
			case "enemyStaffPlanner":
				criticalLabel.text = LocalizationManager.staffDictionary["PlannerTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["PlannerName"];
				break;
			case "enemyStaffDirector":
				criticalLabel.text = LocalizationManager.staffDictionary["DirectorTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["DirectorName"];
				break;
			case "enemyStaffLA":
				criticalLabel.text = LocalizationManager.staffDictionary["LATitle"];
				damageLabel.text = LocalizationManager.staffDictionary["LAName"];
				break;
			case "enemyStaff2D1":
				criticalLabel.text = LocalizationManager.staffDictionary["2D1Title"];
				damageLabel.text = LocalizationManager.staffDictionary["2D1Name"];
				break;
			case "enemyStaff2D2":
				criticalLabel.text = LocalizationManager.staffDictionary["2D2Title"];
				damageLabel.text = LocalizationManager.staffDictionary["2D2Name"];
				break;
			case "enemyStaff3D1":
				criticalLabel.text = LocalizationManager.staffDictionary["3D1Title"];
				damageLabel.text = LocalizationManager.staffDictionary["3D1Name"];
				break;
			case "enemyStaff3D2":
				criticalLabel.text = LocalizationManager.staffDictionary["3D2Title"];
				damageLabel.text = LocalizationManager.staffDictionary["3D2Name"];
				break;
			case "enemyStaffEXEPD1":
				criticalLabel.text = LocalizationManager.staffDictionary["EXEPD1Title"];
				damageLabel.text = LocalizationManager.staffDictionary["EXEPD1Name"];
				break;
			case "enemyStaffEXEPD2":
				criticalLabel.text = LocalizationManager.staffDictionary["EXEPD2Title"];
				damageLabel.text = LocalizationManager.staffDictionary["EXEPD2Name"];
				break;
			case "enemyStaffST0":
				criticalLabel.text = LocalizationManager.staffDictionary["ST0Title"];
				damageLabel.text = string.Empty;
				break;
			case "enemyStaffST1":
				damageLabel.text = LocalizationManager.staffDictionary["ST1Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffST2":
				damageLabel.text = LocalizationManager.staffDictionary["ST2Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffST3":
				damageLabel.text = LocalizationManager.staffDictionary["ST3Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffST4":
				damageLabel.text = LocalizationManager.staffDictionary["ST4Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffST5":
				damageLabel.text = LocalizationManager.staffDictionary["ST5Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffST6":
				damageLabel.text = LocalizationManager.staffDictionary["ST6Name"];
				criticalLabel.text = string.Empty;
				break;
			case "enemyStaffSE":
				criticalLabel.text = LocalizationManager.staffDictionary["SETitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SEName"];
			
				break;
			case "enemyStaffBGM":

				criticalLabel.text = LocalizationManager.staffDictionary["BGMTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["BGMName"];
			
				break;
			case "enemyStaffUI":

				criticalLabel.text = LocalizationManager.staffDictionary["UITitle"];
				damageLabel.text = LocalizationManager.staffDictionary["UIName"];
			
				break;
			case "enemyStaffSound":
				criticalLabel.text = LocalizationManager.staffDictionary["SoundTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SoundName"];
				break;
			case "enemyStaffSZ2D1":
				criticalLabel.text = LocalizationManager.staffDictionary["SZ2DTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SZ2D1Name"];
				break;
			case "enemyStaffSZ2D2":
				criticalLabel.text = LocalizationManager.staffDictionary["SZ2DTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SZ2D2Name"];
				break;
			case "enemyStaffSZDev1":
				criticalLabel.text = LocalizationManager.staffDictionary["SZDevTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SZDev1Name"];
				break;
			case "enemyStaffSZDev2":
				criticalLabel.text = LocalizationManager.staffDictionary["SZDevTitle"];
				damageLabel.text = LocalizationManager.staffDictionary["SZDev2Name"];
				break;
		}
		Vector3 screenCenter = new Vector3(Screen.width/2.0f, Screen.height/2, 0);
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		Vector3 uiPos = Camera.main.WorldToScreenPoint(worldPos) - screenCenter;
		uiPos.z = 0;
		uiPos/=damageLabel.canvas.scaleFactor;
		tr.localPosition = uiPos;
		triggerName = "Staff";
		PopUp();
	}

	public void InitiateDamageLabel(Vector3 worldPos, float pNumber, DamageType pType) {
		// Floor, not rounding: 12.7 shows as 12 and -0.5 as -1.
		int pNumberInt = (int)Mathf.Floor(pNumber);
		
		// MonoBehaviour
		tr = (RectTransform)transform;

		// DamageLabel
		damageLabel = tr.GetChild(0).GetComponent<Text>();
		criticalLabel = tr.GetChild(0).GetChild(0).GetComponent<Text>();
		
		// Item cases keep the font size the pooled label last had, since they do not set it. The
		// default case changes no text, colour or trigger, so the previous triggerName fires
		// again.
		switch(pType) {
			case DamageType.normal:
				damageLabel.color = NORMAL_COLOR;
				damageLabel.fontSize = NORMAL_NUMBER_SIZE;
				criticalLabel.enabled = false;
				damageLabel.text = pNumberInt.ToString();
				triggerName = "Normal";
				break;
			case DamageType.critical:
				damageLabel.color = CRITICAL_COLOR;
				damageLabel.fontSize = CRITICAL_NUMBER_SIZE;
				criticalLabel.enabled = true;
				// The secondary label's object is also activated, because enabling the Text alone
				// does not show it while its object is inactive.
				criticalLabel.gameObject.SetActive(true);
				damageLabel.text = pNumberInt.ToString();
				triggerName = "Critical";
				// Critical labels fade over 0.25 s instead of 0.1 s; OnSpawned sets 0.1 s back for
				// the next use of this pooled object.
				fadeTime = 0.25f;
				break;
			case DamageType.skill:
				damageLabel.color = SKILL_COLOR;
				damageLabel.fontSize = SKILL_NUMBER_SIZE;
				criticalLabel.enabled = false;
				damageLabel.text = pNumberInt.ToString();
				triggerName = "Skill";
				break;
			case DamageType.recover:
				damageLabel.color = HEAL_COLOR;
				damageLabel.fontSize = NORMAL_NUMBER_SIZE;
				criticalLabel.enabled = false;
				damageLabel.text = "+" + pNumberInt.ToString();
				triggerName = "Heal";
				break;
			case DamageType.itemRecover:
				damageLabel.color = HEAL_COLOR;
				damageLabel.text = "生命值+" + pNumberInt.ToString();
				criticalLabel.enabled = false;
				triggerName = "Item";
				break;
			case DamageType.itemSkillPoint:
				damageLabel.color = SP_COLOR;
				damageLabel.text = "技能";
				criticalLabel.enabled = false;
				triggerName = "Item";
				break;
			case DamageType.itemFever:
				damageLabel.color = FEVER_COLOR;
				damageLabel.text = "狂热";
				criticalLabel.enabled = false;
				triggerName = "Item";
				break;
			case DamageType.itemPowerUp:
				damageLabel.color = NORMAL_COLOR;
				damageLabel.text = "加攻击";
				criticalLabel.enabled = false;
				triggerName = "Item";
				break;
			case DamageType.itemHaste:
				damageLabel.color = SPEEDUP_COLOR;
				damageLabel.text = "加速";
				criticalLabel.enabled = false;
				triggerName = "Item";		
				break;
			default:
				break;
		}

		// Same centre-offset projection as the other overloads, with no extra raise for Item
		// labels.
		var	screenCenter = new Vector3(Screen.width/2.0f, Screen.height/2, 0);
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		var	uiPos = Camera.main.WorldToScreenPoint(worldPos) - screenCenter;
		uiPos.z = 0;
		uiPos/=damageLabel.canvas.scaleFactor;
		tr.localPosition = uiPos;
		PopUp();
	}
	
	// Calls trigger animations on the damage_label_control object the script is attached to, as per triggerName.
	void PopUp() {
		GetComponent<Animator>().SetTrigger(triggerName);
	}

	/// <summary>
	/// Resets fade state so a reused label neither resumes an old fade nor keeps the longer
	/// critical fade length.
	/// </summary>
	protected virtual void OnSpawned(ObjectPool pool) {
		fadeOutFlag = false;
		fadeTime = 0.1f;
	}

	void Update () {
		if (fadeOutFlag) {
			// The remaining time over fadeTime gives alpha: with fadeTime 0.1 and 0.04 s elapsed,
			// 0.06 / 0.1 = 0.6. Once the time has passed, the object is recycled instead of drawn
			// at negative alpha.
			var	alpha = fadeTime - Time.time + fadeStartingTime;
			if (alpha<0) {
				gameObject.Recycle();
				return;
			}
			alpha /= fadeTime;
			var	color = damageLabel.color;
			color.a = alpha;
			damageLabel.color = color;
			// Both texts fade together, so the secondary label never outlasts the main one.
			color = criticalLabel.color;
			color.a = alpha;
			criticalLabel.color = color;
		}
	}
	
	/// <summary>
	/// Starts the Update fade from now; calling it again restarts from full alpha.
	/// </summary>
	public	void	FadeOutLabel() {
		fadeOutFlag = true;
		fadeStartingTime = Time.time;
	}

	/// <summary>
	/// Recycles after a fixed two seconds via the coroutine, whatever the length of the fade
	/// animation.
	/// </summary>
	public	void	FadeAwayLabel() {
		GetComponent<Animator>().SetTrigger("Trigger_StaffFade");
		StartCoroutine(SelfDestroyCoroutine());
	}

	private	IEnumerator	SelfDestroyCoroutine() {
		yield return new WaitForSeconds(2);
		gameObject.Recycle();
	}
}
