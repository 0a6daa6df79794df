using UnityEngine;

/// <summary>
/// Power-up screen: root3d holds the 3D ball models, named as Game.masterBallData column 0; the
/// equipped balls are shown there, and the ball panels are rebuilt.
/// </summary>
public class PowerupUIManager : MonoBehaviour
{
    private static PowerupUIManager _instance;
    public static PowerupUIManager instance
    {
        get
        {
            return _instance;
        }
    }

    public Transform root3d;

    void Awake()
    {
        _instance = this;
    }

    public void ResetPowerupUI()
    {
        PlayerData data = Game.instance.playerData;
        string first = Game.instance.masterBallData[data.firstBallId, 0];
        string second = data.secondBallId >= 0 ? Game.instance.masterBallData[data.secondBallId, 0] : null;
        foreach (Transform model in root3d)
        {
            model.gameObject.SetActive(model.name == first || model.name == second);
        }
        if (BallSelectorPanelCtrl.instance != null)
        {
            BallSelectorPanelCtrl.instance.InitBallPanels();
        }
    }
}
