using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// Ball panel on the same object as the ball shop. Each ball has a child "Balls/Ball&lt;id&gt;" with
/// "Lock" and "Equipped" objects and "Level" and "Fragment" Texts; "Processing" covers the panel
/// while a purchase runs. Pressing a ball draws its stats on the Penta below the panel and opens
/// PanelUpgradeConfirm for its unlock or next upgrade; OK buys it through the shop. Owned balls
/// can be equipped in slot 0 (first) or 1 (second).
/// </summary>
public class BallSelectorPanelCtrl : MonoBehaviour
{
    private static BallSelectorPanelCtrl _instance;
    public static BallSelectorPanelCtrl instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Slot OnEquipPressed fills: 0 first ball, 1 second ball.
    /// </summary>
    public int equipSlot;
    protected GameObject processing;

    protected virtual void Awake()
    {
        _instance = this;
        processing = transform.FindChild("Processing").gameObject;
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    public void ShowProcessing()
    {
        processing.SetActive(true);
    }

    public void HideProcessing()
    {
        processing.SetActive(false);
    }

    public void InitBallPanels()
    {
        PlayerData data = Game.instance.playerData;
        for (int id = 0; id < ShopScript.ballItemIds.Length; id++)
        {
            Transform item = transform.FindChild("Balls/Ball" + id);
            bool owned = data.ball.ContainsKey(id);
            int level = owned ? data.ball[id].exp + 1 : 0;
            Config.CatballCosts costs = Config.Instance._catballCosts[Game.instance.masterBallData[id, (int)CATBALL_DATA.CATKIND_ID]][Mathf.Clamp(level, 0, 5)];
            item.FindChild("Lock").gameObject.SetActive(!owned);
            item.FindChild("Equipped").gameObject.SetActive(id == data.firstBallId || id == data.secondBallId);
            item.FindChild("Level").GetComponent<Text>().text = owned ? "Lv." + level : string.Empty;
            item.FindChild("Fragment").GetComponent<Text>().text = level >= 6 ? "MAX" : StoreInventory.GetItemBalance(ShopScript.ballFragmentIds[id]) + "/" + costs.fragment;
        }
    }

    /// <summary>
    /// Button of a ball: confirm its unlock, or its next upgrade when owned.
    /// </summary>
    public void OnBallPressed(int id)
    {
        ShopScript shop = GetComponent<ShopScript>();
        PlayerData data = Game.instance.playerData;
        bool isUnlock = !data.ball.ContainsKey(id);
        int level = isUnlock ? 0 : data.ball[id].exp + 1;
        bool hasCoin = isUnlock ? shop.canAffordBall(id) : shop.canAffordBallUpgrade(id);
        Penta penta = GetComponentInChildren<Penta>();
        if (penta != null)
        {
            penta.UpdateUI(id, level);
        }
        // A maxed ball is refused by the shop with its own dialog.
        PanelUpgradeConfirm.VoidDelegate onOK = delegate
        {
            ShowProcessing();
            Purchase(id, isUnlock);
        };
        if (PanelUpgradeConfirm.Instance != null)
        {
            PanelUpgradeConfirm.Instance.Show(isUnlock, id, level, hasCoin, shop.hasEnoughFragments(id, isUnlock), onOK);
        }
        else
        {
            onOK();
        }
    }

    public void OnSlotPressed(int slot)
    {
        equipSlot = slot;
    }

    /// <summary>
    /// Equips an owned ball in equipSlot; a ball already in the other slot swaps places.
    /// </summary>
    public void OnEquipPressed(int id)
    {
        PlayerData data = Game.instance.playerData;
        if (!data.ball.ContainsKey(id))
        {
            return;
        }
        if (equipSlot == 0)
        {
            if (data.secondBallId == id)
            {
                data.secondBallId = data.firstBallId;
            }
            data.firstBallId = id;
        }
        else
        {
            if (data.firstBallId == id)
            {
                if (data.secondBallId < 0)
                {
                    return;
                }
                data.firstBallId = data.secondBallId;
            }
            data.secondBallId = id;
        }
        Game.instance.saveLocalUserData();
        InitBallPanels();
        if (PowerupUIManager.instance != null)
        {
            PowerupUIManager.instance.ResetPowerupUI();
        }
    }

    protected virtual void Purchase(int id, bool isUnlock)
    {
        BallSelectShop shop = GetComponent<BallSelectShop>();
        shop.RegistShop();
        shop.currentBallId = id;
        if (isUnlock)
        {
            shop.PurchaseBall(id);
        }
        else
        {
            shop.PurchaseBallLevelup(id);
        }
    }
}
