using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Status icon (the Image on this object) that follows an enemy for showTime seconds. The object
/// stays active so FieldUIManager finds it; hiding turns the Image off.
/// </summary>
public class StatusLabelControl : MonoBehaviour
{
    public bool show;
    public Sprite[] statusSprites;
    public float showTime = 2f;
    public Vector3 offset = new Vector3(0, 0, 8);

    private Image icon;
    private EnemyBase target;
    private float timeLeft;

    void Awake()
    {
        icon = GetComponent<Image>();
        icon.enabled = false;
    }

    public void SetStatus(EnemyBase enemy, EnemyStatus status)
    {
        int index = System.Convert.ToInt32(status);
        if (index >= 0 && index < statusSprites.Length)
        {
            icon.sprite = statusSprites[index];
        }
        target = enemy;
        timeLeft = showTime;
        show = true;
        icon.enabled = true;
        transform.position = enemy.transform.position + offset;
    }

    void LateUpdate()
    {
        if (!show)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (target == null || timeLeft <= 0)
        {
            target = null;
            show = false;
            icon.enabled = false;
            return;
        }
        transform.position = target.transform.position + offset;
    }
}
