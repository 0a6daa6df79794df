using UnityEngine;

/// <summary>
/// Transport panel of the home screen, opened and closed by animation events.
/// </summary>
public class EndlessTransport : MonoBehaviour
{
    private static EndlessTransport _instance;
    public static EndlessTransport instance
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
