/*
 * Controls one prize shown inside a treasure chest: its icon, its count text, and the Animator and
 * iTween motions that reveal it and send it away. SetPrize loads the icon from Resources, stores
 * the count, hides the number and resets the prize's position. ShowUp, ShowNumber, ChestScale and
 * the two Leave methods then play the reveal and exit. When a Leave tween completes, the prize
 * either refreshes the header coin count or animates the shop button, then deactivates itself.
 * Awake and InitUI resolve the chest Animator on the parent and the CoinText and ShopButton
 * objects three levels up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// With none, SetPrize clears the sprite and makes the slot fully transparent.
/// </summary>
public enum PrizeType
{
	fragment,
	coin,
	none,
}

public class AwardControl : MonoBehaviour {

	private Animator chestAnimator;
	public PrizeType type;
	public Image prizeIcon;
	public int prizeNumber;
	public Text prizeNumText;
	/// <summary>
	/// Slot index into TreasureChestControl.Instance.awardCount, read by ChestScale.
	/// </summary>
	public int boxIndex;

	private HeaderCoinIndicator headerCoin;
	private Transform shopButton;

	void Awake(){
		prizeIcon = GetComponent<Image>();
		prizeNumText = GetComponentInChildren<Text>();
		chestAnimator = transform.parent.GetComponent<Animator>();
		headerCoin = transform.parent.parent.parent.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
		shopButton = this.transform.parent.parent.parent.FindChild("ShopButton");
	}

	/// <summary>
	/// Repeats Awake's lookups so the references can be resolved on demand.
	/// </summary>
	public void InitUI()
	{
		prizeIcon = GetComponent<Image>();
		prizeNumText = GetComponentInChildren<Text>();
		chestAnimator = transform.parent.GetComponent<Animator>();
		headerCoin = transform.parent.parent.parent.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
		shopButton = this.transform.parent.parent.parent.FindChild("ShopButton");
	}



	/// <summary>
	/// pID selects the fragment sprite and pOrder the coin sprite: orders 0, 1 and 2 load coin2,
	/// coin1 and coin0, and any other order keeps the previous sprite. For none, pNum is not
	/// stored.
	/// </summary>
	public void SetPrize(PrizeType pType, int pID, int pNum, int pOrder){
		// Opaque again, in case the slot was last set to none.
		prizeIcon.color = Color.white;
		if (pType == PrizeType.fragment) {
			prizeIcon.sprite = Resources.Load<Sprite>("Sprite/Fragments/fragment_"+pID);
			prizeNumber = pNum;
			prizeNumText.text = "x "+ prizeNumber;
		}else if (pType == PrizeType.coin) {
			if (pOrder == 0) {
				prizeIcon.sprite = Resources.Load<Sprite>("Sprite/coin2");
			}else if (pOrder == 1) {
				prizeIcon.sprite = Resources.Load<Sprite>("Sprite/coin1");
			}else if (pOrder == 2) {
				prizeIcon.sprite = Resources.Load<Sprite>("Sprite/coin0");
			}
			prizeNumber = pNum;
			prizeNumText.text = "x "+ prizeNumber;
		}
		else {
			//show none
			prizeIcon.sprite = null;
			prizeIcon.GetComponent<Image>().color = new Color(0,0,0,0);
		}
		
		type = pType;
		// The count stays hidden until ShowNumber runs, and each call moves the prize back to the
		// same local position.
		prizeNumText.enabled = false;
		transform.localPosition = new Vector3(0,106,0);
	}

	/// <summary>
	/// Only the shown text is doubled; prizeNumber keeps the single amount.
	/// </summary>
	public void ShowDoublePrize(){
		prizeNumText.text = "x "+ (2*prizeNumber);
	}

	public void ShowUp()
	{
		GetComponent<Animator>().SetTrigger("Trigger_ShowUp");
	}


	public void ChestScale()
	{
		// If this slot's count is zero, the chest closes after half a second instead of playing
		// the scale animation.
		if (TreasureChestControl.Instance.awardCount[boxIndex] == 0) {
			Invoke("CloseChest",0.5f);
		} else {
			chestAnimator.SetTrigger("Trigger_Scale");
		}
	}

	void CloseChest(){
		chestAnimator.SetTrigger("Trigger_Close");
	}

	/// <summary>
	/// Slides the prize 26 units left over 0.3 s and enables the count 0.1 s in, so the number
	/// appears while the slide is still running.
	/// </summary>
	public void ShowNumber(){
		Vector3 targetPosition = transform.localPosition;
		targetPosition.x -= 26;
		Hashtable args = new Hashtable();
		args.Add("position", targetPosition);
		args.Add("time", 0.3f);
		args.Add("easeType", iTween.EaseType.easeOutQuart);
		args.Add("isLocal", true);
		iTween.MoveTo(gameObject, args);

		StartCoroutine(ShowNumberCoroutine());
	}

	IEnumerator ShowNumberCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		prizeNumText.enabled = true;
	}

	/// <summary>
	/// Moves to a fixed local point while shrinking to zero over one second. When the move ends,
	/// iTween calls LeaveToCoinTweenComplete on this object.
	/// </summary>
	public void LeaveToCoin()
	{
		Vector3 targetPosition = transform.localPosition;
		targetPosition = new Vector3(-141,558,0);
		Hashtable args = new Hashtable();
		args.Add("position", targetPosition);
		args.Add("time", 1f);
		args.Add("easeType", iTween.EaseType.easeOutExpo);
		args.Add("isLocal", true);
		args.Add("oncomplete", "LeaveToCoinTweenComplete");
		iTween.MoveTo(gameObject, args);

		Hashtable args2 = new Hashtable();
		args2.Add("scale", new Vector3(0,0,0));
		args2.Add("time", 1f);
		args2.Add("easeType", iTween.EaseType.easeOutExpo);
		args2.Add("isLocal", true);
		iTween.ScaleTo(gameObject, args2);
	}

	/// <summary>
	/// Same motion as LeaveToCoin; only the completion callback differs.
	/// </summary>
	public void LeaveToShop()
	{
		Vector3 targetPosition = transform.localPosition;
		targetPosition = new Vector3(-141,558,0);
		Hashtable args = new Hashtable();
		args.Add("position", targetPosition);
		args.Add("time", 1f);
		args.Add("easeType", iTween.EaseType.easeOutExpo);
		args.Add("isLocal", true);
		args.Add("oncomplete", "LeaveToShopTweenComplete");
		iTween.MoveTo(gameObject, args);
		
		Hashtable args2 = new Hashtable();
		args2.Add("scale", new Vector3(0,0,0));
		args2.Add("time", 1f);
		args2.Add("easeType", iTween.EaseType.easeOutExpo);
		args2.Add("isLocal", true);
		iTween.ScaleTo(gameObject, args2);
	}

	void LeaveToCoinTweenComplete()
	{
		// The header is set to Game's current coin total; prizeNumber is not added here.
		int userCoin = Game.instance.getUserCoin();
		headerCoin.Set(userCoin);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A zero-length CrossFade puts the shop button straight into its Scale state.
	/// </summary>
	void LeaveToShopTweenComplete()
	{
		//change the shop button animation
		shopButton.GetComponent<Animator>().CrossFade("Scale", 0f);
		gameObject.SetActive(false);
	}
}
