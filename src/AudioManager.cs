using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the music and sound effects that play. Clips are loaded by name from
/// Resources/Sound. There are two music tracks, the normal one and the fever one (special). Both
/// run together and only one is heard; the fever events swap them. The mute bits of
/// SquaishPersistence (1 music, 2 effects) are read by UpdateMusicSettings.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string SOUND_PATH = "Sound/";
    private const string KEY_AUDIO_MUTE = "audioMute";
    private const int MAX_SFX_CHANNELS = 16;
    private const int COMMON_SFX_PRIORITY = 255;

    /// <summary>
    /// Set by the ball when a wall-hit sound was just played, so the next one is skipped.
    /// </summary>
    public static bool hitWallSFXPlayedFlag = false;

    private static AudioManager _instance;

    /// <summary>
    /// The scene's AudioManager, or a new one that survives scene loads.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    _instance = go.AddComponent<AudioManager>();
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public class Track
    {
        public string name;
        public AudioClip clip;
        public float volume;
        public bool loop;
        public int priority;
        public bool audible;
        public float delayLeft;
        public float fadeTime;
        public float fadeLeft;
        public float time;

        public bool IsPlaying
        {
            get { return delayLeft <= 0f; }
        }
    }

    public bool bgmMuted;
    public bool sfxMuted;
    public bool bgmPaused;

    private Track bgm;
    private Track specialBgm;
    private Dictionary<int, Track> sfxChannels = new Dictionary<int, Track>();
    private Dictionary<string, AudioClip> clipCache = new Dictionary<string, AudioClip>();
    private int nextChannelId = 1;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        EventManager.onFeverStart += OnFeverStart;
        EventManager.onFeverEnd += OnFeverEnd;
        UpdateMusicSettings();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            EventManager.onFeverStart -= OnFeverStart;
            EventManager.onFeverEnd -= OnFeverEnd;
            _instance = null;
        }
    }

    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (!bgmPaused)
        {
            StepTrack(bgm, dt);
            StepTrack(specialBgm, dt);
        }

        List<int> finished = new List<int>();
        foreach (KeyValuePair<int, Track> pair in sfxChannels)
        {
            Track t = pair.Value;
            if (!t.IsPlaying)
            {
                t.delayLeft -= dt;
            }
            else if (!t.loop)
            {
                // No sound device: a one-shot effect ends on the frame after it started.
                finished.Add(pair.Key);
            }
        }
        foreach (int id in finished)
        {
            sfxChannels.Remove(id);
        }
    }

    private void StepTrack(Track t, float dt)
    {
        if (t == null)
        {
            return;
        }
        if (!t.IsPlaying)
        {
            t.delayLeft -= dt;
            return;
        }
        t.time += dt;
        if (t.fadeLeft > 0f)
        {
            t.fadeLeft = Mathf.Max(0f, t.fadeLeft - dt);
        }
    }

    private AudioClip LoadClip(string name)
    {
        AudioClip clip;
        if (!clipCache.TryGetValue(name, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(SOUND_PATH + name);
            if (clip == null)
            {
                Debug.LogWarning("AudioManager: no clip " + name);
                return null;
            }
            clipCache[name] = clip;
        }
        return clip;
    }

    private Track MakeTrack(string name, bool loop, float volume, float delay, int priority)
    {
        AudioClip clip = LoadClip(name);
        if (clip == null)
        {
            return null;
        }
        Track t = new Track();
        t.name = name;
        t.clip = clip;
        t.loop = loop;
        t.volume = volume < 0f ? 1f : volume;
        t.delayLeft = delay;
        t.priority = priority;
        t.audible = true;
        return t;
    }

    /// <summary>
    /// Reads the mute bits: SquaishPersistence when it is loaded, else its PlayerPrefs key.
    /// Muting the effects stops those that play.
    /// </summary>
    public void UpdateMusicSettings()
    {
        int mute = SquaishPersistence.Instance != null ? SquaishPersistence.Instance.AudioMute : PlayerPrefs.GetInt(KEY_AUDIO_MUTE, 0);
        bgmMuted = (mute & 1) != 0;
        sfxMuted = (mute & 2) != 0;
        if (sfxMuted)
        {
            StopSfx();
        }
    }

    /// <summary>
    /// Returns the channel id for StopSfx, or -1 when effects are muted or no channel is free. A
    /// volume below 0 means full volume. A lower priority number wins a channel when all are busy.
    /// </summary>
    public int PlaySfx(string name, float volume = -1f, float pitch = 1f, float delay = 0f, bool loop = false, int priority = COMMON_SFX_PRIORITY)
    {
        if (sfxMuted)
        {
            return -1;
        }
        if (sfxChannels.Count >= MAX_SFX_CHANNELS)
        {
            int victim = -1;
            foreach (KeyValuePair<int, Track> pair in sfxChannels)
            {
                if (pair.Value.priority >= priority && (victim < 0 || pair.Value.priority > sfxChannels[victim].priority))
                {
                    victim = pair.Key;
                }
            }
            if (victim < 0)
            {
                return -1;
            }
            sfxChannels.Remove(victim);
        }
        Track t = MakeTrack(name, loop, volume, delay, priority);
        if (t == null)
        {
            return -1;
        }
        int id = nextChannelId++;
        sfxChannels[id] = t;
        return id;
    }

    public void StopSfx()
    {
        sfxChannels.Clear();
    }

    public void StopSfx(int channel)
    {
        sfxChannels.Remove(channel);
    }

    /// <summary>
    /// Stops the ordinary effects and keeps those played with a higher priority (voices).
    /// </summary>
    public void stopCommonSfx()
    {
        List<int> common = new List<int>();
        foreach (KeyValuePair<int, Track> pair in sfxChannels)
        {
            if (pair.Value.priority >= COMMON_SFX_PRIORITY)
            {
                common.Add(pair.Key);
            }
        }
        foreach (int id in common)
        {
            sfxChannels.Remove(id);
        }
    }

    public void StopAll()
    {
        StopSfx();
        StopBgm();
        StopSpecialBgm();
    }

    public void PreloadBgm(string name)
    {
        LoadClip(name);
    }

    /// <summary>
    /// Starts the normal music track after delay seconds; when audible is false it runs silently.
    /// </summary>
    public void PlayBgm(string name, bool loop, float volume, float delay, bool audible)
    {
        bgm = MakeTrack(name, loop, volume, delay, 0);
        if (bgm != null)
        {
            bgm.audible = audible;
        }
        bgmPaused = false;
    }

    /// <summary>
    /// Starts the fever music track, as PlayBgm does for the normal one.
    /// </summary>
    public void PlaySpecialBgm(string name, bool loop, float volume, float delay, bool audible)
    {
        specialBgm = MakeTrack(name, loop, volume, delay, 0);
        if (specialBgm != null)
        {
            specialBgm.audible = audible;
        }
        bgmPaused = false;
    }

    public void StopBgm()
    {
        bgm = null;
    }

    public void StopSpecialBgm()
    {
        specialBgm = null;
    }

    public void StopAndPlayNewBgm(string name, bool loop, float volume, float delay)
    {
        StopBgm();
        StopSpecialBgm();
        PlayBgm(name, loop, volume, delay, true);
    }

    /// <summary>
    /// Replaces the music with name, its volume rising from 0 over milliseconds.
    /// </summary>
    public void FadeInBgm(string name, int milliseconds, bool loop)
    {
        StopBgm();
        StopSpecialBgm();
        PlayBgm(name, loop, 1f, 0f, true);
        if (bgm != null)
        {
            bgm.fadeTime = milliseconds / 1000f;
            bgm.fadeLeft = bgm.fadeTime;
        }
    }

    public void PauseBgm()
    {
        bgmPaused = true;
    }

    /// <summary>
    /// Continues the paused music, from its start when restart is true.
    /// </summary>
    public void ResumeBgm(bool restart)
    {
        bgmPaused = false;
        if (restart)
        {
            if (bgm != null)
            {
                bgm.time = 0f;
            }
            if (specialBgm != null)
            {
                specialBgm.time = 0f;
            }
        }
    }

    private void OnFeverStart()
    {
        if (specialBgm == null)
        {
            return;
        }
        specialBgm.audible = true;
        if (bgm != null)
        {
            bgm.audible = false;
        }
    }

    private void OnFeverEnd()
    {
        if (bgm == null)
        {
            return;
        }
        bgm.audible = true;
        if (specialBgm != null)
        {
            specialBgm.audible = false;
        }
    }
}
