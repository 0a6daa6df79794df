using UnityEngine;

/// <summary>
/// The cat of the share picture: of the children named after Game.masterCat, only the given cat is
/// shown.
/// </summary>
public class ShareSceneCharacterControl : MonoBehaviour
{
    public void SetCharacter(int catId)
    {
        string catName = Game.instance.masterCat[catId];
        foreach (Transform model in transform)
        {
            model.gameObject.SetActive(model.name == catName);
        }
    }
}
