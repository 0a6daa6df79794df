using UnityEngine;

/// <summary>
/// Marker over the boss on the upper field canvas. It follows the boss's HP bar and goes back to
/// the pool once that bar is gone.
/// </summary>
public class BossIndicator : MonoBehaviour
{
    public Transform follow;
    public Vector3 offset = new Vector3(0, 0, 4);

    void LateUpdate()
    {
        if (follow == null || !follow.gameObject.activeInHierarchy)
        {
            follow = null;
            gameObject.Recycle();
            return;
        }
        transform.position = follow.position + offset;
    }
}
