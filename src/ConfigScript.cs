using UnityEngine;

/// <summary>
/// Settings panel, opened and closed by animation events.
/// </summary>
public class ConfigScript : MonoBehaviour
{
    private static ConfigScript _instance;
    public static ConfigScript instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }
}
