/*
 * Slides a set of buttons out of and back into a drop-down. Each button tweens with iTween between
 * the shared hidePos and its own showPos entry, 0.02 s apart, while the arrow image swaps sprite
 * and flips horizontally. Dropdown() toggles the menu and Dropdown(bool) forces a state; both
 * first stop any running animation. Start begins hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BtnDropDown : MonoBehaviour {

    public Vector3 hidePos;
    bool onShow;

    public Transform arrow;
    public Sprite arrowSprite;
    public Sprite setupSprite;
    public List<Transform> btns = new List<Transform>();
    /// <summary>
    /// Indexed in step with btns, so it needs at least as many entries as there are buttons.
    /// </summary>
    public List<Vector3> showPos = new List<Vector3>();

	// Use this for initialization
	void Start () {
        // Replaces any arrow assigned in the Inspector with the child named Arrow.
        this.arrow = transform.FindChild("Arrow");
        Dropdown(false);
	}

    public void Dropdown()
    {
        // A hide still running would otherwise deactivate the buttons of a menu opened again.
        StopAllCoroutines();
        if(this.onShow)
        {
            this.onShow = false;
            StartCoroutine(this.PlayHide());
        }
        else
        {
            this.onShow = true;
            StartCoroutine(this.PlayShow());
        }
    }

    public void Dropdown(bool ToShow)
    {
        StopAllCoroutines();
        if (!ToShow)
        {
            this.onShow = false;
            StartCoroutine(this.PlayHide());
        }
        else
        {
            this.onShow = true;
            StartCoroutine(this.PlayShow());
        }
    }

    IEnumerator PlayShow()
    {
        foreach (Transform bt in this.btns)
        {
            bt.gameObject.SetActive(true);
        }
        this.arrow.GetComponent<Image>().sprite = this.arrowSprite;
        this.arrow.localScale = new Vector3(-1,1,1);

        // All buttons are activated at once above, then moved one by one in list order.
        for (int i = 0; i < this.btns.Count; i++)
        {
            Hashtable ht1 = new Hashtable();
            ht1.Add("position", this.showPos[i]);
            ht1.Add("time", 0.05f);
            ht1.Add("easeType", iTween.EaseType.easeInOutExpo);
            ht1.Add("islocal", true);
            iTween.MoveTo(this.btns[i].gameObject, ht1);
            yield return new WaitForSeconds(0.02f);
        }
    }

    IEnumerator PlayHide()
    {
        this.arrow.GetComponent<Image>().sprite = this.setupSprite;
        this.arrow.localScale = new Vector3(1, 1, 1);

        // Hiding runs in reverse order and deactivates the buttons only after the loop. With four
        // buttons, they are switched off 0.08 s after the hide starts.
        for (int i = this.btns.Count - 1; i >= 0; i--)
        {
            Hashtable ht1 = new Hashtable();
            ht1.Add("position", this.hidePos);
            ht1.Add("time", 0.05f);
            ht1.Add("easeType", iTween.EaseType.easeInOutExpo);
            ht1.Add("islocal", true);
            iTween.MoveTo(this.btns[i].gameObject, ht1);
            yield return new WaitForSeconds(0.02f);
        }
        foreach (Transform bt in this.btns)
        {
            bt.gameObject.SetActive(false);
        }
    }
}
