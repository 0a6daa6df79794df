/*
 * Drives one reward box on the tianti panel. init fills the award slots from a TiantiBox, and
 * Refresh picks closed, ready or opened from the saved claim flag and TianTiManager.TianTiWaveCnt.
 * The claim flag lives in PlayerPrefs under a key built from the box version and id, so it
 * survives restarts. While the wave target is unmet, a click only previews the rewards. Otherwise
 * it marks the box claimed, grants the items through Soomla's StoreInventory and runs Shoot, which
 * flies the slots out under a dark overlay and then returns them hidden to the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxController : MonoBehaviour
{
    bool got;
    public TiantiBox m_tiantiBox;
    /// <summary>
    /// Four slots, refilled by InitUI from the children Award1 to Award4. Box items index straight
    /// into this array, so a box should carry at most four items.
    /// </summary>
    TianTiBoxAward[] awards = new TianTiBoxAward[4];
    /// <summary>
    /// Landing spot of the first flying award. Shoot lowers y by 160 after each award, so three
    /// awards land at y -230, -390 and -550.
    /// </summary>
    Vector3 awardPos0 = new Vector3(-50,-230,0);
    /// <summary>
    /// The key changes with the box version and id (0 when no box is set), so each box and each
    /// version keeps its own claim flag.
    /// </summary>
    public string BoxHasGotKey {
        get {
            return Commonfunction.GetPrefKey(Config.Instance.GetTiantiBoxVersion(false) + (m_tiantiBox == null ? 0 : m_tiantiBox.id) + "box_has_got");
        }
    }
    /// <summary>
    /// The getter ignores the cached field and re-reads PlayerPrefs; any stored value above 0
    /// counts as claimed. The setter stores 1 or 0.
    /// </summary>
    public bool Got
    {
        get
        {
            got = false;
            if (PlayerPrefs.GetInt(BoxHasGotKey) > 0)
            {
                got = true;
            }
            return got;
        }
        set
        {
            got = value;
            PlayerPrefs.SetInt(BoxHasGotKey, got ? 1 : 0);
        }
    }
    public void init(TiantiBox box)
    {
        InitUI();
        m_tiantiBox = box;
        transform.FindChild ("WaveText").GetComponent<Text> ().text = TianTiManager.TianTiWaveCnt.ToString () + " / " + m_tiantiBox.wave;
        // Each slot is shown only while SetPrize runs and is hidden again, so rewards stay
        // invisible until Shoot. InitUI must have run first.
        for (int i = 0; i < box.items.Count; i++) {
            awards [i].gameObject.SetActive (true);
            awards [i].SetPrize (box.items [i].type, box.items [i].num);
            awards [i].gameObject.SetActive (false);
        }
        Refresh ();
    }
    /// <summary>
    /// A claim wins over a reached target. For example, wave target 10 with TianTiWaveCnt 12 and no
    /// claim gives status 1, and the same box after claiming gives 2.
    /// </summary>
    public void Refresh()
    {
        if (Got)
        {
            SetStatus(2);
        }
        else if (TianTiManager.TianTiWaveCnt >= m_tiantiBox.wave)
        {
            SetStatus(1);
        }
        else
        {
            SetStatus(0);
        }
    }
    void InitUI()
    {
        awards = new TianTiBoxAward[4];
        awards[0] = transform.FindChild("Award1").GetComponent<TianTiBoxAward>();
        awards[1] = transform.FindChild("Award2").GetComponent<TianTiBoxAward>();
        awards[2] = transform.FindChild("Award3").GetComponent<TianTiBoxAward>();
        awards[3] = transform.FindChild("Award4").GetComponent<TianTiBoxAward>();
    }
    public void SetStatus(int status)  //0.closed, 1.waitOpen, 2.opened
    {
        // Values other than 0, 1 and 2 change nothing. Only status 1 leaves the Animator on,
        // through PlayBoxWaitForOpen. Status 2 also disables the box button.
        switch (status)
        {
            case 0:
                transform.GetComponent<Animator>().enabled = false;
                transform.FindChild("Closed").gameObject.SetActive(true);
                transform.FindChild("Opened").gameObject.SetActive(false);
                break;
            case 1:
                print(m_tiantiBox.id+ " 可拿!!");
                transform.FindChild("Closed").gameObject.SetActive(true);
                transform.FindChild("Opened").gameObject.SetActive(false);
                StartCoroutine(PlayBoxWaitForOpen());
                break;
            case 2:
                transform.GetComponent<Animator>().enabled = false;
                transform.FindChild("Closed").gameObject.SetActive(false);
                transform.FindChild("Opened").gameObject.SetActive(true);
                transform.FindChild("Box/Button").GetComponent<Button>().enabled = false;
                break;
        }
    }

    IEnumerator PlayBoxWaitForOpen()
    {
        transform.GetComponent<Animator>().enabled = true;
        transform.GetComponent<Animator>().SetTrigger("Trigger_Close");
        // The one-frame wait puts Trigger_WaitForOpen on a later frame than Trigger_Close.
        yield return 0;
        transform.GetComponent<Animator>().SetTrigger("Trigger_WaitForOpen");
    }
    public void OnClickOpenBox()
    {
        if (!Got)
        {
            // Before the wave target is met, a click only previews the rewards, pairing each
            // item's sprite with its amount by index, and grants nothing.
            if (TianTiManager.TianTiWaveCnt < m_tiantiBox.wave) {
                List<Sprite> list = new List<Sprite> ();
                List<int> ints = new List<int> ();
                for (int i = 0; i < m_tiantiBox.items.Count; i++) {
                    print ("i:" + i + "   Add===" + m_tiantiBox.items [i].type);
                    list.Add (Commonfunction.GetItemSpriteByItemID (m_tiantiBox.items [i].type));
                    ints.Add (m_tiantiBox.items [i].num);
                }
                MDialog.instance.ShowTiantiBoxRewardDialog (null, list, ints);
                return;
            }
            print("ClickOpenBox!!");
            // The claim is saved before any item is given, so a later click stops at the first
            // check.
            Got = true;
            transform.FindChild("Closed").gameObject.SetActive(false);
            transform.FindChild("Opened").gameObject.SetActive(true);
            for (int i = 0; i < m_tiantiBox.items.Count; i ++ )
            {
                Soomla.Store.StoreInventory.GiveItem(m_tiantiBox.items[i].type, m_tiantiBox.items[i].num);

                if (m_tiantiBox.items[i].type == "currency_coin")
                {
                    HeaderUIManager.instance.RefreshAll();
                }
            }
            StartCoroutine(Shoot());
        }
    }
    IEnumerator Shoot()
    {
        // The RewardBlack overlay covers the panel while the awards fly.
        PanelTianti.instance.transform.FindChild("Panel/RewardBlack").gameObject.SetActive(true);
        for (int i = 0; i < m_tiantiBox.items.Count; i++)
        {
            awards[i].gameObject.SetActive(true);
            var ht = new Hashtable();
            ht.Add("position", awardPos0);
            ht.Add("time", 0.3f);
            ht.Add("easeType", iTween.EaseType.easeOutQuint);
            ht.Add("islocal", true);
            // The award is moved two levels up the hierarchy while flying; the last loop puts it
            // back under this box and hides it.
            awards[i].transform.SetParent(transform.parent.parent);
            awards[i].transform.localScale = Vector3.one*1;
            iTween.MoveTo(awards[i].gameObject, ht);
            awardPos0.y -= 160;
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < m_tiantiBox.items.Count; i++)
        {
            // The first award calls LeaveToCoin and every other award calls LeaveToShop, 0.1 s
            // apart.
            if (i == 0)
            {
                awards[i].LeaveToCoin();
            }
            else
            {
                awards[i].LeaveToShop();
            }
            yield return new WaitForSeconds(0.1f);
        }
        // The box switches to its opened look only after the awards have left.
        SetStatus(2);
        PanelTianti.instance.transform.FindChild("Panel/RewardBlack").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < m_tiantiBox.items.Count; i++)
        {
            awards[i].transform.SetParent(transform);
            awards[i].gameObject.SetActive(false);
        }
    }
}
