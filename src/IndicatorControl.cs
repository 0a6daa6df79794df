using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// HP and SP bars: the children "HP_Quantity" and "SP_Quantity" are filled Images whose fill runs
/// from the MINFILL to the MAXFILL value of each bar. SP changes tween through iTween.
/// </summary>
public class IndicatorControl : MonoBehaviour
{
    protected Transform tr;
    protected Image hpBar;
    protected Image spBar;

    protected float HP_MAXFILL = 1;
    protected float HP_MINFILL = 0;
    protected float SP_MAXFILL = 1;
    protected float SP_MINFILL = 0;

    protected float totalHP = 1;
    protected float currentHP = 1;
    protected float displayedHP = 1;
    protected float targetHP = 1;

    protected float totalSP = 1;
    protected float currentSP;
    protected float displayedSP;
    protected float targetSP;

    protected bool tweening1;
    protected bool tweening2;

    public virtual void Awake()
    {
        tr = transform;
        hpBar = tr.FindChild("HP_Quantity").GetComponent<Image>();
        Transform sp = tr.FindChild("SP_Quantity");
        if (sp != null)
        {
            spBar = sp.GetComponent<Image>();
        }
    }

    /// <summary>
    /// Full HP and empty SP.
    /// </summary>
    protected virtual void Initiate()
    {
        currentHP = totalHP;
        targetHP = HP_MAXFILL;
        displayedHP = HP_MAXFILL;
        currentSP = 0;
        targetSP = SP_MINFILL;
        displayedSP = SP_MINFILL;
    }

    public virtual void Reset()
    {
        Initiate();
        hpBar.fillAmount = HP_MAXFILL;
        if (spBar != null)
        {
            spBar.fillAmount = SP_MINFILL;
        }
    }

    /// <summary>
    /// Adds changedHP (negative for damage) within 0..totalHP and shows it at once.
    /// </summary>
    public virtual void HPChange(float changedHP)
    {
        currentHP = Mathf.Clamp(currentHP + changedHP, 0, totalHP);
        targetHP = HP_MINFILL + currentHP / totalHP * (HP_MAXFILL - HP_MINFILL);
        displayedHP = targetHP;
        hpBar.fillAmount = displayedHP;
    }

    /// <summary>
    /// Adds changedSP within 0..totalSP and tweens the bar to it.
    /// </summary>
    public virtual void SPChange(float changedSP)
    {
        currentSP = Mathf.Clamp(currentSP + changedSP, 0, totalSP);
        targetSP = SP_MINFILL + currentSP / totalSP * (SP_MAXFILL - SP_MINFILL);
        StartCoroutine(SPChangeCoroutine());
    }

    /// <summary>
    /// Stops a running tween and waits a frame, then tweens from displayedSP to targetSP.
    /// </summary>
    protected IEnumerator SPChangeCoroutine()
    {
        if (tweening2)
        {
            iTween.Stop(gameObject);
            tweening2 = false;
            yield return null;
        }

        Hashtable tweenHash = new Hashtable();
        tweenHash.Add("name", "spChangeTween");
        tweenHash.Add("from", displayedSP);
        tweenHash.Add("to", targetSP);
        tweenHash.Add("easeType", iTween.EaseType.easeOutCirc);
        tweenHash.Add("time", 0.5f);
        tweenHash.Add("onupdatetarget", gameObject);
        tweenHash.Add("oncompletetarget", gameObject);
        tweenHash.Add("onupdate", "SPTweenUpdate");
        tweenHash.Add("oncomplete", "SPTweenComplete");

        tweening2 = true;
        iTween.ValueTo(gameObject, tweenHash);
    }

    protected virtual void SPTweenUpdate(float iptSp)
    {
        displayedSP = iptSp;
        spBar.fillAmount = iptSp;
    }

    protected virtual void SPTweenComplete()
    {
        tweening2 = false;
    }
}
