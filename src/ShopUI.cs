/*
 * Two-tab shop screen whose tab indices follow GoodType. Ruby and special map to tab and page 0,
 * and the other types map to tab and page 1. Selecting a tab enlarges and frames its header, shows
 * its page, and positions Page2's content at the section for that type, or sets Page1's offset.
 * OnScrollValueChanged compares Page2's scroll position with the same jumpPosY boundaries.
 */
using UnityEngine;

public class ShopUI : MonoBehaviour
{
	public enum GoodType
	{
		fragment,
		item,
		ruby,
		coin,
		special
	}

	private ShopUI _instance;
	private Transform tr;
	private RectTransform contentRectTr;
	private int currentTab;
	private Transform[] tabs = new Transform[2];
	private Transform[] pages = new Transform[2];
	/// <summary>
	/// These are y-offsets for Page2's content, in ascending order: two fragment offsets chosen by
	/// ball, then items, then coins. They also serve as the scroll bands in OnScrollValueChanged.
	/// </summary>
	private float[]	jumpPosY = new float[]{-1200, -640, 0, 420};
	private float targetY = -1f;
	public ShopUI Instance
	{
		get{return _instance;}
	}

	// Use this for initialization
	void Start ()
	{
		if (_instance == null) {
			_instance = this;
		}
		tr = transform;
		tabs[0] = tr.FindChild("Base/Header/Content/Ruby");
		tabs[1] = tr.FindChild("Base/Header/Content/Item");
		pages[0] = tr.FindChild("Goods/Page1");
		pages[1] = tr.FindChild("Goods/Page2");
		contentRectTr = (RectTransform)pages[1].FindChild("Content");
		// The shop opens on the ruby tab, since GoodType.ruby is 2.
		OnTabSelected(2);
		currentTab = 2;
	}

	public void OnTabSelected(int index)
	{	
		ChangeTabScale(index);
		ShowPage(index);
		currentTab = index;
	}
	public void OnTabSelected(int index, int ballID)
	{	
		ChangeTabScale(index);
		ShowPage(index,ballID);
		currentTab = index;
	}
	void ChangeTabScale(int index)
	{
		// The five good types collapse onto two tabs. For example, coin (3) becomes tab 1 and
		// special (4) becomes tab 0.
		index = (index == (int)GoodType.ruby || index == (int)GoodType.special) ? 0 : 1;
		for (int i = 0; i < tabs.Length; i++)
		{
			if (i == index) {
				tabs[i].localScale = Vector3.one * 1.2f;
                tabs[i].FindChild("Frame").gameObject.SetActive(true);
			}
			else {
				tabs[i].localScale = Vector3.one;
                tabs[i].FindChild("Frame").gameObject.SetActive(false);
			}
		}
	}

	void ShowPage(int index, int ballId = -1)
	{
        Vector2 jumpPos = new Vector2(245f, 0);
		if (index == (int)GoodType.fragment) {
            // Balls 0, 3, 5 and 6 jump to the second offset, -640, and all other balls to -1200.
            if (ballId == 6 || ballId == 3 || ballId == 5 || ballId == 0) {
                jumpPos = new Vector2(245, jumpPosY[1]);
            } else {
			    jumpPos = new Vector2(245, jumpPosY[0]);
            }
		} else if (index == (int)GoodType.item) {
			jumpPos = new Vector2(245, jumpPosY[2]);
		} else if (index == (int)GoodType.coin) {
            jumpPos = new Vector2(245, jumpPosY[3]);
        }
		// Page2's content is always repositioned, and the ruby and special types leave it at y 0.
		tr.FindChild ("Goods/Page2/Content").GetComponent<RectTransform> ().anchoredPosition = jumpPos;
        if (index == (int)GoodType.special)
        {
            tr.FindChild("Goods/Page1/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
        }
        else if(index == (int)GoodType.ruby)
        {
            // While any shop has a discount, Page1's content is shifted to y -200 instead of 0.
            if (ShopDiscountController.SomeShopOnDiscount)
            {
                tr.FindChild("Goods/Page1/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
            }
            else
            {
                tr.FindChild("Goods/Page1/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
        }
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i].gameObject.SetActive(false);
		}
		// After every page is hidden, only the page for the collapsed tab index is shown again.
		index = (index == (int)GoodType.ruby || index == (int)GoodType.special) ? 0 : 1;
		pages[index].gameObject.SetActive(true);
	}

	/// <summary>
	/// Maps the scroll position of Page2's content to a highlighted section, comparing against
	/// currentTab.
	/// </summary>
	public void OnScrollValueChanged()
	{
		float posY = contentRectTr.anchoredPosition.y;
		// For example, posY -800 is below -640, so the first branch runs. Every index passed from
		// these branches maps to tab 1 in ChangeTabScale, and currentTab is left unchanged here.
		if (posY < jumpPosY[1] && currentTab != 0) {
			ChangeTabScale(0);
		}
		else if (posY >= jumpPosY[1] && posY < jumpPosY[2] && currentTab != 1) {
			ChangeTabScale(1);
		}
		else if (posY >= jumpPosY[2] && posY < jumpPosY[3] && currentTab != 2) {
			ChangeTabScale((int)GoodType.item);
		}
        else if (posY >= jumpPosY[3] && currentTab != 3)
        {
			ChangeTabScale(3);
        }
	}
}
