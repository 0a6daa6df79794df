/*
 * Fills one discount bundle card from a ShopDiscount: the price label, one numbered child slot per
 * good with its amount, name and image, and a click handler that passes the bundle id to
 * CoinShop.instance.OnShopDiscountPurchase. Slots are named 1, 2, 3 and so on in goods order, so
 * the card needs as many slots as the bundle has goods.
 */
using UnityEngine;
using UnityEngine.UI;


public class DiscountBox : MonoBehaviour
{
    public int id;
    

    public GameObject itemPref;
    /// <summary>
    /// Indexed 0 to 4 for good_revive, good_time_revive, good_stamina, currency_ruby and
    /// currency_coin, in that order.
    /// </summary>
    public Sprite[] ItemSprites;
    public void Init(ShopDiscount shopDiscount)
    {
        id = shopDiscount.id;
        transform.FindChild("Price").GetComponent<Text>().text = "¥ " + shopDiscount.price.ToString();
        
        // Slot counter, starting at 1 to match the child names.
        int iii = 1;
        foreach(GoodsDiscount good in shopDiscount.goods)
        {
            int type = 0;
            int num = 0;
            // type groups the goods: 1 for fragments, where num picks the fragment sprite, and 2
            // to 6 for the other goods. An id not listed keeps type 0, so its slot gets the amount
            // but keeps whatever name and image it had.
            switch (good.type)
            {
                case "rocket_fragment":
                    num = 4;
                    type = 1;
                    break;
                case "fighter_fragment":
                    num = 7;
                    type = 1;
                    break;
                case "snow_fragment":
                    num = 2;
                    type = 1;
                    break;
                case "bomb_fragment":
                    num = 1;
                    type = 1;
                    break;
                case "magnet_fragment":
                    num = 6;
                    type = 1;
                    break;
                case "drill_fragment":
                    num = 3;
                    type =1;
                    break;
                case "fairy_fragment":
                    num = 5;
                    type = 1;
                    break;
                case "ninja_fragment":
                    num = 0;
                    type = 1;
                    break;
                case "good_revive":
                    type = 2;
                    break;
                case "good_time_revive":
                    type = 3;
                    break;
                case "good_stamina":
                    type = 4;
                    break;
                case "currency_ruby":
                    type = 5;
                    break;
                case "currency_coin":
                    type = 6;
                    break;
            }
            transform.FindChild(iii + "/Amount").GetComponent<Text>().text = good.num.ToString();
            if (type == 1)
            {
                // The ball-to-cat replace changes none of the fragment ids listed, so these are
                // looked up as they are.
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = LocalizationManager.dictionary[good.type.Replace("ball", "cat")];
                // For example, if the third good is snow_fragment, child 3 gets the sprite
                // Sprite/Fragments/fragment_2.
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Fragments/fragment_" + num.ToString());
            }
            else if (type == 2)
            {
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = "喵复活";
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = ItemSprites[0];
            }
            else if (type == 3)
            {
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = "喵沙漏";
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = ItemSprites[1];
            }
            else if (type == 4)
            {
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = "喵电池";
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = ItemSprites[2];
            }
            else if (type == 5)
            {
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = "能量块";
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = ItemSprites[3];
            }
            else if (type == 6)
            {
                transform.FindChild(iii + "/Name").GetComponent<Text>().text = "喵币";
                transform.FindChild(iii + "/Image").GetComponent<Image>().sprite = ItemSprites[4];
            }
            iii ++;
            
        }
        // The lambda reads the field id, so the purchase uses the id set at the top of Init.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            CoinShop.instance.OnShopDiscountPurchase(id);
        });
    }
}
