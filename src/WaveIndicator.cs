/*
 * Shows a wave banner for showTime seconds and then hides it and runs onDone, and switches the red
 * screen edge on and off on request. Awake finds the four children by name, keeps them and hides
 * them, so Instance and every other method work only after Awake has run. Each PlayWaveAniamtion
 * call starts its own ShowBanner coroutine, which shows the banner, waits and then hides it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wave start banners ("NormalWave", "BossWave", each with a "Text" child for the wave number),
/// the "TimeWarning" banner and the red screen edge "RedWarning". A banner stays up showTime real
/// seconds, then onDone runs.
/// </summary>
public class WaveIndicator : MonoBehaviour
{
    private static WaveIndicator _instance;
    public static WaveIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    public float showTime = 2f;
    private GameObject normalWave;
    private GameObject bossWave;
    private GameObject timeWarning;
    private GameObject redWarning;

    void Awake()
    {
        _instance = this;
        // A missing child makes FindChild return null, and .gameObject then throws, so Awake stops
        // before the banners are hidden.
        normalWave = transform.FindChild("NormalWave").gameObject;
        bossWave = transform.FindChild("BossWave").gameObject;
        timeWarning = transform.FindChild("TimeWarning").gameObject;
        redWarning = transform.FindChild("RedWarning").gameObject;
        normalWave.SetActive(false);
        bossWave.SetActive(false);
        timeWarning.SetActive(false);
        redWarning.SetActive(false);
    }

    public void PlayWaveAniamtion(WaveType type, int wave, Action onDone = null)
    {
        // The time warning is the default, so any type other than normalWave or bossWave shows it.
        GameObject banner = timeWarning;
        if (type == WaveType.normalWave)
        {
            banner = normalWave;
        }
        else if (type == WaveType.bossWave)
        {
            banner = bossWave;
        }
        // The time warning banner has no wave number, so its text is left alone.
        if (type != WaveType.TimeWarning)
        {
            banner.transform.FindChild("Text").GetComponent<Text>().text = wave.ToString();
        }
        StartCoroutine(ShowBanner(banner, onDone));
    }

    private IEnumerator ShowBanner(GameObject banner, Action onDone)
    {
        banner.SetActive(true);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(showTime));
        banner.SetActive(false);
        // onDone runs only after the banner is hidden, so it may start the next banner without
        // both being up at once.
        if (onDone != null)
        {
            onDone();
        }
    }

    public void ShowRedWarning()
    {
        redWarning.SetActive(true);
    }

    public void HideRedWarning()
    {
        redWarning.SetActive(false);
    }
}
