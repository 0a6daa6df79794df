/*
 * Records in mTouch whether the latest mouse press or first-touch start landed on a UI element.
 * The value changes only on a new press and otherwise keeps its last state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUICheckTouch : MonoBehaviour
{
    /// <summary>
    /// Whether touched a GUI control.
    /// </summary>
    public bool mTouch;

    void Start()
    {
        
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // -1 asks the EventSystem about the mouse; with a touch present, the first finger's id
            // is checked instead.
            int pointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            if (EventSystem.current.IsPointerOverGameObject(pointerId))
            {
                mTouch = true;
            }
            else
            {
                mTouch = false;
            }
        }
    }
}
