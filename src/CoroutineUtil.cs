using System.Collections;
using UnityEngine;

public class CoroutineUtil
{
    /// <summary>
    /// Waits in real time, so it also ends while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float left = seconds;
        while (left > 0f)
        {
            yield return null;
            left -= Time.unscaledDeltaTime;
        }
    }
}
