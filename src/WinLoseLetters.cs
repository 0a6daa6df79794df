using System.Collections;
using UnityEngine;

/// <summary>
/// Letters of a result banner (its children) that pop in one after another; real time, since the
/// game may be paused behind the banner.
/// </summary>
public class WinLoseLetters : MonoBehaviour
{
    public float letterInterval = 0.1f;

    public void Show(float delay)
    {
        Hide();
        StartCoroutine(ShowLetters(delay));
    }

    public void Hide()
    {
        StopAllCoroutines();
        foreach (Transform letter in transform)
        {
            letter.gameObject.SetActive(false);
        }
    }

    private IEnumerator ShowLetters(float delay)
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
        foreach (Transform letter in transform)
        {
            letter.gameObject.SetActive(true);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(letterInterval));
        }
    }
}
