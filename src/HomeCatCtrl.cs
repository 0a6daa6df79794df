using UnityEngine;

/// <summary>
/// The cat on the home screen: of the children named after Game.masterCat, only the current cat's
/// model is shown.
/// </summary>
public class HomeCatCtrl : MonoBehaviour
{
    private static HomeCatCtrl _instance;
    public static HomeCatCtrl Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void Refresh()
    {
        string catName = Game.instance.masterCat[Game.instance.playerData.catId];
        foreach (Transform model in transform)
        {
            model.gameObject.SetActive(model.name == catName);
        }
    }
}
