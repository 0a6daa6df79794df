/*
 * Drives a full-screen UI Image's alpha toward 0 or 1 every frame, with one persistent instance
 * that survives scene loads. BeginFade sets the direction and returns the fade's duration. Update
 * steps alpha by fadeSpeed per second until it reaches the end. Each newly loaded level starts a
 * fade in.
 */
using UnityEngine;

public class PanelFading : MonoBehaviour
{
    private static PanelFading _instance = null;
    public static PanelFading Instance
    {
        get
        {
            return _instance;
        }
    }

    public float fadeSpeed = 10;

    private float alpha = 1;
    /// <summary>
    /// A value of 0 means idle, and Update returns at once in that case.
    /// </summary>
    private int fadeDir = -1; // -1:fade in(alpha = 1 --> alpha = 0), 1:fade out(alpha = 0 --> alpha = 1)

    void Awake()
    {
        // A second copy, such as one in a reloaded scene, destroys itself so the first instance
        // stays.
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        _instance = this;
    }

    void Update()
    {
        if(fadeDir == 0)
            return;
        
        gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
        // At fadeSpeed 10 and 60 fps, each frame moves alpha by about 0.17, so a full fade takes
        // 0.1 s.
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);

        gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(gameObject.GetComponent<UnityEngine.UI.Image>().color.r,
                                                                          gameObject.GetComponent<UnityEngine.UI.Image>().color.g,
                                                                          gameObject.GetComponent<UnityEngine.UI.Image>().color.b, 
                                                                          alpha);
        // Fading in ends by disabling the Image so it stops covering the screen. Fading out leaves
        // the Image shown.
        if(fadeDir < 0 && alpha <= 0)
        {
            fadeDir = 0;
            gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
        else if(fadeDir > 0 && alpha >= 1)
        {
            fadeDir = 0;
        }
    }

    public float BeginFade(int direction)
    {
        fadeDir = direction;
        // This is the duration in seconds of a full 0 to 1 sweep: direction 1 with fadeSpeed 10
        // returns 0.1. Direction 0 returns 0 and stops any fade.
        return (Mathf.Abs(direction) / fadeSpeed);
    }

    void OnLevelWasLoaded()
    {
        BeginFade(-1);
    }

    /// <summary>
    /// This only stores the value. Update copies it into the Image color only while a fade is
    /// running.
    /// </summary>
    public void SetAlpha(float alpha) {
        this.alpha = alpha;
    }
}
