/*
 * Loading screen that loads the scene named in sceneToLoad without activating it, sometimes
 * running a dynamic config update alongside. A slider fills from both progresses. The scene
 * activates only once the config update is done, the slider has filled and at least minTime
 * seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelLoading : MonoBehaviour 
{
    /// <summary>
    /// This is read in Start, so it must be set before this object starts.
    /// </summary>
    public static string sceneToLoad = "TitleScene";
    //sceneToLoad could be { "StageSelectScene", "GameScene", "EndlessModeScene" }

    public Slider slider; // value [0, 1]

    AsyncOperation loadOperation;
    
    
    public float minTime = 2;

    void Start() 
    {
        slider.value = 0;

        if (sceneToLoad == "StageSelectScene" && Config.Instance.canUpdateDynamicConfig) {
            StartCoroutine(Config.Instance.UpdateDynamicConfigs(this));
        }

        Load();
        
        string lang = LocalizationManager.GetCurrentLanguage ();

        transform.Find ("Image").gameObject.SetActive(lang == "ZH" ? true : false);
    }

    void Update()
    {

        minTime -= Time.deltaTime;

        if (loadOperation != null) {

            bool isUpdateDone = Config.Instance.IsUpdateDynamicConfigDone();

            if(isUpdateDone) {
                // While activation is held, load progress stops at 0.9, so 0.9*0.5 + 1*0.5 = 0.95
                // clears the 0.94 threshold. From there the slider fills at one unit per second.
                if(slider.value >= 0.94f || loadOperation.isDone) {
                    slider.value += 1f * Time.deltaTime;
                    
                    if(slider.value >= 1f && minTime <= 0f) {
                        loadOperation.allowSceneActivation = true;
                    }
                    return;
                }
            }

            float updateProgress = Config.Instance.GetUpdateDynamicConfigProgress();
            // Each half of the bar reflects one of the two progresses.
            slider.value = loadOperation.progress * 0.5f + updateProgress * 0.5f;
        }

    }

    void Load()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        loadOperation = Application.LoadLevelAsync(sceneToLoad);
        // Activation is held back so the new scene isn't shown until Update allows it.
        loadOperation.allowSceneActivation = false;
    }

}
