/*
 * Serializable player state: HP and the remaining continue and add-time counts.
 */
using UnityEngine;
using System;
[Serializable]
public class PlayerSaveData
{
    public int HP;
    public int continueLeft;
    public int addTimeLeft;

    public PlayerSaveData()
    {
        
    }
}
