using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wave number ("Wave") and enemies left of the wave ("Enemy", as left/total) in the stage HUD.
/// </summary>
public class EndlessWaveIndicator : MonoBehaviour
{
    private static EndlessWaveIndicator _instance;
    public static EndlessWaveIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    private Text waveText;
    private Text enemyText;

    void Awake()
    {
        _instance = this;
        waveText = transform.FindChild("Wave").GetComponent<Text>();
        enemyText = transform.FindChild("Enemy").GetComponent<Text>();
    }

    public void UpdateUI()
    {
        StageManager stage = StageManager.Instance;
        waveText.text = stage.waveCnt.ToString();
        enemyText.text = Mathf.Max(0, stage.waveEnemyLeft) + "/" + stage.waveTotalEnemyCount;
    }
}
