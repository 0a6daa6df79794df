using UnityEngine;

/// <summary>
/// Cat choice panel: one child "Cats/Cat&lt;id&gt;" per Game.masterCat entry, with "Lock" and
/// "Selected" objects. Hidden cats are not offered; an unlocked cat can be chosen.
/// </summary>
public class CatShopScript : MonoBehaviour
{
    private static CatShopScript _instance;
    public static CatShopScript instance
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

    /// <summary>
    /// Runs after Awake has set the instance: the panel stays hidden until it is opened.
    /// </summary>
    void Start()
    {
        DeactivePanel();
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
        RefreshCatShopUI();
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    public void RefreshCatShopUI()
    {
        PlayerData data = Game.instance.playerData;
        for (int id = 0; id < Game.instance.masterCat.Length; id++)
        {
            Transform cat = transform.FindChild("Cats/Cat" + id);
            cat.gameObject.SetActive(!Game.instance.IsCatHide(Game.instance.masterCat[id]));
            cat.FindChild("Lock").gameObject.SetActive(!data.avatarUnlocked[id]);
            cat.FindChild("Selected").gameObject.SetActive(id == data.catId);
        }
    }

    /// <summary>
    /// Button of a cat.
    /// </summary>
    public void OnCatPressed(int id)
    {
        PlayerData data = Game.instance.playerData;
        if (!data.avatarUnlocked[id] || Game.instance.IsCatHide(Game.instance.masterCat[id]))
        {
            return;
        }
        data.catId = id;
        Game.instance.saveLocalUserData();
        RefreshCatShopUI();
        if (HomeCatCtrl.Instance != null)
        {
            HomeCatCtrl.Instance.Refresh();
        }
        if (HomeManager.Instance != null)
        {
            HomeManager.Instance.RefreshText();
        }
    }
}
