/// <summary>
/// Comic ctrl.
/// </summary>
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows comic pages one at a time. A tap while a page animates brings up the skip button, and a
/// tap once the page allows control fires its MoveNext trigger. ChangePage advances pages until the
/// last one sends the player to the next scene.
/// </summary>
public class ComicCtrl_Lite : MonoBehaviour {

    private Transform tr;

    /// <summary>
    /// One Animator per page, indexed by currentPage; the array's length decides when ChangePage
    /// leaves the comic.
    /// </summary>
    public Animator[] comicAnimators;
    public Transform[] comicVFX;

    /// <summary>
    /// Overwritten by Skip and by ChangePage's last-page branch before any scene change.
    /// </summary>
    public string sceneName="StageSelect";
    private int currentPage;

    /// <summary>
    /// False while a page is animating; SetControllable or SwitchControllable set it, and
    /// ChangePage clears it on each new page.
    /// </summary>
    private bool canControlFlag;
    private Animator skipAnimator;
    /// <summary>
    /// Keeps the skip button's come-out trigger from firing again until ResetSkipTrigger clears it.
    /// </summary>
    private bool skipFlag;

	// Use this for initialization
	void Start () {
        AudioManager.Instance.PreloadBgm("bgm_comic_lite");
        AudioManager.Instance.PlayBgm("bgm_comic_lite", true, -1, 0f, true);

        tr = transform;
        currentPage = 0;
        canControlFlag = false;
        skipAnimator = tr.FindChild("SkipButton").GetComponent<Animator>();
        tr.FindChild("SkipButtonStay/Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["comic_lite_skip"];
		// 첫페이지 로드되울때 saveViewLog 자동으로하도록수정
        SaveViewLog();
	}


    // Update is called once per frame
    void Update() {
            if (Input.GetMouseButtonUp(0))
            {
                if (!canControlFlag)  //애니메이션이 동작중일때만 스킵 
                {
                    if (!skipFlag)
                    {
                        skipAnimator.SetTrigger("Trigger_Skip_ComeOut");
                        skipFlag = true;
                    }
                }
                else
                {
                    MoveNext();
                }
            }
    }

    public void ResetSkipTrigger()
    {
        skipFlag = false;
    }

    public void Skip() {

        PlayerPrefs.SetInt("ComicOnce", 1);

        // Players on their first run or with tutorialDone[0] false go straight to GameScene with a
        // fresh play set up; others return to StageSelectScene. ComicOnce is set either way.
        if (Game.instance.isFirstTime || !Game.instance.playerData.tutorialDone[0]) {
			//	튜토리얼 이벤트 로그 삽입
			//  스킵했을 경우		
			EventLog.Save(EventLog.EventType.ViewStartComic, "99");
			EventLog.Save(EventLog.EventType.ViewStartComic, "100");

            var data = new EventLogData();
            data.SaveEventData(EventLogData.EventType.ViewComic, "0");
            Game.instance.logUploader.TryToUploadEventLog();

            sceneName="GameScene";

            Game.instance.InitOnePlayData();
            Game.instance.UpdatePlayCount();
        }
        else {

			//	스킵이 되면 99를 기재해서 EventLog를 저장
			EventLog.Save(EventLog.EventType.ViewComic, "99");

			var data = new EventLogData();
			data.SaveEventData(EventLogData.EventType.ViewComic, "4");

			sceneName="StageSelectScene";
        }

		SceneManager.Instance.ChangeScene(sceneName);
    }

    public void SetControllable() {
        canControlFlag = true;
    }

    public void MoveNext() {
        comicAnimators[currentPage].SetTrigger("MoveNext");
    }

    public void SwitchControllable() {
        canControlFlag = true;
    }

    void SaveViewLog() 
    {
        if (Game.instance.isFirstTime || !Game.instance.playerData.tutorialDone[0])
        {
            EventLog.Save(EventLog.EventType.ViewStartComic, currentPage.ToString());
        }
        else {
            EventLog.Save(EventLog.EventType.ViewComic, currentPage.ToString());
        }
    }

    public void ChangePage() {

        StopAllVFXs();

        if(currentPage < comicAnimators.Length-1) {

            // Passes the index from before the increment, so the coroutine hides the page being
            // left and shows the next. With three pages, calls on pages 0 and 1 advance, and the
            // call on page 2 ends the comic.
            StartCoroutine(ChangePageCoroutine(currentPage));
            currentPage++;
            canControlFlag = false;


			// 페이지 변경되면 이벤트로그 시작
			SaveViewLog();
        }
        else {
            
            PlayerPrefs.SetInt("ComicOnce", 1);

            if (Game.instance.isFirstTime || !Game.instance.playerData.tutorialDone[0])
            {
				//	튜토리얼 이벤트 로그 삽입
				//	마지막 페이지를 넘기면
                var data = new EventLogData();
                data.SaveEventData(EventLogData.EventType.ViewComic, "1");

                EventLog.Save(EventLog.EventType.ViewStartComic, "100");
                Game.instance.logUploader.TryToUploadEventLog();

                sceneName="GameScene";

                Game.instance.InitOnePlayData();
                Game.instance.UpdatePlayCount();
            }
            else
            {
				//	마지막 페이지를 넘기면
				var data = new EventLogData();
				data.SaveEventData(EventLogData.EventType.ViewComic, "2");

				sceneName = "StageSelectScene";
            }

            SceneManager.Instance.ChangeScene(sceneName);
        }
    }

    /// <summary>
    /// Relies on the first children of this transform being the pages in order, matching
    /// comicAnimators.
    /// </summary>
    IEnumerator ChangePageCoroutine(int pageNum) {
        yield return new WaitForSeconds(0.5f);
        tr.GetChild(pageNum).gameObject.SetActive(false);
        tr.GetChild(pageNum+1).gameObject.SetActive(true);
    }


    public void PlayVFX(int num)
    {
        // Numbers past the end of comicVFX are ignored.
        if(num >= comicVFX.Length) {
            return;
        }
        comicVFX[num].particleSystem.Play(true);

    }

    public void StopVFX(int num)
    {
        if(num >= comicVFX.Length) {
            return;
        }

        if(comicVFX[num].particleSystem.isPlaying) {
            // Turning emission off instead of stopping lets particles already emitted finish their
            // lifetime.
            comicVFX[num].particleSystem.enableEmission = false;
            foreach(ParticleSystem ps in comicVFX[num].GetComponentsInChildren<ParticleSystem>()) {
                ps.enableEmission = false;
            }
        }
    }

    void StopAllVFXs() {
        // Effects that are not playing are skipped; every playing one is stopped.
        foreach(Transform tr in comicVFX) {
            if(!tr.particleSystem.isPlaying) {
                continue;
            }

            foreach(ParticleSystem ps in tr.GetComponentsInChildren<ParticleSystem>()) {
                ps.enableEmission = false;
            }
            tr.particleSystem.enableEmission = false;

        }

    }
}
