/*
 * Shows a four-tab leaderboard panel, one tab per cat type, filled from a server ranking response.
 * ShowPanel activates the panel, plays the show animation and requests fresh data. When
 * GetRankingData succeeds, it clears showingIndex and redraws the current tab. Tab changes go to
 * UpdateRankingUI(int), which picks that tab's ranks and the player's own rank, and the row
 * coroutine then writes the own-rank block and fills rows one per frame. A version counter lets a
 * newer redraw stop an older row pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelLeaderboard : MonoBehaviour
{
    /// <summary>
    /// This is the Animator on the parent object; showing and hiding go through its triggers.
    /// </summary>
    private Animator panelAnimator;
    
    /// <summary>
    /// These arrays are prepared by GenRanks: entry i is row "Rank(i+1)" of that page's grid.
    /// </summary>
    public Transform[] listRank1;
    public Transform[] listRank2;
    public Transform[] listRank3;
    public Transform[] listRank4;
    
    public TabController tab;
    
    RemoteRequestCubecat.GetRankingResponse getRankingResponse = null;
    
    public int maxRank = 99;
    
    
    /// <summary>
    /// Cat names in tab order. A hidden cat disables the tab at the same index.
    /// </summary>
    readonly string[] TabCat = new string[] {"WhiteCat", "PunkCat", "RobotCat", "DogCat"};

    public int selfRankSize = 40;
    public int selfRankSizeBig = 70;


    static PanelLeaderboard _instance;
    public static PanelLeaderboard instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        panelAnimator = transform.parent.GetComponent<Animator>();

        tab.OnTabChange = OnTabChange;
        
        // This draws the current tab at once; with no response yet, it shows only dashes in the
        // own-rank block.
        StartCoroutine(UpdateRankingUI(tab.CurrentIndex));

        for (int i=0; i < TabCat.Length; i++) {
            if (Game.instance.IsCatHide(TabCat[i])) {
                tab.SetTabInteractable(i, false);
            }
        }
    }

    void Start() {
        // Start runs after Awake, so the panel is drawn once and then stays hidden until
        // ShowPanel.
        DeactivePanel();
    }
    
    public void DeactivePanel() {
        gameObject.SetActive(false);
    }

    public void ActivePanel() {
        gameObject.SetActive(true);
    }

    private bool isRequesting = false;
    private bool toUpdateUI = false;
    void GetRankingData(bool updateUI = true) {
        // A call made while a request is running still records its wish to redraw in toUpdateUI.
        // The running request's callback reads that flag.
        toUpdateUI = updateUI || toUpdateUI;
        
        if (isRequesting) {
            return;
        }
        isRequesting = true;
        string openId = "Default";
        // Without a logged-in user, the request uses the fixed id "Default".
        if (PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo!=null) {
            openId = PeldaraSDKHelper.UserInfo.gameRoleID;
        }
        RemoteRequestCubecat.Instance.GetRanking(openId, (result, response) => {
            if (result == RemoteRequest.ResultCode.Success) {
                getRankingResponse = response;
                
                if (toUpdateUI) {
                    // Resetting this keeps the same-tab check in UpdateRankingUI from skipping a
                    // redraw of the tab already shown.
                    showingIndex = -1;
                    StartCoroutine(UpdateRankingUI(tab.CurrentIndex));
                }
            }
            // Both flags are cleared on failure too. A failed request redraws nothing, and the
            // next call starts a new request.
            toUpdateUI= false;
            isRequesting = false;
        });

    }

    
    void OnTabChange(int index) {
        StartCoroutine(UpdateRankingUI(index));
    }

    int showingIndex = -1;
    uint versionToShow = 0;
    IEnumerator UpdateRankingUI(int index) {

        if (getRankingResponse != null) {
            Debug.Log ("UpdateRankingUI " + showingIndex +" "+index);

            // Switching to the tab already on screen does nothing; showingIndex is only set once
            // data exists, and a new response clears it.
            if (showingIndex == index) yield break;
            // Bumping the version makes any running UpdateRankingText pass stop at its next row.
            versionToShow++;
            showingIndex = index;

            switch (showingIndex) {
                case 0:
                    // Tab 0 falls back to the general ranks and userRank fields when both
                    // normal-mode fields are null.
                    if (getRankingResponse.ranksNormal == null && getRankingResponse.userRankNormal == null) {
                        StartCoroutine (UpdateRankingUI (listRank1, "Page1", getRankingResponse.ranks, getRankingResponse.userRank));
                    } else {
                        StartCoroutine (UpdateRankingUI (listRank1, "Page1", getRankingResponse.ranksNormal, getRankingResponse.userRankNormal));
                    }
                    break;
                case 1:
                    StartCoroutine (UpdateRankingUI (listRank1, "Page1", getRankingResponse.ranksPunk, getRankingResponse.userRankPunk));
                    break;
                case 2:
                    StartCoroutine (UpdateRankingUI (listRank1, "Page1", getRankingResponse.ranksRobot, getRankingResponse.userRankRobot));
                    break;
                case 3:
                    StartCoroutine (UpdateRankingUI (listRank1, "Page1", getRankingResponse.ranksDog, getRankingResponse.userRankDog));
                    break;
                default:
                    break;
            }


        } else {
            // With no data yet, only the own-rank block is drawn, with dashes, and showingIndex
            // stays -1.
            StartCoroutine(UpdateRankingUI(listRank1, "Page1"));
        }
        yield return null;
    }

    IEnumerator UpdateRankingUI(Transform[] listRank, string PageName, RemoteRequestCubecat.UserRank[] ranksData = null, RemoteRequestCubecat.UserRank selfRankData = null) {
        // set selfRank text size
        if (selfRankData != null) {
            // A rank of 99 or better that is not found in the list is treated as unranked by
            // setting it to 100, which also picks the small font. The response object itself is
            // changed, so later redraws also see 100.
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
        if (selfRankData==null || selfRankData.ranking > 99) {
            transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfRank").GetComponent<Text> ().fontSize = selfRankSize;
        } else {
            transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfRank").GetComponent<Text> ().fontSize = selfRankSizeBig;
        }
        
        {
            if (selfRankData == null && ranksData == null) {
                transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfRank").GetComponent<Text>().text = "-";
                transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfScore").GetComponent<Text>().text = "-";
                yield break;
            }

            // Rank and score appear only for a logged-in user with own data; otherwise each shows
            // a dash.
            transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfRank").GetComponent<Text>().text = (PeldaraSDKHelper.hasLogined && selfRankData != null) ? selfRankData.ranking.ToString() : "-";
            transform.Find("ScrollRect/Content/" + PageName + "/SelfObject/SelfScore").GetComponent<Text>().text = (PeldaraSDKHelper.hasLogined && selfRankData != null) ? selfRankData.score.ToString() : "-";
        }
        
        Transform emptyRank = transform.Find("ScrollRect/Content/" + PageName + "/Grid/Rank0");
        // Rank0 is the template row that GenRanks clones, and it stays hidden.
        emptyRank.gameObject.SetActive (false);

        if (ranksData == null)
        {
            yield break;
        }

        // The text pass starts first, and the image pass starts one frame later.
        StartCoroutine(UpdateRankingText(listRank, PageName, ranksData, selfRankData));
        yield return null;

        StartCoroutine(UpdateRankingImage(listRank, PageName, ranksData, selfRankData));

    }


    IEnumerator UpdateRankingText(Transform[] listRank, string PageName, RemoteRequestCubecat.UserRank[] ranksData = null, RemoteRequestCubecat.UserRank selfRankData = null) {
        // Shows at most maxRank rows, limited by both the data and the prepared rows, one row per
        // frame. Rows beyond the new data are hidden, and a later pass stops this one.
        uint versionShowing = versionToShow;
        // For example, with 30 entries and 99 rows, rows 30 to 98 are hidden and rows 0 to 29 fill
        // over 30 frames.
        for (int i = ranksData.Length; i < listRank.Length; ++i) {
            listRank[i].gameObject.SetActive (false);
        }
        for (int i = 0; i < ranksData.Length && i < maxRank; ++i) {


            // The pass stops when rows run out, or when versionToShow has changed since it began,
            // so an older pass stops before writing another row.
            if (listRank.Length <= i || versionShowing != versionToShow) {
                break;
            }
            listRank[i].gameObject.SetActive (true);
            listRank[i].Find ("Rank").GetComponent<Text> ().text = (i + 1).ToString ();
            listRank[i].Find("Name").GetComponent<Text>().text = ranksData[i].name;

            listRank[i].Find("Score").GetComponent<Text>().text = ranksData[i].score.ToString();


            yield return null;
        }

    }

    IEnumerator UpdateRankingImage(Transform[] listRank, string PageName, RemoteRequestCubecat.UserRank[] ranksData = null, RemoteRequestCubecat.UserRank selfRankData = null) {
        uint versionShowing = versionToShow;

        for (int i=0; i<ranksData.Length && i<maxRank; i++) {

        }

        yield return null;
    }


    /// <summary>
    /// Editor helper run from the component's context menu that fills all four row arrays.
    /// </summary>
    [ContextMenu("Gen Ranks")]
    void GenRanks() {
        GenRanks(out listRank1, "Page1");
        GenRanks(out listRank2, "Page2");
        GenRanks(out listRank3, "Page3");
        GenRanks(out listRank4, "Page4");
    }

    /// <summary>
    /// Collects the existing rows Rank1 to RankN, then clones the hidden Rank0 template for each
    /// missing name. Each clone goes under the same grid with the template's scale, position and
    /// rotation. New rows show their rank number, an empty name and a score of 0. With maxRank 99,
    /// the array holds 99 entries.
    /// </summary>
    void GenRanks(out Transform[] listRank, string PageName) {

        Transform emptyRank = transform.Find ("ScrollRect/Content/" + PageName + "/Grid/Rank" + 0);
        emptyRank.gameObject.SetActive (false);

        listRank = new Transform[maxRank];

        for (int i=0; i < maxRank; ++i) {

            Transform rank = transform.Find ("ScrollRect/Content/" + PageName + "/Grid/Rank" + (i + 1));
            if (rank != null) {
                listRank[i] = rank;
            }
        }

        // The rows are looked up again here, so rows found by the first loop are left untouched.
        for (int i=0; i < maxRank; ++i) {

            Transform rank = transform.Find ("ScrollRect/Content/" + PageName + "/Grid/Rank" + (i + 1));
            if (rank == null) {

                GameObject newRank = Instantiate(emptyRank.gameObject) as GameObject;
                newRank.name = "Rank"+(i + 1);
                newRank.transform.SetParent(emptyRank.parent);
                newRank.transform.localScale = emptyRank.transform.localScale;
                newRank.transform.position = emptyRank.transform.position;
                newRank.transform.rotation = emptyRank.transform.rotation;

                listRank [i] = newRank.transform;

                listRank [i].Find ("Rank").GetComponent<Text> ().text = (i + 1).ToString ();
                listRank [i].Find ("Name").GetComponent<Text> ().text = string.Empty;
                listRank [i].Find ("Score").GetComponent<Text> ().text = "0";
            }

        }
    }
    
    void Update()
    {
    }
    void OnEnable()
    {
    }

    public void ShowPanel(string from) 
    {
        // Logs which screen opened the panel. From the result screen, a win is checked before a
        // timeout, and anything else is logged as a death. Any other from value logs nothing.
        if(from=="home")
            EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.HomeRanking.ToString());
        else if(from=="result")
        { 
            if(Game.instance.isWin)
                EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.WinRanking.ToString());
            else if (Game.instance.isTimeout)
                EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.TimeoutRanking.ToString());
            else
                EventLog.Save (EventLog.EventType.ButtonClick, EventLog.ButtonClick.DieRanking.ToString());
        }
        ShowPanel();
    }
    
    public void ShowPanel() 
    {
        new EventLogData().SaveEventData(EventLogData.EventType.ShowLeaderboard, string.Empty);

        ActivePanel();
        panelAnimator.SetTrigger ("Trigger_show_leaderboard");


        // A fresh request each time the panel opens; the tab redraws when its response arrives.
        GetRankingData ();

        // The tab header shows the logged-in role name, or is blank otherwise.
        transform.FindChild ("ScrollRect/Content/Tabs/Name").GetComponent<Text> ().text = (PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo != null) ? PeldaraSDKHelper.UserInfo.gameRoleName : string.Empty;

    }
    
    public void HidePanel()
    {
        // This only sets the hide trigger; it does not call DeactivePanel itself.
        panelAnimator.SetTrigger ("Trigger_hide_leaderboard");
    }


}
