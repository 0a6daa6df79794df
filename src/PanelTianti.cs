/*
 * Ladder-mode home panel with a single ranking list, a row of reward boxes, and an OK button that
 * spends stamina and starts the ladder scene. The panel hides by moving far off screen and
 * deactivating its child "Panel", and shows by doing the reverse. Showing it refreshes the boxes,
 * requests ranking data and sets the tip and name text. A successful request redraws the list,
 * filling rows one per frame and then resizing the scroll content. GenRanks is an editor
 * context-menu step that builds the row array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class PanelTianti : MonoBehaviour
{

	public Transform[] listRank;

	RemoteRequestCubecat.GetRankingResponse getRankingResponse = null;

	static PanelTianti _instance;
	public static PanelTianti instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// This is looked up again when null, so ShowPanel and HidePanel still work if called before
	/// Start.
	/// </summary>
	GameObject panel;
    public GameObject boxPref;
    public Text selfScoreText;
    public Text selfRankText;
	public int maxRank = 99;
    public int selfRankSize = 40;
    public int selfRankSizeBig = 70;

    /// <summary>
    /// Filled once by InitBoxes; later calls only refresh these boxes.
    /// </summary>
    public List<BoxController> boxList = new List<BoxController>();

	void Awake()
	{
		_instance = this;
	}

    void Start()
    {
        panel = transform.FindChild("Panel").gameObject;
        // These lookups replace any values assigned in the inspector.
        selfScoreText = transform.Find("Panel/Base/SelfObject/SelfScore").GetComponent<Text>();
        selfRankText = transform.Find("Panel/Base/SelfObject/SelfRank").GetComponent<Text>();
        HidePanel();
        // Back from a ladder result, the home opens on this panel.
        if (SceneManager.Instance.TiantibackToHomeScene) {
            SceneManager.Instance.TiantibackToHomeScene = false;
            ShowPanel();
        }
    }

	public void ShowPanel() 
	{
        // Moves the panel back to the origin; HidePanel parks it at x 4000.
        transform.localPosition = Vector3.zero;
        
        if (panel == null) {
            panel = transform.FindChild("Panel").gameObject;
        }
        panel.SetActive(true);

        InitBoxes();
		GetRankingData (true);

        // This is the stage count cleared with the current cat. At 10 or fewer, the tip shows that
        // count; above 10, the tip is blank.
        int cleared = Game.instance.playerData.stageCleared[Game.instance.playerData.catId];
        if (cleared <= 10) {
            transform.FindChild("Panel/Base/Tips").GetComponent<Text>().text = 
                string.Format("目前可挑战至第{0}关\n(普通模式通关11关后解锁天梯模式全部关卡)", cleared);
        } else {
            transform.FindChild("Panel/Base/Tips").GetComponent<Text>().text = string.Empty;
        }

        if (PeldaraSDKHelper.hasLogined)
        {
            transform.FindChild("Panel/Base/Name").GetComponent<Text>().text = string.Format("我的名字:\n{0}", PeldaraSDKHelper.UserInfo.gameRoleName);
        }
        else
        {
            transform.FindChild("Panel/Base/Name").GetComponent<Text>().text = string.Empty;
        }

        // The tutorial starts only while tutorial 25 is not marked done. It waits 1 s and then
        // points at the OK button.
        if( !Game.instance.playerData.tutorialDone[25] ) {
            StartCoroutine(ShowTutorial25());
        }

    }

    IEnumerator ShowTutorial25() {

        yield return new WaitForSeconds(1f);
        Transform target = transform.FindChild("Panel/Base/OK");
        // The OK button's screen position is passed to the tutorial as its target.
        Vector2 pos2d = Camera.main.WorldToScreenPoint(target.position); 

        TutorialManager.Instance.AdjustCanvasInHomeUI();

        TutorialManager.Instance.ShowTutorial(pos2d, 25);
        Game.instance.saveLocalUserData();
    }

    public void HidePanel() 
	{
        transform.localPosition = new Vector3(4000, 0, 0);
        
        if (panel == null) {
            panel = transform.FindChild("Panel").gameObject;
        }
        panel.SetActive(false);
	}


    private bool isRequesting = false;
    private bool toUpdateUI = false;
	void GetRankingData(bool updateUI = true) {
        // A call made while a request is running still records its wish to redraw in toUpdateUI,
        // which the running request's callback reads.
        toUpdateUI = updateUI || toUpdateUI;

        if (isRequesting) {
            return;
        }
        isRequesting = true;
		string openId = "Default";
        if (PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo!=null) {
            openId = PeldaraSDKHelper.UserInfo.gameRoleID;
        }

        RemoteRequestCubecat.Instance.GetTiantiRanking(openId, (result, response) => {
            if (result == RemoteRequest.ResultCode.Success) {
                getRankingResponse = response;
                if (toUpdateUI) {
                    // There is no tab or index check here, so every successful response with a
                    // pending redraw is drawn.
                    StartCoroutine(UpdateRankingUI());
                }
            }
            // Both flags are cleared on failure too, so the next call starts a new request.
            toUpdateUI= false;
            isRequesting = false;
        });

    }

    IEnumerator UpdateRankingUI() {
        if (getRankingResponse != null) {
            StartCoroutine(UpdateRankingUI(listRank, "Page1", getRankingResponse.ranksTianTi, getRankingResponse.userRankTianTi));
        }
        yield return null;
    }

    IEnumerator UpdateRankingUI(Transform[] listRank, string PageName, RemoteRequestCubecat.UserRank[] ranksData = null, RemoteRequestCubecat.UserRank selfRankData = null) {
        // set selfRank text size
        if (selfRankData != null) {
            // A rank of 99 or better that is missing from the list becomes 100. The change is made
            // on the response object itself.
            if(selfRankData.ranking <= 99) {
                bool notFound = true;
                foreach (RemoteRequestCubecat.UserRank userRank in ranksData) {
                    if (userRank.openId == selfRankData.openId) {
                        notFound = false;
                        break;
                    }
                }
                
                if (notFound) {
                    selfRankData.ranking = 100;
                }
            }
        }

        // Ranks 1 to 99 use the big font. Higher ranks, or no own data, use the small font.
        if (selfRankData == null || selfRankData.ranking > 99) {
            selfRankText.fontSize = selfRankSize;
        } else {
            selfRankText.fontSize = selfRankSizeBig;
        }

        // Only when both are null does it show dashes and stop. The lines below look up the same
        // two Text objects again by path.
        if (selfRankData == null && ranksData == null) {
            selfRankText.text = "-";
            selfScoreText.text = "-";
            yield break;
        }

        // Rank and score appear only for a logged-in user with own data; otherwise each shows a
        // dash.
        transform.Find("Panel/Base/SelfObject/SelfRank").GetComponent<Text>().text = (PeldaraSDKHelper.hasLogined && selfRankData != null) ? selfRankData.ranking.ToString() : "-";
        transform.Find("Panel/Base/SelfObject/SelfScore").GetComponent<Text>().text = (PeldaraSDKHelper.hasLogined && selfRankData != null) ? selfRankData.score.ToString() : "-";

        Transform emptyRank = transform.Find("Panel/ScrollRect/Content/" + PageName + "/Grid/Rank0");
        // Rank0 is the template row that GenRanks clones, and it stays hidden.
        emptyRank.gameObject.SetActive (false);

        if (ranksData == null)
        {
            yield break;
        }

        StartCoroutine(UpdateRankingText(listRank, PageName, ranksData, selfRankData));
        yield return null;

    }


    IEnumerator UpdateRankingText(Transform[] listRank, string PageName, RemoteRequestCubecat.UserRank[] ranksData = null, RemoteRequestCubecat.UserRank selfRankData = null) {
        int i = 0;
        // Hides the rows beyond the data, fills one row per frame, then resizes the grid and gives the
        // scroll content the grid height plus 100 so the last row can scroll into view.
        for (int j = ranksData.Length; j < listRank.Length; ++j) {
            listRank[j].gameObject.SetActive (false);
        }
        // For example, with 40 entries and 99 rows, rows 40 to 98 are hidden and 40 rows fill over
        // 40 frames before the grid is resized.
        while (i < ranksData.Length && i < maxRank) {

            if (listRank.Length <= i) {
                break;
            }
            listRank[i].gameObject.SetActive (true);
            listRank[i].Find ("Rank").GetComponent<Text> ().text = (i + 1).ToString ();
            listRank[i].Find("Name").GetComponent<Text>().text = ranksData[i].name;
            listRank[i].Find("Score").GetComponent<Text>().text = ranksData[i].score.ToString();

            yield return null;
            ++i;
        }

        Transform grid = transform.Find("Panel/ScrollRect/Content/" + PageName + "/Grid");
        Commonfunction.UpdateGridLayoutSize(grid,false);
        RectTransform contRect = transform.Find("Panel/ScrollRect/Content").GetComponent<RectTransform>();
        contRect.sizeDelta = new Vector2(contRect.sizeDelta.x, grid.GetComponent<RectTransform>().sizeDelta.y + 100f);

	}






    /// <summary>
    /// The first call builds one box per entry of the config's ladder box table under the scroll
    /// content. Later calls refresh the existing boxes instead of building new ones.
    /// </summary>
    public void InitBoxes() {

        Transform boxArea = transform.FindChild("Panel/BoxList/ScrollRect/Content/");

        if (boxList != null && boxList.Count > 0) {
            foreach (BoxController box in boxList){
                box.Refresh();
            }
            return;
        }

        Dictionary<int, TiantiBox> boxesJson = Config.Instance.GetTiantiBoxesJson();


        foreach (TiantiBox tiantiBox in boxesJson.Values) {
                
            GameObject go = Instantiate(boxPref) as GameObject;
            go.transform.SetParent(boxArea);
            // SetParent keeps world scale by default, so the local scale is reset to one after
            // reparenting.
            go.transform.localScale = Vector3.one;

            //Set Z to zero
            Vector3 tempPos = go.transform.GetComponent<RectTransform>().anchoredPosition3D;
            go.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x, tempPos.y, 0);
            BoxController bc = go.GetComponent<BoxController>();
            bc.init(tiantiBox);

            boxList.Add(bc);
            
        }



        // The grid is resized once after all boxes exist, and then the content is placed at x 300.
        Commonfunction.UpdateGridLayoutSize(boxArea,true);

        boxArea.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, boxArea.GetComponent<RectTransform>().anchoredPosition.y);

    }



    private bool isLoadingScene = false;
    public void OnClickOK() {

        // isLoadingScene blocks repeat taps once a load has begun.
        if (!isLoadingScene) {
            StartCoroutine(DelayLoadTiantiScene());
        }
    }

    IEnumerator DelayLoadTiantiScene() {

        

        // A run costs 2 stamina. With less, a stamina dialog opens: one choice opens the shop, and
        // the other two do nothing.
        if(Game.instance.getRealStamina() < 2) {
            DialogIndicator.instance.ShowNoEnoughStaminaDialog(delegate
            {
                //NothingToDo
            },
            delegate {
                CoinShop.instance.ShowShopMenu(1);
            },
            delegate
            {
                //NothingToDo
            });
            yield break;
        }


        // Stamina is spent before the 0.8 s delay, so leaving during the delay still costs it; a
        // second tap meanwhile starts nothing.
        isLoadingScene = true;
        Game.instance.spendRealStamina(2);
        yield return new WaitForSeconds (0.8f);

        // After the delay, the click is logged, a sound plays, per-run data is reset and the
        // ladder scene loads.
        EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.TianTiChallenge.ToString());

        AudioManager.Instance.PlaySfx("se_buttonPressed");

        Game.instance.InitOnePlayData();
        
        Game.instance.ActiveStageId = 0xFFFD;  // tianti = 0xFFFD
        SceneManager.Instance.ChangeScene("TianTiChallenge");
    }


    /// <summary>
    /// Editor helper run from the context menu that builds listRank for the single page.
    /// </summary>
    [ContextMenu("Gen Ranks")]
    void GenRanks() {
        GenRanks(out listRank, "Page1");
    }

    /// <summary>
    /// Collects the existing rows Rank1 to RankN, then clones the hidden Rank0 template for each
    /// missing name under the same grid. Each clone gets its rank number, an empty name and a score
    /// of 0. With maxRank 99, the array holds 99 entries.
    /// </summary>
    void GenRanks(out Transform[] listRank, string PageName) {

        Transform emptyRank = transform.Find ("Panel/ScrollRect/Content/" + PageName + "/Grid/Rank" + 0);
        emptyRank.gameObject.SetActive (false);

        listRank = new Transform[maxRank];

        for (int i=0; i < maxRank; ++i) {

            Transform rank = transform.Find ("Panel/ScrollRect/Content/" + PageName + "/Grid/Rank" + (i + 1));
            if (rank != null) {

                listRank[i] = rank;
            }
        }



        // The rows are looked up again here, so rows found by the first loop are left untouched.
        for (int i=0; i < maxRank; ++i) {

            Transform rank = transform.Find ("Panel/ScrollRect/Content/" + PageName + "/Grid/Rank" + (i + 1));
            if (rank == null) {

                GameObject newRank = Instantiate(emptyRank.gameObject) as GameObject;
                newRank.name = "Rank"+(i + 1);
                newRank.transform.SetParent(emptyRank.parent);
                newRank.transform.localScale = emptyRank.transform.localScale;
                newRank.transform.position = emptyRank.transform.position;
                newRank.transform.rotation = emptyRank.transform.rotation;

                listRank [i] = newRank.transform;

                listRank[i].Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                listRank[i].Find("Name").GetComponent<Text>().text = string.Empty;
                listRank[i].Find("Score").GetComponent<Text>().text = "0";
            }

        }
    }
}
