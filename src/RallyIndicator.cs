using UnityEngine;

/// <summary>
/// Rally display of the stage HUD; FieldUIManager hands it out through its RallyIndicator getter.
/// </summary>
public class RallyIndicator : MonoBehaviour
{
}
