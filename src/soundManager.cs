/*
 * Plays all game audio through one persistent instance. Clips are loaded from four Resources
 * folders into name lookups kept per soundManger_clipState. Background music uses bgmSource, a
 * second layered track uses bgmSource2, and a random ambient clip goes on bgmEffect every 60
 * seconds. Sound effects go into a queue that one coroutine hands out to a pool of AudioSources.
 * Mixer snapshots blend between mix states: slot 0 holds the new snapshot and slot 1 the previous
 * one. The BGM and SE on/off flags are kept in PlayerPrefs and turned off for the length of ad
 * playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System;

/// <summary>
/// Its members are used as integer keys into soundManager.clips, so each value must have a setClips
/// call before getClips is used with it.
/// </summary>
public enum soundManger_clipState
{
    SE,
    SE_PRELOAD,
    BGM,
    BGM_PRELOAD
}
public class soundManager : MonoBehaviour
{
    static readonly string bgmPrfx = "bgmDirection";
    static readonly string sePrfx = "seDirection";

    /// <summary>
    /// The numeric order must match the snapShot array set in the inspector: all, all_off, bgm_off,
    /// bgm2_on.
    /// </summary>
    public enum snapShotState
    {
        all,
        all_off,
        bgm_off,
        bgm2_on
    }
    /// <summary>
    /// A name-to-clip lookup over everything loaded from one Resources folder.
    /// </summary>
    public class audioClips
    {
        public Dictionary<string, int> index = new Dictionary<string, int>();
        public AudioClip[] clips;

        public audioClips(string resouceFolderName)
        {
            clips = Resources.LoadAll<AudioClip>(resouceFolderName);
            if (clips.Length == 0) Debug.LogError(resouceFolderName + "というファイル名はResoucesに存在しないよ");
            for (int i = 0; i < clips.Length; i++)
            {
                // If two clips share a name, the later index overwrites the earlier one, so only
                // that clip can be reached by name.
                index[clips[i].name] = i;
            }
        }

        public int lenth()
        {
            return clips.Length;
        }
        public bool hasName(string souceName)
        {
            return index.ContainsKey(souceName);
        }
        public AudioClip getSouce(string souceName)
        {
            if (!index.ContainsKey(souceName))
            {
                // Unknown names give null rather than throwing; callers fall back to the other
                // folder on null.
                return null;
            }
            else
            {
                return clips[index[souceName]];
            }
        }

    }

    static readonly string defaultBgmName = "default_forest";
    public static soundManager instance { get; private set; }

    public AudioMixer Mixer;
    public AudioMixerSnapshot[] snapShot;
    AudioMixerSnapshot[] currentSnapshots = new AudioMixerSnapshot[2];
    /// <summary>
    /// A weight of 1 on slot 0 and 0 on slot 1, so each transition ends fully on the snapshot just
    /// placed in slot 0.
    /// </summary>
    float[] directionWeights = new float[] { 1.0f, 0.0f };
    string currentBgm = string.Empty;
    string nowPlayBgm2 = string.Empty;


    public AudioSource bgmSource;
    public AudioSource bgmEffect;
    public AudioSource bgmSource2;
    public AudioSource[] seSources;
    public string[] bgmEffectSouceName;//ブルームとか
    public bool onBgm { get; private set; }
    public bool onSe { get; private set; }

    Coroutine playBgm2Coroutine;
    Coroutine playEffectCoroutine;
    WaitForSeconds bgmEffectWaitTime = new WaitForSeconds(60);

    List<AudioClip> seQueue = new List<AudioClip>();
    bool isLoopSeCorutine;

    /// <summary>
    /// Set by the ad callback and handled in Update, so the mixer changes run in Update and not
    /// inside the ad event.
    /// </summary>
    bool stopAllSoundForAdmob;
    bool startAllSoundForAdmob;
    /// <summary>
    /// The BGM and SE flags as they were before the ad, restored when the ad has closed.
    /// </summary>
    bool admobBgm;
    bool admobSe;


    public Dictionary<int,audioClips> clips = new Dictionary<int, audioClips>();

    public void setClips(soundManger_clipState type, string folderName)
    {
        clips[(int)type] = new audioClips(folderName);
    }
    public audioClips getClips(soundManger_clipState type)
    {
        return clips[(int)type];
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            // A second instance returns here before loading clips or subscribing to ad events, so
            // only the surviving instance holds listeners.
            return;
        }
        setClips(soundManger_clipState.SE, "sound/SE");
        setClips(soundManger_clipState.SE_PRELOAD, "sound/SE_preload");
        setClips(soundManger_clipState.BGM, "sound/BGM");
        setClips(soundManger_clipState.BGM_PRELOAD, "sound/BGM_preload");



        // A missing key means the option was never saved, and it defaults to on; values are stored
        // as 1 for on and 0 for off.
        if (PlayerPrefs.HasKey(bgmPrfx))
        {
            onBgm = PlayerPrefs.GetInt(bgmPrfx) == 1;
        }
        else
        {
            onBgm = true;
        }
        if (PlayerPrefs.HasKey(sePrfx))
        {
            onSe = PlayerPrefs.GetInt(sePrfx) == 1;
        }
        else
        {
            onSe = true;
        }
        // Only slot 0 is set here; the first transition copies it into slot 1 before blending.
        currentSnapshots[0] = onBgm ? getSnapShot(snapShotState.all) : getSnapShot(snapShotState.bgm_off);
        currentBgm = defaultBgmName;
        PlayBgm(defaultBgmName, soundManger_clipState.BGM_PRELOAD);


        admobManager.instance.admobEvent.AddListener(admobEvent);

        StartCoroutine(bgmEffectLoop());

    }

    void Start()
    {
        PlaySe("hyoushigi", soundManger_clipState.SE);
    }
    void OnApplicationPause(bool isPause)
    {

        if (!isPause && gameManager.instance.closeToOpenSeconds > 300)
        {
            PlaySe("hyoushigi", soundManger_clipState.SE);
        }
        else if (isPause)
        {
            StopSe("hyoushigi");
        }
    }
    void Update()//admob広告の時
    {
        if (stopAllSoundForAdmob)
        {
            //admobの方が来る時にsnapshot変えたら
            admobBgm = onBgm;
            admobSe = onSe;
            if (admobBgm)
            {
                onBgm = false;
            }
            if (admobSe)
            {
                onSe = false;
            }
            // snapShotDirection also writes these off values to PlayerPrefs, so the saved options
            // stay off until the closed event runs the restore below.
            snapShotDirection(onSe, onBgm);

            stopAllSoundForAdmob = false;
        }
        if (startAllSoundForAdmob)
        {
            snapShotDirection(admobSe, admobBgm);
            startAllSoundForAdmob = false;
        }
    }

    void admobEvent(admob_type type, admob_state state)
    {
        // Both the video and the all ad types are treated the same: closing mutes, closed
        // restores.
        if ((type == admob_type.video && state == admob_state.closing) || (type == admob_type.all && state == admob_state.closing))
        {
            stopAllSoundForAdmob = true;
        }
        else if ((type == admob_type.video && state == admob_state.closed) || (type == admob_type.all && state == admob_state.closed))
        {
            startAllSoundForAdmob = true;
        }
    }


    //BGM------------------------------------------------------------------
    public void Play(string name, soundManger_clipState state)
    {
        if (state == soundManger_clipState.BGM || state == soundManger_clipState.BGM_PRELOAD)
        {
            PlayBgm(name, state);

        }
        else if (state == soundManger_clipState.SE || state == soundManger_clipState.SE_PRELOAD)
        {
            PlaySe(name, state);
        }
    }


    IEnumerator bgmEffectLoop()
    {
        while (true)
        {
            yield return bgmEffectWaitTime;
            // Skipped while BGM is off; the source name is picked at random from the inspector
            // list on each 60 second tick.
            if (onBgm) PlayBgmEffect(bgmEffectSouceName[UnityEngine.Random.Range(0, bgmEffectSouceName.Length)], soundManger_clipState.BGM);
        }
    }

    public void PlayBgm(string name, soundManger_clipState state)
    {

        if (bgmSource.clip != null)
        {
            // A request for the track already loaded does nothing, so playback is not restarted;
            // StopBgm clears the clip so the same name can start again.
            if (bgmSource.clip.name == name) return;
        }
        var clip = getBgm(name, state);
        // getBgm gives null while BGM is off, so with music disabled the current track is left in
        // place.
        if (clip == null) return;
        // Changing to any track other than the default stops the ambient effect clip.
        if (defaultBgmName != name) StopBgmEffect();
        bgmSource.Stop();
        bgmSource.clip = clip;
        bgmSource.Play();
        currentBgm = bgmSource.clip.name;
    }

    public AudioClip getBgm(string name, soundManger_clipState state)
    {
        if (!onBgm) return null;
        var clip = getClips(state).getSouce(name);
        if (clip == null)
        {
            // Looks in the other BGM folder, for example a BGM request for a name found only under
            // BGM_PRELOAD; the error below is logged even when this fallback finds the clip.
            clip = getClips(state == soundManger_clipState.BGM ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM).getSouce(name);
            Debug.LogError((state == soundManger_clipState.BGM ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM).ToString() + " 用のサウンドを参照してるよ");
        }
        if (clip == null) Debug.LogError(name + " は " + state.ToString() + " にないよ");
        return clip;


    }
    public void StopBgm()
    {
        if (bgmSource.clip == null) return;
        bgmSource.Stop();
        // Frees the clip's sample data as well as stopping it.
        bgmSource.clip.UnloadAudioData();
        bgmSource.clip = null;
        currentBgm = string.Empty;
    }



    public void PlayBgm2(string name, soundManger_clipState state)
    {
        var clip = getBgm(name, state);
        if (clip == null) return;
        // A pending fade-out from StopBgm2 is cancelled and its clip cleared, so the name check
        // below treats the request as new and playback starts again.
        if (playBgm2Coroutine != null)
        {
            StopCoroutine(playBgm2Coroutine);
            nowPlayBgm2 = string.Empty;
            bgmSource2.clip = null;
            playBgm2Coroutine = null;
        }
        if (nowPlayBgm2 != name)
        {
            if (bgmSource2.clip != null)
            {
                bgmSource2.Stop();
            }
            bgmSource2.clip = clip;
            bgmSource2.Play();
        }
        // Moves to the bgm2_on snapshot over one second, whether or not the clip changed.
        PlayBgm2Direction(true, 1);
        nowPlayBgm2 = name;
    }

    public void StopBgm2()
    {
        //goalDataとかのbgm音声の時
        var fadeTime = 3f;
        PlayBgm2Direction(false, fadeTime);
        // The clip is released only after the 3 second snapshot fade, so it keeps sounding while
        // it fades out; PlayBgm2 cancels this if it is called in the meantime.
        playBgm2Coroutine = StartCoroutine(delay(fadeTime, () =>
        {
            nowPlayBgm2 = string.Empty;
            if (bgmSource2.clip != null)
            {
                bgmSource2.Stop();
                bgmSource2.clip.UnloadAudioData();
            }
            bgmSource2.clip = null;
            playBgm2Coroutine = null;
        }));
    }

    void PlayBgm2Direction(bool isOn, float changeSpeed = 1)
    {
        // The outgoing snapshot moves to slot 1 so TransitionToSnapshots blends from it with
        // weight 0.
        currentSnapshots[1] = currentSnapshots[0];
        if (isOn)
        {
            currentSnapshots[0] = getSnapShot(snapShotState.bgm2_on);
        }
        else
        {
            currentSnapshots[0] = getSnapShot(snapShotState.all);
        }
        Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, changeSpeed);
    }


    public void PlayBgmEffect(string name, soundManger_clipState state)
    {
        var clip = getBgm(name, state);
        // Asking for the clip already loaded does nothing, which leaves an ambient clip that is
        // playing uninterrupted.
        if (bgmEffect.clip == clip || clip == null) return;
        if (playEffectCoroutine != null)
        {
            StopCoroutine(playEffectCoroutine);
        }
        bgmEffect.Stop();
        bgmEffect.clip = clip;
        // Only clips requested as BGM are unloaded and cleared once their length has passed;
        // preload clips stay loaded.
        if (state == soundManger_clipState.BGM) playEffectCoroutine = StartCoroutine(delay(bgmEffect.clip.length, () =>
        {
            bgmEffect.clip.UnloadAudioData();
            bgmEffect.clip = null;

        }));
        bgmEffect.Play();
    }
    public void StopBgmEffect()
    {
        if (playEffectCoroutine != null)
        {
            StopCoroutine(playEffectCoroutine);
        }
        bgmEffect.Stop();
        if (bgmEffect.clip != null) bgmEffect.clip.UnloadAudioData();
        bgmEffect.clip = null;
        playEffectCoroutine = null;
    }

    //SE-----------------------------------------------
    public void PlaySe(string name, soundManger_clipState state)
    {
        if (!onSe) return;
        var clip = getClips(state).getSouce(name);
        if (clip == null)
        {
            // Falls back to the other SE folder, logging an error even when the fallback finds the
            // clip.
            clip = getClips(state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.SE_PRELOAD).getSouce(name);
            Debug.LogError((state == soundManger_clipState.SE_PRELOAD ? soundManger_clipState.SE : soundManger_clipState.SE_PRELOAD).ToString() + " 用のサウンドを参照してるよ");
        }
        if (clip == null)
        {
            Debug.LogError(name + " は " + state.ToString() + " にないよ");
            return;
        }
        seQueue.Add(clip);

        // Only one drain coroutine runs at a time; later calls just add to the queue.
        if (isLoopSeCorutine) return;
        isLoopSeCorutine = true;
        // The state of the call that starts the loop decides, for every queued clip, whether it is
        // unloaded after playing.
        StartCoroutine(PlaySe(state));
    }

    IEnumerator PlaySe(soundManger_clipState state)
    {
        while (true)
        {
            // At most one queued clip starts per frame, on the first source that is not playing;
            // when every source is busy the clip waits for a later frame.
            for (int i = 0; i < seSources.Length; i++)
            {
                if (!seSources[i].isPlaying)
                {
                    seSources[i].clip = seQueue[0];

                    if (state == soundManger_clipState.SE) StartCoroutine(delay(seSources[i].clip.length, () =>
                     {
                         if (seSources[i].clip != null)
                         {
                             seSources[i].clip.UnloadAudioData();
                         }
                     }));

                    seSources[i].Play();
                    seQueue.RemoveAt(0);
                    break;
                }
            }
            // Turning SE off empties the queue, and the loop ends so the next PlaySe can start a
            // new one.
            if (seQueue.Count == 0 || !onSe)
            {
                seQueue.Clear();
                isLoopSeCorutine = false;
                yield break;
            }

            yield return null;
        }

    }
    public void StopAllSe()
    {
        seQueue.Clear();
        for (int i = 0; i < seSources.Length; i++)
        {
            if (seSources[i].clip == null) continue;
            seSources[i].Stop();
            seSources[i].clip.UnloadAudioData();
            seSources[i].clip = null;
        }
    }
    public void StopSe(string name)
    {
        for (int i = 0; i < seSources.Length; i++)
        {
            // Every source holding a clip with this name is stopped and released, not only the
            // first.
            if (seSources[i].clip == null || (seSources[i].clip != null && seSources[i].clip.name != name)) continue;
            seSources[i].Stop();
            seSources[i].clip.UnloadAudioData();
            seSources[i].clip = null;
        }
    }

    //ミキサー
    public void snapShotDirection(bool onSe, bool onBgm)
    {
        this.onSe = onSe;
        this.onBgm = onBgm;
        // Turning BGM on restarts currentBgm, from the preload folder when it is the default
        // track; PlayBgm returns at once if that clip is still loaded.
        if (onBgm)
        {
            PlayBgm(currentBgm, currentBgm == defaultBgmName ? soundManger_clipState.BGM_PRELOAD : soundManger_clipState.BGM);
        }
        if (!onSe)
        {
            StopAllSe();
        }
        // With BGM on this blends to the all snapshot, otherwise to bgm_off, over 1.5 seconds; the
        // BGM source itself is not stopped here.
        _snapShotDirection(getSnapShot(snapShotState.bgm_off), onBgm);
        PlayerPrefs.SetInt(sePrfx, onSe ? 1 : 0);
        PlayerPrefs.SetInt(bgmPrfx, onBgm ? 1 : 0);
    }

    void _snapShotDirection(AudioMixerSnapshot targesnapshots, bool isOnBgm, float changeSpeed = 1.5f)
    {
        currentSnapshots[1] = currentSnapshots[0];
        if (isOnBgm)
        {
            currentSnapshots[0] = getSnapShot(snapShotState.all);
        }
        else
        {
            currentSnapshots[0] = targesnapshots;
        }

        Mixer.TransitionToSnapshots(currentSnapshots, directionWeights, changeSpeed);
    }

    AudioMixerSnapshot getSnapShot(snapShotState target)
    {
        // Throws if the inspector array is shorter than the enum value.
        return snapShot[(int)target];
    }


    IEnumerator delay(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }

    public readonly int special_bgm_story = 20;
    public readonly int special_bgm_end_pageCount = 33;
    public readonly int special_bgm_change_pageCount = 63;

}
