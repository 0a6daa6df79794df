/*
 * Shows a button as enabled or disabled by tinting every Image and Text under it with one of two
 * color pairs and switching its Button component on or off through ActiveBtn.
 */
using UnityEngine;
using UnityEngine.UI;


public class BtnOpenClose : MonoBehaviour {
    public Color activeColor = new Color(1,1,1);
    /// <summary>
    /// The default disabled tint halves every channel. The text default stays white, so disabled
    /// text is not dimmed unless set in the Inspector.
    /// </summary>
    public Color disActiveColor = new Color(0.5f, 0.5f, 0.5f);

    public Color textActiveColor = new Color(1, 1, 1);
    public Color textDisactiveColor = new Color(1, 1, 1);

    bool activeBtn;
    /// <summary>
    /// GetComponentsInChildren includes this object's own Image and Text and skips inactive
    /// children, so children activated later keep their old color until ActiveBtn is used again.
    /// </summary>
    public bool ActiveBtn
    {
        // Reading also repaints to the stored state, but unlike the setter it leaves the Button's
        // enabled flag alone.
        get
        {
            if (activeBtn)
            {
                foreach (var t in transform.GetComponentsInChildren<Image>())
                {
                    t.color = activeColor;
                }

                foreach(var t in transform.GetComponentsInChildren<Text>())
                {
                    t.color = textActiveColor;
                }
            }
            else
            {
                foreach (var t in transform.GetComponentsInChildren<Image>())
                {
                    t.color = disActiveColor;
                }

                foreach (var t in transform.GetComponentsInChildren<Text>())
                {
                    t.color = textDisactiveColor;
                }
            }
            return activeBtn;
        }
        set
        {
            activeBtn = value;
            if (activeBtn)
            {
                foreach(var t in transform.GetComponentsInChildren<Image>())
                {
                    t.color = activeColor;
                }

                foreach (var t in transform.GetComponentsInChildren<Text>())
                {
                    t.color = textActiveColor;
                }

                GetComponent<Button>().enabled = true;
            }
            else
            {
                foreach (var t in transform.GetComponentsInChildren<Image>())
                {
                    t.color = disActiveColor;
                }

                foreach (var t in transform.GetComponentsInChildren<Text>())
                {
                    t.color = textDisactiveColor;
                }

                GetComponent<Button>().enabled = false;
            }
        }
    }


	// Use this for initialization
	void Start () {
	
	}
	

}
