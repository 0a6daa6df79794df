/*
 * Treats an array of UI buttons as tabs. Clicking one calls SetTab with its index, which brings
 * the chosen tab to full size and white, shrinks and tints the rest, and shows only the matching
 * page. A cursor tweens to the chosen tab's x position, and OnTabChange reports the new index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
	void Start ()
	{
		// Set before the first SetTab so the cursor does not tween at startup.
		currentIndex = defaultIndex;
		SetTab (defaultIndex);

		for (int i = 0; i < tabs.Length; i++) {
			// Each lambda needs its own copy of the index, not the shared loop variable.
			int ii = i;
			tabs [i].onClick.AddListener (() => SetTab (ii));
		}
	}

	/// <summary>
	/// Reapplies the current tab, for example after SetTabInteractable.
	/// </summary>
	public void SetTab ()
	{
		SetTab (currentIndex);
	}

	public void SetTab (int index)
	{
		for (int i = 0; i < tabs.Length; i++) {
			if (index == i) {
				SetTabOn (i);
			} else {
				SetTabOff (i);
			}
		}

		// Updated only after the loop, so SetTabOn can still compare against the previous index.
		currentIndex = index;
	}

	private void SetTabOn (int index)
	{
		// A non-interactable tab keeps its look and page position, and raises no event.
		if (!tabs [index].interactable)
			return;

		iTween.ScaleTo (tabs [index].gameObject, iTween.Hash ("scale", Vector3.one * 1f, "time", tweenTime, "easetype", iTween.EaseType.easeInCubic));

		tabs [index].GetComponent<Image> ().color = Color.white;

		if (pages != null && pages.Length > index)
			pages [index].transform.localPosition = new Vector3 (0, pages [index].transform.localPosition.y, pages [index].transform.localPosition.z);

		if (cursor != null && currentIndex != index) {
			iTween.MoveTo (cursor.gameObject, iTween.Hash ("x", tabs [index].transform.position.x, "time", tweenTime, "easetype", iTween.EaseType.easeInCubic));
		}

		if (OnTabChange != null)
			OnTabChange (index);
	}
    
	private void SetTabOff (int index)
	{
		if (!tabs [index].interactable)
			return;

		iTween.ScaleTo (tabs [index].gameObject, iTween.Hash ("scale", Vector3.one * offScale, "time", tweenTime, "easetype", iTween.EaseType.easeInCubic));
		tabs [index].GetComponent<Image> ().color = offColor;
        
		// Pages are hidden by moving them to x = -10000, not by deactivating them.
		if (pages != null && pages.Length > index)
			pages [index].transform.localPosition = new Vector3 (-10000, pages [index].transform.localPosition.y, pages [index].transform.localPosition.z);
	}

	public void SetTabInteractable (int index, bool interactable)
	{
		tabs [index].interactable = interactable;
	}


	public int defaultIndex = 0;

	public Button[] tabs;
	public GameObject[] pages;

	public GameObject cursor;
	public bool isVerticalCursor = false;

	public float offScale = 0.9f;
	public Color offColor = new Color (0.8f, 0.8f, 0.8f, 0.8f);
	public float tweenTime = 0.2f;

	public bool isHorizontalCursor = true;

	public delegate void OnTabChangeDelegate (int index);

	public OnTabChangeDelegate OnTabChange;

	private int currentIndex;

	public int CurrentIndex { get { return currentIndex; } }

}
