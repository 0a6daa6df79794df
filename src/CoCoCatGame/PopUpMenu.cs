/*
 * Shows the end-of-stage result panel and counts the score up. SetResult fills in the values: a
 * loss goes straight to Result, while a win sets On and loads the score, bonuses, star lines and
 * rewards. In BasicCounting and then BonusCounting, Update eases the shown numbers toward their
 * totals. CheckStar, run at the start of each Update, plays a star when the shown score crosses
 * that star's line. Exit only acts in Result, and Skip jumps there and shows the final numbers at
 * once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace CoCoCatGame{
public class PopUpMenu : MonoBehaviour {
	Transform tr;
	Animator animator;

	Transform star1;
	Transform star2;
	Transform star3;
	int currentStarNum;
	int starLine1;
	int starLine2;
	int starLine3;

	int score;
	int lastScore;
	int finalScore;
	int currentScore;

	int timeBonus;
	int currentTimeBonus;
	int rallyBonus;
	int currentRallyBonus;

	Text scoreText;
	Text timeBonusText;
	Text rallyBonusText;

	Text coinText;
	Text soulText;
	Text expText;

	MENU_STATE _menuState = MENU_STATE.Off;
	public MENU_STATE menuState{
		get{
			return _menuState;
		}
	}

	float countingStartTime;
	public float basicCountingTime = 0.8f;
	public float bonusCountingTime = 0.8f;
	
	void Awake() {
		tr = transform;
		animator = GetComponent<Animator>();
		// Unscaled time lets the popup animate while Time.timeScale is 0.
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		
		star1 = tr.FindChild("base/star1");
		star2 = tr.FindChild("base/star2");
		star3 = tr.FindChild("base/star3");

		scoreText = tr.FindChild("base/score_text").GetComponent<Text>();
		timeBonusText = tr.FindChild("base/time_bonus_text").GetComponent<Text>();
		rallyBonusText = tr.FindChild("base/rally_bonus_text").GetComponent<Text>();

		expText = tr.FindChild("base/exp_text").GetComponent<Text>();
		soulText = tr.FindChild("base/soul_text").GetComponent<Text>();
		coinText = tr.FindChild("base/coin_text").GetComponent<Text>();
	}

	void Start() {
		// Count of stars already played by the counting; CheckStar requires them in order.
		currentStarNum = 0;
	}

	#region 其餘方法

	void Update() {
		CheckStar();

		if(_menuState == MENU_STATE.BasicCounting || _menuState == MENU_STATE.BonusCounting)
		{
			if(_menuState == MENU_STATE.BasicCounting)
			{
				// Fraction of basicCountingTime elapsed: with score 1000 and 0.8 s, after 0.4 s
				// the shown score is 500.
				float tmpInterpolate = (Time.time - countingStartTime) / basicCountingTime;
				// Keeps the previous value so the next CheckStar can tell which lines this step
				// crossed.
				lastScore = currentScore;
				
				if(tmpInterpolate >= 1)
				{
					tmpInterpolate = 1;
					
					currentScore = score;

					_menuState = MENU_STATE.BonusCounting;
					// Restarts the clock so the bonus phase measures its own interval.
					countingStartTime = Time.time;
				}
				else
				{
					currentScore = (int)Mathf.Lerp(0, score, tmpInterpolate);
				}
			}
			else if(_menuState == MENU_STATE.BonusCounting)
			{
				float tmpInterpolate = (Time.time - countingStartTime) / bonusCountingTime;
				lastScore = currentScore;

				if(tmpInterpolate >= 1)
				{
					tmpInterpolate = 1;
					
					currentScore = finalScore;
					currentTimeBonus = timeBonus;
					currentRallyBonus = rallyBonus;

					_menuState = MENU_STATE.Result;
				}
				else
				{
					// The score continues from score to finalScore while both bonuses rise from 0
					// over the same interval.
					currentScore = (int)Mathf.Lerp(score, finalScore, tmpInterpolate);
					currentTimeBonus = (int)Mathf.Lerp(0, timeBonus, tmpInterpolate);
					currentRallyBonus = (int)Mathf.Lerp(0, rallyBonus, tmpInterpolate);
				}
			}
			scoreText.text = Common.CovertIntToString(currentScore, 6) + "";
			timeBonusText.text = Common.CovertIntToString(currentTimeBonus, 6) + "";
			rallyBonusText.text = Common.CovertIntToString(currentRallyBonus, 6) + "";
		}
	}
	
	public void SetResult (bool isWin) {
		if(!isWin)
		{
			// A loss skips counting: bonuses are zeroed and the score fields keep their values.
			_menuState = MENU_STATE.Result;

			rallyBonus = 0;
			timeBonus = 0;
		}
		else
		{
			_menuState = MENU_STATE.On;
			
			score = Game.instance.stagePlayData.StageScore;
			timeBonus = StageManager.Instance.getTimeBonus(score);
			rallyBonus = StageManager.Instance.getRallyBonus(score);
			// finalScore is the base score plus both bonuses from StageManager.
			finalScore = score + timeBonus + rallyBonus;
			
			starLine1 = StageManager.Instance.GetStarLine(0);
			starLine2 = StageManager.Instance.GetStarLine(1);
			starLine3 = StageManager.Instance.GetStarLine(2);

			expText.text = "" + Game.instance.stagePlayData.StageExp;
			soulText.text = "" + Game.instance.stagePlayData.StageSoul;
			coinText.text = "" + Game.instance.stagePlayData.StageCoin;
		}

		// Exactly one of the win and lose titles is enabled.
		tr.FindChild("title_bg").FindChild("title_win").GetComponent<Image>().enabled = isWin;
		tr.FindChild("title_bg").FindChild("title_lose").GetComponent<Image>().enabled = !isWin;
		
	}
	
	public void PopUp(){
		animator.SetTrigger("Trigger_Up");
	}
	
	IEnumerator ChangeMenuStateCoroutine(MENU_STATE nextState, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		if(nextState == MENU_STATE.BasicCounting || nextState == MENU_STATE.BonusCounting)
		{
			// Counting states need a fresh start time because Update measures elapsed time from
			// it.
			countingStartTime = Time.time;
		}
		
		_menuState = nextState;
	}

	void CheckStar()
	{
		// No change since the last step, so no line can have been crossed.
		if(lastScore == currentScore)
		{
			return;
		}

		// Stars go strictly in order, each one whose line this step passed; currentStarNum gates
		// each so a star cannot play twice.
		if(lastScore < starLine1 && currentScore >= starLine1 && currentStarNum == 0)
		{
			ShowStar(1);

			currentStarNum = 1;
			AudioManager.Instance.PlaySfx("result_star_1");
		}
		if(lastScore < starLine2 && currentScore >= starLine2 && currentStarNum == 1)
		{
			ShowStar(2);
			
			currentStarNum = 2;
			AudioManager.Instance.PlaySfx("result_star_2");
		}
		if(lastScore < starLine3 && currentScore >= starLine3 && currentStarNum == 2)
		{
			ShowStar(3);

			currentStarNum = 3;
			AudioManager.Instance.PlaySfx("result_star_3");
		}
	}

	void ShowStar(int starNum)
	{
		// Any number other than 2 or 3 falls back to star1.
		Transform iptStar = star1;
		switch(starNum)
		{
		case 1:
			iptStar = star1;
			break;

		case 2:
			iptStar = star2;
			break;

		case 3:
			iptStar = star3;
			break;
		}

		Hashtable spDownHash = new Hashtable();
		spDownHash.Add("name", "spDownTween");
		spDownHash.Add("x", 1f);
		spDownHash.Add("y", 1f);
		spDownHash.Add("z", 1f);
		spDownHash.Add("easeType", iTween.EaseType.easeOutElastic);
		spDownHash.Add("time", 0.5f);
		
		// Scales the star to 1 with an elastic ease over 0.5 s.
		iTween.ScaleTo(iptStar.gameObject, spDownHash);
	}

	public void Exit()
	{
		// Ignored until counting ends or Skip is used.
		if(_menuState != MENU_STATE.Result)
		{
			return;
		}

		AudioManager.Instance.StopAll();
		Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.STAGE;
		SceneManager.Instance.ChangeScene("StageSelectScene");
	}

	public void Skip()
	{
		_menuState = MENU_STATE.Result;
		
		scoreText.text = Common.CovertIntToString(finalScore,6) + "";
		timeBonusText.text = Common.CovertIntToString(timeBonus,6) + "";
		rallyBonusText.text = Common.CovertIntToString(rallyBonus,6) + "";
		// Stars follow finalScore: at or above starLine2 but below starLine3, stars 1 and 2 are
		// shown. currentStarNum is left unchanged.
		if( finalScore>=starLine1 && finalScore<starLine2 )
		{	
			ShowStar(1);
		}
		else if( finalScore<starLine3 && finalScore>=starLine2 )
		{
			ShowStar(1);
			ShowStar(2);
		}	
		else if( finalScore>=starLine3 )
		{
			ShowStar(1);
			ShowStar(2);
			ShowStar(3);	
		}	
	}
	
	#endregion


}
}
