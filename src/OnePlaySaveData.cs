/*
 * Serializable fields for one play: starting coin, time and best wave, continue details, and ball
 * state.
 */
using UnityEngine;
using System;


[Serializable]
public class OnePlaySaveData {
    public int startCoin;
    public int startTime;
	public int startBestWave;

    public int continueTime;
    public int continueType;
    public int continueWave;

    public string ballState;
}
