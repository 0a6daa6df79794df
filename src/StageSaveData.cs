/*
 * Serializable stage snapshot; StagePlayData.resetStageData reads its waveCnt, coin, SP, Fever,
 * ball ids and abilityLevel to resume a run.
 */
using UnityEngine;
using System;


[Serializable]
public class StageSaveData {
    public int waveCnt;

	public WaveDTO waveContent;
	
	public int firstBall;
	public int secondBall;
    public int[] abilityLevel;
    public float SP;
	public float Fever;
	public int coin;
    public int[] nextRandom;
    public int nextBall;
	
	public int catId;
}
