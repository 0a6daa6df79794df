/*
 * Spawns dropped item prefabs scattered around a world position, under MainGameCtrl's parent.
 * CreateDropItemByNameAndPos rolls against a probability and then instantiates one of five prefabs
 * chosen by name. CreateEndlessDropItemByPos picks a column for the current endless wave and draws
 * a number from 0 to 999. It maps that number through cumulative per-thousand bands to one of the
 * five names, then calls the first method with probability 1. Awake sets the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItemManager : MonoBehaviour
{
    public enum DropItemType { Recover = 1, PowerUp = 2, ChangeVelocity = 3, Bomb = 4 };
    public static DropItemManager instance;
    // Prefabs
    public GameObject prefPowerUp = null;
    public GameObject prefRecovery = null;
    public GameObject prefSp = null;
    public GameObject prefFever = null;
    public GameObject prefHaste = null;

    private static Dictionary<string, int> pc;

    /// <summary>
    /// Ascending wave thresholds. The index of the highest threshold not above the current wave
    /// selects the column read from every ProbPerThousand array, so those arrays need at least as
    /// many entries as this one.
    /// </summary>
    public int[] endlessDropWaveCondition = new int[] { 0, 5, 10, 15, 20, 25, 30, 40, 50, 60 };
    public int[] recoverProbPerThousand = new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
    public int[] powerupProbPerThousand = new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
    public int[] feverProbPerThousand = new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
    public int[] spProbPerThousand = new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
    public int[] hasteProbPerThousand = new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
    }

    public void Reset()
    {
    }

     
    /// <summary>
    /// 아이템 생성
    /// </summary>
    public DropItemBase CreateDropItemByNameAndPos(string prefabName, float prob, Vector3 pos)
    {
        // The float Random.Range includes both ends, and the method returns early only when r
        // exceeds prob. A prob of 1 therefore never returns early here.
        float r = Random.Range(0f, 1f);
        if (r > prob)
        {
            return null;
        }
        // Scatters the item up to 2 units on x and z around pos and fixes the height at 3,
        // ignoring pos.y.
        Vector3 rpos = new Vector3(pos.x + Random.Range(-2f, 2f), 3f, pos.z + Random.Range(-2f, 2f));
        DropItemBase dropItem = null;
        switch (prefabName)
        {
            case "ItemRecover":
                dropItem = InstanceUtility.GetInstance<DropItemBase>(prefRecovery, MainGameCtrl.instance.transform.parent);
                dropItem.transform.position = rpos;
                break;
            case "ItemPowerUp" :
                dropItem = InstanceUtility.GetInstance<DropItemBase>(prefPowerUp, MainGameCtrl.instance.transform.parent);
                dropItem.transform.position = rpos;
                break;
            case "ItemFever":
                dropItem = InstanceUtility.GetInstance<DropItemBase>(prefFever, MainGameCtrl.instance.transform.parent);
                dropItem.transform.position = rpos;
                break;
            case "ItemSp":
                dropItem = InstanceUtility.GetInstance<DropItemBase>(prefSp, MainGameCtrl.instance.transform.parent);
                dropItem.transform.position = rpos;
                break;
            case "ItemHaste":
                dropItem = InstanceUtility.GetInstance<DropItemBase>(prefHaste, MainGameCtrl.instance.transform.parent);
                dropItem.transform.position = rpos;
                break;
        }
        // A name that matches no case returns null without instantiating anything.
        return dropItem;
    }

    public DropItemBase CreateEndlessDropItemByPos(Vector3 pos)
    {
        // 스테이지
        int nCurWave = StageManager.Instance.GetEndlessWaveCnt();

        // Up to wave 10, no endless drops happen until the CatSoul tutorial is done.
        if (nCurWave <= 10 && !Game.instance.playerData.tutorialDone[(int)TutorialManager.TUTTYPE.CatSoul]) return null;

        // 웨이브에서 관리하는 get 수를 가져온다.
        int nLastSelectIndex = 0;
        // Scans from the highest threshold down. For example, wave 27 stops at 25 (index 5), and
        // wave 3 gives index 0.
        for (int i = endlessDropWaveCondition.Length - 1; i >= 0; i--)
        {
            if (nCurWave >= endlessDropWaveCondition[i])
            {
                nLastSelectIndex = i;
                break;
            }
        }

        // With the default fives, draws of 25 or more spawn nothing, which is 2.5% of draws. For
        // example, a draw of 22 falls in the haste band 20–24, and 17 falls in the sp band 15–19.
        int draw_num = Random.Range(0, 1000); // 0에서 999
        // 5 5 5 5 5 일경우 0~4에서 회복 5~ 9 파워업...
        if (draw_num >= recoverProbPerThousand[nLastSelectIndex] + powerupProbPerThousand[nLastSelectIndex]
            + feverProbPerThousand[nLastSelectIndex] + spProbPerThousand[nLastSelectIndex] + hasteProbPerThousand[nLastSelectIndex])
            return null;
        else if (draw_num >= recoverProbPerThousand[nLastSelectIndex] + powerupProbPerThousand[nLastSelectIndex]
            + feverProbPerThousand[nLastSelectIndex] + spProbPerThousand[nLastSelectIndex])
            CreateDropItemByNameAndPos("ItemHaste", 1f, pos);
        else if (draw_num >= recoverProbPerThousand[nLastSelectIndex] + powerupProbPerThousand[nLastSelectIndex]
            + feverProbPerThousand[nLastSelectIndex])
            CreateDropItemByNameAndPos("ItemSp", 1f, pos);
        else if (draw_num >= recoverProbPerThousand[nLastSelectIndex] + powerupProbPerThousand[nLastSelectIndex])
        {
            // When the draw lands in the fever band and catId is 3, nothing spawns.
            if (Game.instance.playerData.catId == 3) return null;
            CreateDropItemByNameAndPos("ItemFever", 1f, pos);
        }
        else if (draw_num >= recoverProbPerThousand[nLastSelectIndex])
            CreateDropItemByNameAndPos("ItemPowerUp", 1f, pos);
        else
            CreateDropItemByNameAndPos("ItemRecover", 1f, pos);

        // Every path returns null, so the created item is never handed back to the caller.
        return null;
    }
}
