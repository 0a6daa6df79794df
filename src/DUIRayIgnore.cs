using UnityEngine;

/// <summary>
/// Decides whether pointer rays hit this UI object (valid) or pass through it.
/// </summary>
public class DUIRayIgnore : MonoBehaviour
{
    private bool raycastValid;

    public void setRaycastLocationValid(bool valid)
    {
        raycastValid = valid;
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return raycastValid;
    }
}
