/*
 * Drives the three-tab missions panel: login rewards, daily missions and achievements. Awake
 * publishes the single instance and caches tab and content transforms, which Start and UpdateUI
 * then rely on. UpdateUI lights each tab's notify dot when something there can be collected.
 * ShowPanel activates the panel, plays its show animation and fills the fixed pool of
 * AchievementItem slots over several frames. The pool is filled with finished, then unfinished,
 * then rewarded achievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelAchievements : MonoBehaviour
{
	/// <summary>
	/// Size of the fixed slot pool. Achievements past this count are still counted but get no slot.
	/// </summary>
	private const int itemsMax = 39;
	public AchievementItem[] items;

	public Sprite selectedTabImg;
	public Sprite unselectedTabImg;
	Animator panelAnimator;

	static PanelAchievements _instance;
	public static PanelAchievements instance
	{
		get
		{
			return _instance;
		}
	}

	Transform tr;

	Transform tab1;
	Transform tab2;
	Transform tab3;

	Transform content1;
	Transform content2;
	Transform content3;

	int curtab = 0;
	/// <summary>
	/// Next free slot, shared by the three DisplayAchievement passes and reset only once in
	/// UpdateData. Example: 5 finished and 10 unfinished fill slots 0–4, then 5–14, and rewarded
	/// ones start at 15.
	/// </summary>
	int startIndex;
	public GameObject item;

	void Awake()
	{
		// Set in Awake so LoginAchievementItem rows can call instance.UpdateUI from their own
		// Start.
		_instance = this;
		tr = transform;

		tab1 = tr.FindChild("Tabs/Tab1");
		tab2 = tr.FindChild("Tabs/Tab2");
		tab3 = tr.FindChild("Tabs/Tab3");

		content1 = tr.FindChild("ScrollRect1");
		content2 = tr.FindChild("ScrollRect2");
		content3 = tr.FindChild("ScrollRect3");
	}

	// Use this for initialization
	void Start()
	{
		panelAnimator = tr.parent.GetComponent<Animator>();

		tab1.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab1"];

		tab2.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab2"];

		tab3.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab3"];

		// Dots are computed before the panel is hidden, so they are correct even though the panel
		// starts closed.
		UpdateUI();

		DeactivePanel();
	}

    public void UpdateUI()
    {

        // Every dot is cleared first, so a tab stays lit only if a check below finds something.
        tab1.FindChild("Notify").gameObject.SetActive(false);
        tab2.FindChild("Notify").gameObject.SetActive(false);
        tab3.FindChild("Notify").gameObject.SetActive(false);

        foreach (string key in AchievementManager.Instance.dictConfig.Keys)
        {
            var config = AchievementManager.Instance.dictConfig[key];
            // One finished achievement is enough to light the achievements tab, so the scan stops
            // there.
            if (AchievementManager.Instance.GetAchievementStatus(key, config.condition) == AchievementManager.AchieveStatus.Finished)
            {
                tab3.FindChild("Notify").gameObject.SetActive(true);
                break;
            }
        }

        var dailyInfo = DailyMissionManager.Instance.GetDailyMissionInfo();
        for (int i = 0; i < dailyInfo.count.Length; i++)
        {
            var current = dailyInfo.count[i];
            var total = dailyInfo.dailyMission[i].condition;
            // A daily mission counts as collectable once its count reaches its condition.
            if (current >= total)
            {
                tab2.FindChild("Notify").gameObject.SetActive(true);
                break;
            }
        }

        if (AchievementItem.CanGetLoginReward())
        {
            tab1.FindChild("Notify").gameObject.SetActive(true);
        }
    }

	public void DeactivePanel()
	{
		this.gameObject.SetActive(false);
	}

	public void ActivePanel()
	{
		this.gameObject.SetActive(true);
	}

	IEnumerator UpdateData()
	{
		startIndex = 0;
		// Each pass waits for the previous one, which keeps slots grouped by status.
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Finished));
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Unfinished));
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Rewarded));
	}

	IEnumerator DisplayAchievement(AchievementManager.AchieveStatus status)
	{
		Debug.Log("Debug.Log(AchievementManager.Instance.dictConfig.Count):" + AchievementManager.Instance.dictConfig.Count);
		foreach (string key in AchievementManager.Instance.dictConfig.Keys)
		{
			var config = AchievementManager.Instance.dictConfig[key];
			if (AchievementManager.Instance.GetAchievementStatus(key, config.condition) == status)
			{
				if (startIndex > AchievementManager.Instance.dictConfig.Count)
				{
					yield return null;
				}

				// Indices at or past itemsMax are skipped, but startIndex still advances.
				if (startIndex < itemsMax)
					items[startIndex].AchievementId = key;
				
				startIndex++;
				// Assigns at most one slot per frame.
				yield return null;
			}
		}
		yield return null;
	}

	void Update()
	{

	}

	/// <summary>
	/// Editor context menu: replaces the array with itemsMax clones of the hidden template, placed
	/// under the template's parent.
	/// </summary>
	[ContextMenu("GenItems")]
	void GenItems()
	{
		items = new AchievementItem[itemsMax];
		Transform pTr = item.transform;
		pTr.gameObject.SetActive(false);
		for (int i = 0; i < itemsMax; i++)
		{
			GameObject gObj = Instantiate(pTr.gameObject) as GameObject;
			gObj.SetActive(true);
			gObj.transform.SetParent(pTr.parent);
			gObj.name = "AchievementItem" + i;
			gObj.transform.localScale = pTr.localScale;
			gObj.transform.localPosition = pTr.localPosition;

			items[i] = gObj.GetComponent<AchievementItem>();
		}
	}

	/// <summary>
	/// index is used only when isAuto is true. By default it opens the achievements tab.
	/// </summary>
	public void ShowPanel(bool isAuto = false, int index = 2)
	{
		new EventLogData().SaveEventData(EventLogData.EventType.ShowAchivements, (isAuto ? "1" : "0"));

		if (isAuto)
		{
			TabPressed(index);
		}

		HeaderUIManager.instance.headerCoinIndicator.PausePlay();
		HeaderUIManager.instance.headerStaminaIndicator.PausePlay();
		// Activation comes before StartCoroutine, because Unity cannot start a coroutine on an
		// inactive object.
		ActivePanel();

		StartCoroutine(UpdateData());

		panelAnimator.SetTrigger("Trigger_show_achievements");

		Debug.Log("curtab:" + curtab);
	}

    public void PopupPanel()
    {
        EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.HomeAchievement.ToString());
        // Opens directly on the login tab.
        ShowPanel(true, 0);
    }

	public void HidePanel()
	{
		HeaderUIManager.instance.headerCoinIndicator.ResumePlay();
		HeaderUIManager.instance.headerStaminaIndicator.ResumePlay();
		HeaderUIManager.instance.RefreshAll();
		HeaderConfigScript.Instance.UpdateUI();

        panelAnimator.SetTrigger("Trigger_hide_achievements");
	}

	public void TabPressed(int num)
	{
		// A number outside 0–2 leaves curtab unchanged, but the lines below still unselect every
		// tab and hide every content area.
		switch (num)
		{
		case 0:
			curtab = 0;
			break;
		case 1:
			curtab = 1;
			break;
		case 2:
			curtab = 2;
			break;
		}

		Vector3 selectedSize = new Vector3(1.2f, 1.2f, 1.2f);
		Vector3 unselectedSize = Vector3.one;

		tab1.localScale = (num == 0) ? selectedSize : unselectedSize;
		tab2.localScale = (num == 1) ? selectedSize : unselectedSize;
		tab3.localScale = (num == 2) ? selectedSize : unselectedSize;

		tab1.GetComponent<Image>().sprite = (num == 0) ? selectedTabImg : unselectedTabImg;
		tab2.GetComponent<Image>().sprite = (num == 1) ? selectedTabImg : unselectedTabImg;
		tab3.GetComponent<Image>().sprite = (num == 2) ? selectedTabImg : unselectedTabImg;

		content1.gameObject.SetActive(num == 0);
		content2.gameObject.SetActive(num == 1);
		content3.gameObject.SetActive(num == 2);
	}

	public void RefreshContentText()
	{
		tab1.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab1"];
		tab2.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab2"];
		tab3.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["mission_tab3"];

		// Passing true includes inactive children, so the items on hidden tabs are refreshed as
		// well.
		LoginAchievementItem[] items = content1.GetComponentsInChildren<LoginAchievementItem>(true);
		for (int i = 0; i < items.Length; i++)
		{
				items[i].UpdateUI();
		}

		DailyMissionItem[] items2 = content2.GetComponentsInChildren<DailyMissionItem>(true);
		for (int i = 0; i < items2.Length; i++)
		{
			items2[i].UpdateUI();
		}

		AchievementItem[] items3 = content3.GetComponentsInChildren<AchievementItem>(true);
		for (int i = 0; i < items3.Length; i++)
		{
			items3[i].UpdateUI();
		}
	}
}
