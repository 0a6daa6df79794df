/*
 * Runs scene transitions as a singleton. It fixes the frame rate at 60, records each frame's delta
 * for FrameDelayRate and creates one Persistence object if none exists. It changes scenes by
 * fading, waiting briefly, then loading LoadingScene with the target name or activating a matching
 * preloaded load. isChangingScene blocks overlapping changes.
 */
using UnityEngine;
using System.Collections;
using System;

public class SceneManager : MonoBehaviour
{
    // SceneMananger負責管理場景，基本上包括轉場效果、Pre-Loading。

    private const float BASE_FRAME_RATE = 60;  //基本幀率
    /// <summary>
    /// About 16.67 ms per frame at 60 fps.
    /// </summary>
    private const float BASE_FRAME_MILLIS = 1000 / BASE_FRAME_RATE;  //基本幀率

    public GameObject PERSISTENCE_PREFAB;
	//全局物件預設

    //1.0/UnityEngine.Time.deltaTime => FPS
    public static float Dt = 0;
    public static float DtMs = 0;

    //延遲幀率
    public static float FrameDelayRate
    {
        //因各種原因，導致遊戲速度受到影響，即“幀延遲”
        //此時1.0/UnityEngine.Time.deltaTime會發現FPS下降了
        //用此比例來讓遊戲速度自動校正到正常遊戲速度
        get
        {
            // This frame's time over the base frame: a 33.3 ms frame gives 2, so scaling per-frame
            // movement by it keeps game speed steady.
            return DtMs / BASE_FRAME_MILLIS;
        }
    }
	private static SceneManager instance;
	public static SceneManager Instance
	{
		get
		{
			return instance;
		}
	}

    public bool isChangingScene = false;
    public bool backToHomeScene = false;
    public bool TiantibackToHomeScene = false;
	private string preLoadingSceneName = "";
	private AsyncOperation loadLevelOperation;


    public void Awake()
    {
        Application.targetFrameRate = (int)BASE_FRAME_RATE;    //先設定了幀率，自動計算deltaTime

        // The first instance becomes Instance, and later ones do not replace it.
        if (!SceneManager.instance)
        {
            instance = this;
        }
        //所有全局變數設定為Persistence的子物件。
        if (GameObject.Find("Persistence") == null)
        {
            GameObject persistanceObject = (GameObject)GameObject.Instantiate(PERSISTENCE_PREFAB);
            persistanceObject.name = "Persistence";
        }

    }


    public void ChangeScene(string sceneName)
    {
        // Calls during a transition are ignored until LoadScene clears the flag.
        if(!isChangingScene)
        {
            //clear reference which disobey "single responsibility"
            Resources.UnloadUnusedAssets();

            float timeFade = GetComponent<PanelFading>().BeginFade(1);
            StartCoroutine(LoadScene(timeFade, sceneName));

            isChangingScene = true;

            if(sceneName=="GameScene")
            {
                PeldaraSDKHelper.GetIAPInfo();
                PeldaraSDKHelper.CloseRecommendAd();
            }

            AudioManager.Instance.StopSfx();
        }
        
    }
    
	public void ChangeScene(string sceneName, float waitTime)
	{
		if(!isChangingScene)
        {
            // The flag blocks other changes during the wait, and WaitToChange clears it just
            // before calling ChangeScene so that call passes the guard.
            isChangingScene = true;
			StartCoroutine(WaitToChange(sceneName, waitTime));
		}
	}
	
	IEnumerator WaitToChange(string sceneName, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		isChangingScene = false;
		ChangeScene(sceneName);
	}

	public void PreloadScene(string sceneName)
	{
	}

    private IEnumerator LoadScene(float fadeOutTime, string sceneName)
    {
        // WaitForSeconds runs on scaled time, so timeScale must be 1 or a paused game would never
        // finish the wait.
        Time.timeScale = 1;

        // The fade time from PanelFading is replaced by a fixed 0.1 s.
        fadeOutTime = 0.1f;

        yield return new WaitForSeconds(fadeOutTime); 			//先幹活，換場景要重新算 Time.delta ＝ 0

        Time.timeScale = 1;
        isChangingScene = false;
		
		if(preLoadingSceneName.CompareTo(sceneName) == 0)
		{
			preLoadingSceneName = "";
			loadLevelOperation.allowSceneActivation = true;
        }
        else
        {
            #region 全域場景切換時間的player創建修改
            // LoadingScene reads its target from PanelLoading.sceneToLoad.
            PanelLoading.sceneToLoad = sceneName;
            Application.LoadLevel("LoadingScene");
            #endregion
        }
    }


    public void Update()
    {
        Dt = Time.deltaTime;
        DtMs = Dt * 1000.0f;
    }




}
