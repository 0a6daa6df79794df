using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One prize of a ladder box: the item's icon (the Image on this object) and "x n" in the Text
/// below it. It flies to the coin number or the shop button and shrinks away.
/// </summary>
public class TianTiBoxAward : MonoBehaviour
{
    public Vector3 coinTarget = new Vector3(-141, 558, 0);
    public Vector3 shopTarget = new Vector3(141, 558, 0);

    public void SetPrize(string itemType, int num)
    {
        GetComponent<Image>().sprite = Commonfunction.GetItemSpriteByItemID(itemType);
        GetComponentInChildren<Text>().text = "x " + num;
        transform.localScale = Vector3.one;
    }

    public void LeaveToCoin()
    {
        Leave(coinTarget);
    }

    public void LeaveToShop()
    {
        Leave(shopTarget);
    }

    private void Leave(Vector3 target)
    {
        Hashtable move = new Hashtable();
        move.Add("position", target);
        move.Add("time", 1f);
        move.Add("easeType", iTween.EaseType.easeOutExpo);
        move.Add("isLocal", true);
        move.Add("oncomplete", "LeaveTweenComplete");
        iTween.MoveTo(gameObject, move);

        Hashtable scale = new Hashtable();
        scale.Add("scale", Vector3.zero);
        scale.Add("time", 1f);
        scale.Add("easeType", iTween.EaseType.easeOutExpo);
        iTween.ScaleTo(gameObject, scale);
    }

    private void LeaveTweenComplete()
    {
        gameObject.SetActive(false);
    }
}
