/*
 * Fills a result box for a wave. Coins and per-rarity fragment amounts come from Config tables
 * chosen by wave rank and box id. For each rarity with fragments, one ball is picked by weights
 * that favour the balls with fewer owned fragments; unfinished tutorials force fixed ball ids.
 * GetRandomElement does the weighted draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BoxDraw = Config.BoxDraw;
using BoxFragments = Config.BoxFragments;

public class ResultTreasure
{
	public int BoxId { get; internal set;}
	public int Coin { get; internal set;}
	public Dictionary<int, TreasureFragment> fragments;

    public class TreasureFragment
    {
        public int rare;
        public int fragmentId;
        public int amount;
    }

	public void GenBox(int waveCnt, int boxId)
	{
        // Ten waves per rank: waves 1 to 10 give rank 1, wave 11 gives 2, and wave 60 gives 6,
        // which is clamped to 5.
        int rank = (waveCnt - 1) / 10 + 1;

        rank = Mathf.Clamp(rank, 1, 5);
        boxId = Mathf.Clamp(boxId, 1, 3);

        BoxId = boxId;

		BoxDraw boxDraw = Config.Instance._boxDraw[rank][boxId];
		Coin = boxDraw.coin;
		
		Dictionary<int, BoxFragments> boxFragments = Config.Instance._boxFragments [rank] [boxId];

        fragments = new Dictionary<int, TreasureFragment>();
        foreach (int key in boxFragments.Keys)
        {
            // There is no fragments in the box of this rarity
            if (boxFragments[key].fragments == 0) continue;

            // Rarities that Config reports as maxed or hidden get no entry.
            if (Config.Instance.IsRareMaxOrHide(key))
                continue;
            
            TreasureFragment fragment = new TreasureFragment();
            fragment.rare = key;
            fragments.Add(key, fragment);
        }

        // if there is not fragments in box
        if (fragments.Count == 0)
        {
            return;
        }

        foreach (int rare in fragments.Keys)
        {
            List<int> ballIdList = new List<int>();
            List<int> fragmentCountList = new List<int>();
            List<int> probList = new List<int>();

            // Candidates are the balls of this rarity whose fragments are not yet maxed.
            for (int i = 0; i < Game.instance.masterBallData.GetLength(0); i++)
            {
                string catballName = Game.instance.masterBallData[i, 1];
                if (Config.Instance._catballCosts[catballName][0].rare == rare)
                {

                    if (Config.Instance.IsFragmentsMax(i)) continue;

                    ballIdList.Add(i);
                    fragmentCountList.Add(Config.Instance.CountFragments(i));
                    probList.Add(0);
                }
            }

            // Each weight is the sum of the other candidates' counts: counts [2, 5, 3] give
            // weights [8, 5, 7], so the ball with the fewest fragments is the most likely pick.
            for (int i = 0; i < ballIdList.Count; i++)
            {
                for (int j = 0; j < ballIdList.Count; j++)
                {
                    if (i != j)
                    {
                        probList[i] += fragmentCountList[j];
                    }
                }
            }

            int itemId = GetRandomElement(ballIdList, probList);

			// The tutorials override the draw in order: ball 4 until the final-fragment tutorial
			// is done, then ball 7 until the get-cat-ball tutorial is done.
			if (!Game.instance.playerData.tutorialDone[(int)TutorialID.FinalTreasureFragment])
            {
                fragments[rare].fragmentId = 4;
            }
            else if (!Game.instance.playerData.tutorialDone[(int)TutorialID.GetCatBall])
            {
                fragments[rare].fragmentId = 7;
            }
            else
            {
                fragments[rare].fragmentId = itemId;
            }
            fragments[rare].amount = boxFragments[rare].fragments;
        }
    }

    /// <summary>
    /// 与えられたリストの確率に応じて、要素をランダムに返すメソッド
    /// </summary>
    /// <param name="elements">確率に応じて選出されたオブジェクトを返す</param>
    /// <param name="weights">確率リスト</param>
    public static T GetRandomElement<T>(List<T> elements, List<int> weights)
    {
        if (elements.Count != weights.Count)
        {
            // Lists of different lengths yield default(T).
            return default(T);
        }

        int totalWeights = 0;
        foreach (int val in weights)
        {
            totalWeights += val;
        }
        
        float val2 = UnityEngine.Random.Range(0f, totalWeights);
        
        T ret;
        ret = default(T);
        for (int i = 0; i < elements.Count; i++)
        {
            // Subtracts weights until the draw falls inside one; the last element takes any
            // remainder. With weights [8, 5, 7] and a draw of 10, 10 - 8 = 2 < 5 selects the
            // second element.
            if (val2 < weights[i] || i == (elements.Count - 1))
            {
                ret = elements[i];
                break;
            }
            val2 -= weights[i];
        }
        return ret;
    }
}
