/*
 * Reports a press that lasts longer than durationThreshold seconds by calling handleLongPress
 * every frame with the time held so far. Releasing or leaving the object ends the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    bool isPointerDown = false;
    float timePressStarted;
    [Tooltip("How long must pointer be down on this object to trigger a long press")]
    public float durationThreshold = 0.1f;

    void Update()
    {
        if (isPointerDown)
        {
            float durationTime = Time.time - timePressStarted;
            // The comparison is strict, and once it passes, handleLongPress runs every frame with
            // a growing duration.
            if (durationTime > durationThreshold)
            {
                // begin handling long press
                handleLongPress(durationTime);
            }
        }
    }

    /// <summary>
    /// Does nothing here; subclasses override it to react.
    /// </summary>
    public virtual void handleLongPress(float duration)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        isPointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerDown = false;
    }
}
