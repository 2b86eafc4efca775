/*
 * Plays background music on two AudioSources and crossfades between them. Each frame Update picks
 * the music set to play, with an active road event first, then pursuit while the player car's
 * siren is on, else normal music; when the set changes, it starts a crossfade and can restore a
 * saved clip and time. LateUpdate's ProcessBgm keeps slot 0 playing, advances the crossfade, ramps
 * the volume, starts a new fade near a clip's end and sets pitch from the player car's speed. Slot
 * 0 is the audible source and slot 1 the incoming one, and FinishBgmCrossFade swaps them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MusicManager : SingletonMonoBehaviour<MusicManager>
{
    /// <summary>
    /// Multiplied by the static musicVolume to give the volume the sources use.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float customMusicVolume = 1f;

    #region Music

    [Serializable]
    public class MusicData
    {
        /// <summary>
        /// When true, the clip and time on slot 0 are stored on leaving this set and restored on
        /// returning to it.
        /// </summary>
        public bool                 savePosition;
        public List<AudioClip>      clips = new List<AudioClip>();
        /// <summary>
        /// Seconds a crossfade lasts; it also sets the speed of the volume ramp.
        /// </summary>
        public float                crossFadeTime = 0.3f;
    }

    [SerializeField]
    private MusicData normalMusic = new MusicData ();

    [SerializeField]
    private MusicData pursuitMusic = new MusicData ();
    
    [SerializeField]
    private MusicData broccoliMusic = new MusicData ();

    [SerializeField]
    private MusicData ufoMusic = new MusicData();

    #endregion


    [SerializeField]
    private AnimationCurve playerCarSpeedToPitch = new AnimationCurve ();
    [SerializeField]
    private AnimationCurve playerCarSpeedToPitchPursuit = new AnimationCurve ();
    /// <summary>
    /// Speed fed to the pitch curves whenever GamePlay.state is not PlayingGame.
    /// </summary>
    [SerializeField]
    public float playerCarSpeedToPitchForNotPlayingState = 210.0f;

    /// <summary>
    /// A non-null clip on slot 1 marks a crossfade in progress; FinishBgmCrossFade clears it.
    /// </summary>
    private AudioSource[] bgmAudioSource = new AudioSource[2];

    /// <summary>
    /// Clips not yet played in the current pass of the current set; draws remove them.
    /// </summary>
    private List<AudioClip> bgmAudioClipPool;

    /// <summary>
    /// Seconds left in the running crossfade.
    /// </summary>
    private float bgmFadeTimer = 0f;

    /// <summary>
    /// True only while pursuitMusic is current; it picks the pursuit pitch curve.
    /// </summary>
    private bool isSecondBgmEnable = false;


    /// <summary>
    /// Keyed by MusicData reference, one saved clip and time per set.
    /// </summary>
    private Dictionary<MusicData, Tuple<AudioClip, float>> audioPositions =
        new Dictionary<MusicData, Tuple<AudioClip, float>> ();

    private AudioClip bgmClipCached = null;

    private float bgmPlaybackTimeCached;

    /// <summary>
    /// Maps a road-event manager type to its music set; NeedMusic returns the first entry it finds
    /// active in roadEventStates.
    /// </summary>
    private Dictionary<Type, MusicData> roadEventMusic;
    private Dictionary<Type, bool> roadEventStates = new Dictionary<Type, bool> ();

    private MusicData currentMusic;


    /// <summary>
    /// Static, so the setting survives without an instance and before one exists.
    /// </summary>
    private static bool _isMusicEnable = true;
    private static float _musicVolume = 1f;

    /// <summary>
    /// The setter mutes or unmutes both sources and writes the value to PlayerProfile when they
    /// exist.
    /// </summary>
    public static bool IsMusicEnable
    {
        get { return _isMusicEnable; }
        set
        {
            _isMusicEnable = value;
            if (instance)
            {
                instance.bgmAudioSource[0].mute = !value;
                instance.bgmAudioSource[1].mute = !value;
            }
            if (PlayerProfile.instance)
            {
                PlayerProfile.instance.Music = _isMusicEnable;
            }
        }
    }

    public static float musicVolume
    {
        get { return _musicVolume; }
        set { _musicVolume = value; }
    }

    /// <summary>
    /// For example musicVolume 0.5 and customMusicVolume 0.8 give 0.4.
    /// </summary>
    private float resultMusicVolume
    {
        get { return _musicVolume*customMusicVolume; }
    }

    private float bgmCrossFadeTime
    {
        get { return currentMusic.crossFadeTime; }
    }

    /// <summary>
    /// currentMusic must be set here because OnEnable fills the clip pool from it.
    /// </summary>
    protected void Awake ()
    {
        this.currentMusic = normalMusic;
        this.roadEventMusic = new Dictionary<Type, MusicData> {
            { typeof (BigDonutRoadEventManager), broccoliMusic },
            { typeof (UfoRoadEventManager), ufoMusic }
        };
    }

    /// <summary>
    /// Each source sits on its own child object and loop is off, so ProcessBgm draws the next clip
    /// when one ends.
    /// </summary>
    protected override void OnEnable ()
    {
        base.OnEnable ();

        for (int i = 0; i < bgmAudioSource.Length; i++)
        {
            // Sources are created on each enable; those of an earlier enable are destroyed first.
            if (bgmAudioSource[i] != null)
            {
                Destroy(bgmAudioSource[i].gameObject);
            }
            GameObject go = new GameObject ("bgm", typeof(AudioSource));
            go.transform.parent = transform;

            this.bgmAudioSource[i] = go.GetComponent<AudioSource> ();
            this.bgmAudioSource[i].loop = false;
            this.bgmAudioSource[i].playOnAwake = false;
            this.bgmAudioSource[i].spatialBlend = 0f;

            this.UpdateBgmAudioClipPool ();
        }

        // Applying the saved setting here also mutes the new sources if music is off.
        if (PlayerProfile.instance)
        {
            IsMusicEnable = PlayerProfile.instance.Music;
        }
    }

    private MusicData NeedMusic ()
    {
        foreach (var e in roadEventMusic)
        {
            if (roadEventStates.ContainsKey (e.Key) && roadEventStates[e.Key])
            {
                return e.Value;
            }
        }

        if (GamePlay.playerCar && GamePlay.playerCar.siren)
        {
            return pursuitMusic;
        }
        return normalMusic;
    }

    /// <summary>
    /// On a set change, the pool is rebuilt before the crossfade so that slot 1 gets its first clip
    /// from the new set.
    /// </summary>
    protected void Update ()
    {
        MusicData nedeedMusic = NeedMusic();
        if (currentMusic != nedeedMusic)
        {
            if (currentMusic.savePosition)
            {
                // Saves slot 0, the audible source, before the switch.
                audioPositions[ currentMusic ] = new Tuple<AudioClip, float>(bgmAudioSource[ 0 ].clip, bgmAudioSource[ 0 ].time);
            }
            currentMusic = nedeedMusic;
            isSecondBgmEnable = currentMusic == pursuitMusic;
            UpdateBgmAudioClipPool ();
            StartBgmCrossFade ( bgmCrossFadeTime );

            if (currentMusic.savePosition && audioPositions.ContainsKey( currentMusic ))
            {
                // Applied after StartBgmCrossFade so the restored clip and time overwrite the
                // random clip it chose. Another clip stops the source, so it is played again
                // before the time is set.
                bgmAudioSource[ 1 ].clip = audioPositions[ currentMusic ]._1;
                bgmAudioSource[ 1 ].Play ();
                bgmAudioSource[ 1 ].time = audioPositions[ currentMusic ]._2;
            }
        }
    }

    protected void LateUpdate ()
    {
        ProcessBgm ();
    }

    private void ProcessBgm ()
    {
        // Also fires on the first frame, when slot 0 has no clip yet; a new clip starts at full
        // volume.
        if (!bgmAudioSource[0].isPlaying)
        {
            bgmAudioSource[0].clip = GetNextBgmAudioClip ();
            bgmAudioSource[0].volume = resultMusicVolume;

            bgmAudioSource[0].Play ();
        }

        // Example: crossFadeTime 0.3 and 0.15 s left give pos 0.5, so each source plays at half
        // the target volume.
        if (bgmAudioSource[0].clip != null && bgmAudioSource[1].clip != null)
        {
            bgmFadeTimer -= Time.deltaTime;
            if (bgmFadeTimer <= 0f)
            {
                FinishBgmCrossFade ();
            }
            else
            {
                float pos = bgmFadeTimer/bgmCrossFadeTime;
                bgmAudioSource[0].volume = pos*resultMusicVolume;
                bgmAudioSource[1].volume = (1f - pos)*resultMusicVolume;
            }
        }
        else if (!Mathf.Approximately (bgmAudioSource[0].volume, resultMusicVolume))
        {
            // fading
            float delta = bgmAudioSource[0].volume > resultMusicVolume ? -1f : 1f;
            // Moves the volume toward the target at full range per fade time, for example 1 per
            // 0.3 s, and stops at the target.
            float bgmVolume = delta*Time.deltaTime/bgmCrossFadeTime;
            bgmAudioSource[0].volume = delta > 0f ? Mathf.Min(bgmAudioSource[0].volume + bgmVolume, resultMusicVolume) : Mathf.Max(bgmAudioSource[0].volume + bgmVolume, resultMusicVolume);
        }

        // Near the end of a clip a fade starts for the time left, so it ends with the clip; for
        // example a 120 s clip at 119.8 s with a 0.3 s fade time gets a 0.2 s fade.
        if (bgmAudioSource[0].clip && !bgmAudioSource[1].clip
            && bgmAudioSource[0].time > bgmAudioSource[0].clip.length - bgmCrossFadeTime)
        {

            StartBgmCrossFade (bgmAudioSource[0].clip.length - bgmAudioSource[0].time);
        }

        if (GamePlay.playerCar)
        {
            float newPitch = 1f;
            // Both sources get the same pitch; outside PlayingGame a fixed speed is used.
            float speed = GamePlay.state == GamePlay.State.PlayingGame ? GamePlay.playerCar.SpeedInKmH : playerCarSpeedToPitchForNotPlayingState;
            if (playerCarSpeedToPitch != null && !isSecondBgmEnable)
            {
                newPitch = playerCarSpeedToPitch.Evaluate(speed);
            }
            else if (playerCarSpeedToPitchPursuit != null && isSecondBgmEnable)
            {
                newPitch = playerCarSpeedToPitchPursuit.Evaluate(speed);
            }

            bgmAudioSource[0].pitch = newPitch;
            bgmAudioSource[1].pitch = newPitch;
        }
    }

    /// <summary>
    /// Draws a random clip without repeats until the pool is empty, then refills it from the set;
    /// returns null if the set has no clips.
    /// </summary>
    private AudioClip GetNextBgmAudioClip ()
    {
        if (bgmAudioClipPool.Count == 0)
        {
            // lazy init
            UpdateBgmAudioClipPool ();
        }

        AudioClip result = null;
        if (bgmAudioClipPool.Count > 0)
        {
            int index = UnityEngine.Random.Range (0, bgmAudioClipPool.Count);

            result = bgmAudioClipPool[ index ];
            bgmAudioClipPool.RemoveAt (index);
        }

        return result;
    }

    private void UpdateBgmAudioClipPool ()
    {
        // The copy lets draws remove clips without touching the serialized list.
        bgmAudioClipPool = new List<AudioClip> (currentMusic.clips);
    }

    /// <summary>
    /// The incoming clip starts from its beginning at zero volume; ProcessBgm raises it while slot
    /// 0 fades out.
    /// </summary>
    private void StartBgmCrossFade (float fadeTime)
    {
        bgmFadeTimer = fadeTime;

        bgmAudioSource[1].clip = GetNextBgmAudioClip ();
        bgmAudioSource[1].time = 0f;
        bgmAudioSource[1].volume = 0f;

        bgmAudioSource[1].Play ();
    }

    /// <summary>
    /// After the swap, the incoming source becomes slot 0; stopping the old one and clearing its
    /// clip ends the crossfade branch in ProcessBgm.
    /// </summary>
    private void FinishBgmCrossFade ()
    {
        bgmFadeTimer = 0f;
        AudioSource swap = bgmAudioSource[0];
        bgmAudioSource[0] = bgmAudioSource[1];
        bgmAudioSource[1] = swap;

        bgmAudioSource[0].volume = resultMusicVolume;
        bgmAudioSource[1].volume = 0f;

        bgmAudioSource[1].Stop ();
        bgmAudioSource[1].clip = null;
    }

    /// <summary>
    /// State is keyed by runtime type, so only types listed in roadEventMusic change the music.
    /// </summary>
    public static void StartMusicRoadEvent(RoadEventManagerAbstract mng)
    {
        if (instance)
        {
            instance.roadEventStates[mng.GetType()] = true;
        }
    }

    public static void StopMusicRoadEvent(RoadEventManagerAbstract mng)
    {
        if (instance)
        {
            instance.roadEventStates[mng.GetType()] = false;
        }
    }
}
