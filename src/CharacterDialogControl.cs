using UnityEngine;

/// <summary>
/// The cat's "skill ready" balloon over the player bar; shown when an SP band fills and hidden
/// once SP drops back to the first band.
/// </summary>
public class CharacterDialogControl : MonoBehaviour
{
    public void Dsiplay()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
