/*
 * Drives an animated ad-button panel through Animator show and hide triggers, and finds the nested
 * ADButton/Button to make it interactable. ShowADOption and EnableButton fetch their component
 * again if Start has not run yet, while HideADButton relies on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessADButton : MonoBehaviour
{
    Button adButton;
    Animator adAnimator;

    // Use this for initialization
    void Start () 
    {		
		adAnimator = GetComponent<Animator>();
		adButton = transform.FindChild("ADButton/Button").GetComponent<Button>();
	}

    public void ShowADOption()
    {
       if(adAnimator == null) adAnimator = GetComponent<Animator>();
        adAnimator.SetTrigger("Trigger_ShowADButton");
    }

	private void OnButtonPressed()
	{

	}

    private void EnableButton()
    {
        if(adButton == null) adButton = transform.FindChild("ADButton/Button").GetComponent<Button>();
        adButton.interactable = true;
    }

    public void HideADButton()
    {
        adAnimator.SetTrigger("Trigger_HideADButton");
    }
}
