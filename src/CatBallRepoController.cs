using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball collection: for every ball id, whether the player owns it.
/// </summary>
public class CatBallRepoController : MonoBehaviour
{
    private static CatBallRepoController _instance;
    public static CatBallRepoController instance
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

    /// <summary>
    /// Read from the profile on each use, so it follows purchases.
    /// </summary>
    public Dictionary<int, bool> ballBuyStateDict
    {
        get
        {
            Dictionary<int, bool> bought = new Dictionary<int, bool>();
            for (int id = 0; id < ShopScript.ballItemIds.Length; id++)
            {
                bought[id] = Game.instance.playerData.ball.ContainsKey(id);
            }
            return bought;
        }
    }
}
