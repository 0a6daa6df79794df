/*
 * Stores game settings through the base class's GetInt and SetInt, caching cleared stages,
 * difficulty and audio mute flags in fields that Awake loads. Setters write storage before
 * updating the cache. The first instance to wake becomes Instance.
 */
using UnityEngine;

public class SquaishPersistence : Persistence {	
	
	
	
	private const string KEY_CLEARED_TUTORIAL = "clearedTutorial";
	private const string KEY_CLEARED_STAGES = "clearedStages";
	private const string KEY_LAST_PLAYED_STAGE = "lastPlayedStage";
	private const string KEY_DIFFICULTY = "difficulty";
	private const string KEY_AUDIO_MUTE = "audioMute";
	private const string KEY_SELECTED_CAT = "selectedCat";
    public const int TOTAL_STAGES = 1;
	private	int		clearedStages;
	private int		difficulty;
	private	int		audioMute;
	
	private static SquaishPersistence	instance;
	
	public	SquaishPersistence () {}
	public int ClearedStages { 
		get {
			return clearedStages;
		}
		set {
			SetInt(KEY_CLEARED_STAGES, value);
			clearedStages = value;
		}
	}
	
	public int AudioMute {
		get {
			return audioMute;
		}
		set {
			SetInt(KEY_AUDIO_MUTE, value);
			audioMute = value;
		}
	}
	
	public static SquaishPersistence Instance {
		get {
			return instance;
		}
	}
	
	public override void Awake () {
		base.Awake();
		if(!instance) {
			instance = this;
		}
		Load();
	}
	
	public override void Load () {
		clearedStages = GetInt(KEY_CLEARED_STAGES);
		difficulty = GetInt(KEY_DIFFICULTY);
		this.audioMute = GetInt(KEY_AUDIO_MUTE);
	}

	public void SetDifficulty (int targetHard) {
		// Writes only on a change, so repeating the same value costs no storage write.
		if (targetHard != this.difficulty) {
			this.difficulty = targetHard;
			SetInt(KEY_DIFFICULTY, this.difficulty);
		}
	}
	
	// 根据传入的muted值开启或关闭BGM。
	public void MuteBGM( bool muted ) {
		this.SetMuteFlag(muted, 1);
	}
	
	// 根据muted值开启或关闭音效。
	public void MuteSFX( bool muted ) {
		this.SetMuteFlag(muted, 2);
	}
	
	/// <summary>
	/// AudioMute is a bitmask, 1 for BGM and 2 for sound effects: from 3, MuteBGM(false) gives 3
	/// &amp; ~1 = 2, leaving effects muted.
	/// </summary>
	public void SetMuteFlag (bool muted, int flag) {
		if (muted) {
			this.AudioMute = this.audioMute | flag;
		} else {
			this.AudioMute = this.audioMute & ~flag;
		}
	}

    public void SetSelectCatId(int id){        
		SetInt(KEY_SELECTED_CAT, id);
    }
    /// <summary>
    /// Read straight from storage on each call; the selected cat has no cached field.
    /// </summary>
    public int GetSelectCatId(){
       return  GetInt(KEY_SELECTED_CAT);
    }
}
