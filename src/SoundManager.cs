/*
 * Central audio player built on CriAtom sources for BGM, SE, live tap SE and voice, reached
 * through a static Instance set in Start. Start registers the built-in cue sheet, applies volumes
 * from the player's options, sets voice priorities, marks itself ready and measures output latency
 * in a coroutine. PlayBGM swaps cue sheets when the track changes, leaving the built-in sheet
 * loaded, and restarts playback. The Time property then reports that playback's position,
 * corrected for latency, cached per frame and never decreasing. Voice playback can load a cue
 * sheet first and unload it once the voice stops.
 */
using System.Collections;
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using Candlelight;
using Donuts;
using Donuts.Common;

/// <summary>
/// サウンド関連を司る
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// キュー内に含まれているBGMのデフォルト値
    /// </summary>
    const string BuiltInBGM = "bgm_001";

    /// <summary>
    /// BGM再生プライオリティ
    /// </summary>
    const int BgmPriority = 200;

    /// <summary>
    /// SE再生プライオリティ
    /// </summary>
    const int SePriority = 100; 

    #region inspector
    [SerializeField]
    CriAtomSource bgm;
    [SerializeField]
    CriAtomSource se;
    [SerializeField]
    CriAtomSource tapSe;
    [SerializeField]
    CriAtomSource voice;
    #endregion

    /// <summary>
    /// Handle of the latest BGM play. Time reads from it, so Time is only meaningful after PlayBGM.
    /// </summary>
    CriAtomExPlayback playback;

    /// <summary>
    /// Assigned in Start, so it is unset until Start has run.
    /// </summary>
    public static SoundManager Instance { get; private set; }

    public string CurrentBgm { get; private set; }

    /// <summary>
    /// サウンドが再生中かどうか
    /// </summary>
    public bool IsPlaying { get; private set; }

    /// <summary>
    /// サウンドの読みこみが完了したかどうか
    /// </summary>
    public bool IsReady { get; private set; }

    #region プロパティ
    /// <summary>
    /// 再生時間
    /// </summary>
	public float Time
    {
        get
        {
            // Caching by frame count keeps every read within one frame consistent.
            int f = UnityEngine.Time.frameCount;
            if (f != currentFrame)
            {
                // Playback time is in milliseconds. For example, 1500 ms with 16 ms latency gives
                // 1.484 s. Max keeps Time from going backwards until PlayBGM or StopBGM resets
                // currentTime to 0.
                float t = (playback.GetTimeSyncedWithAudio() - latency) * 0.001f;
                currentTime = Mathf.Max(currentTime, t);
                currentFrame = f;
            }
            return currentTime;
        }
    }
    float currentTime;
    int currentFrame;

    /// <summary>
    /// サウンドが終わったかどうか
    /// </summary>
    public bool IsFinished
    {
        get
        {
            // Requires IsPlaying, so a paused or stopped BGM never counts as finished.
            return IsPlaying && bgm.status == CriAtomSource.Status.PlayEnd;
        }
    }

    /// <summary>
    /// 音声出力の遅延時間 (ms)
    /// </summary>
    public uint Latency
    {
        get { return latency; }
        set { latency = value; }
    }
    /// <summary>
    /// Holds 16 ms until getLatency replaces it with the estimated value.
    /// </summary>
    uint latency = 16;
    #endregion

    /// <summary>
    /// Remembered volumes for tracks whose names start with "bgm" and for all other tracks. They
    /// are written by SetAllVolumes and applied whenever PlayBGM restarts playback.
    /// </summary>
    float normalBgmVolume = 1;
    float liveBgmVolume = 1; 

    public void Start()
    {
        Instance = this;
        // The built-in sheet stays registered; PlayBGM neither unloads nor reloads it.
        CriAtom.AddCueSheet(null, "BuiltIn.acb", "BuiltIn.awb", null);
        // Needs Player.Instance to exist by the time this Start runs.
        SetAllVolumes(Player.Instance.Option);
        bgm.player.SetVoicePriority(BgmPriority);
        se.player.SetVoicePriority(SePriority);
        IsReady = true;
        StartCoroutine(getLatency());
    }

    /// <summary>
    /// 再生環境の遅延時間を取得
    /// </summary>
    /// <returns></returns>
    IEnumerator getLatency()
    {
        // Polls once per frame until the estimator reports Done, then stores the estimate and
        // shuts the module down.
        CriAtomExLatencyEstimator.InitializeModule();
        while (CriAtomExLatencyEstimator.GetCurrentInfo().status != CriAtomExLatencyEstimator.Status.Done)
        {
            yield return null;
        }
        latency = CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency;
        Debug.Log("Latency: " + latency);
        CriAtomExLatencyEstimator.FinalizeModule();
    }

    public void PlayBGM(BgmID id)
    {
        // Title and JackBoss both map to the built-in track. Ids not listed here play nothing.
        switch (id)
        {
            case BgmID.Title:
                PlayBGM(BuiltInBGM);
                break;
            case BgmID.Credit:
                PlayBGM("bgm_002");
                break;
            case BgmID.MyPage:
                PlayBGM("bgm_003");
                break;
            case BgmID.UserBattle:
                PlayBGM("bgm_012");
                break;
            case BgmID.PvP:
                PlayBGM("bgm_013");
                break;
            case BgmID.PvPRareBoss:
                PlayBGM("bgm_014");
                break;
            case BgmID.Jack:
                PlayBGM("bgm_032");
                break;
            case BgmID.JackUser:
                PlayBGM("bgm_011");
                break;
            case BgmID.JackBoss:
                PlayBGM(BuiltInBGM);
                break;
            case BgmID.PerforMatch:
                PlayBGM("bgm_system_001");
                break;
            case BgmID.PerforMatchBattle:
                PlayBGM("bgm_system_002");
                break;
            case BgmID.NextNumberLiveOffVocal:
                PlayBGM("bgm_system_003");
                break;
        }
    }
    #region BGM制御
    /// <summary>
    /// BGMを再生する
    /// </summary>
    /// <param name="name"></param>
    /// <param name="loop"></param>
    /// <param name="startTime"></param>
    public void PlayBGM(string name, bool loop = false, float startTime = 0)
    {
        bgm.loop = loop;
        // A ".caf" extension is stripped, so both spellings name the same cue.
        name = name.Replace(".caf", string.Empty);
        // If the same track is still playing, playback is not restarted; only the loop flag and
        // CurrentBgm are updated.
        if (CurrentBgm != name || !IsPlaying)
        {
            if (CurrentBgm != name)
            {
                // Cue sheets are named after their track: the old track's sheet is unloaded and
                // the new track's sheet is loaded, except for the built-in sheet.
                if (CurrentBgm != BuiltInBGM)
                {
                    UnLoadCue(CurrentBgm);
                }
                if (name != BuiltInBGM)
                {
                    LoadCue(name);
                }
            }
            // Names starting with "bgm" use the normal BGM volume; other names use the live
            // volume.
            bgm.volume = name.StartsWith("bgm") ? normalBgmVolume : liveBgmVolume;
            // Seconds are converted to milliseconds, so 2.5 becomes 2500.
            bgm.startTime = (int)(startTime * 1000);
            bgm.Pause(false);
            bgm.Stop();
            bgm.player.Loop(loop);
            playback = bgm.Play(name);
            // Reset so that the never-decreasing Time starts again from the new track.
            currentTime = 0;
            IsPlaying = true;
        }
        CurrentBgm = name;
    }

    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="name"></param>
    /// <param name="stopPrev"></param>
    /// <param name="startTime">秒</param>
    public void PlaySE(string name, bool stopPrev = false, float startTime = 0.0f)
    {
        if (stopPrev) se.Stop();
        se.startTime = (int)(startTime * 1000);
        se.Play(name);
    }

    public void PlaySE(SE name, bool stopPrev = false, float startTime = 0.0f)
    {
        // The enum value is formatted to three digits, so 7 becomes "se_007".
        PlaySE("se_" + ((int)name).ToString("000"), stopPrev, startTime);
    }

    /// <summary>
    /// SE再生 (delay秒後)
    /// </summary>
    public void PlaySE(SE name, float delay)
    {
        if (delay <= 0f)
        {
            PlaySE(name);
            return;
        }
        // Otherwise, the same call runs after delay seconds in a coroutine on this object.
        StartCoroutine(GameUtility.WaitSeconds(() => PlaySE(name), delay));
    }

    public void PlayLiveTapSE(string name)
    {
        // Nothing is played when the tap volume is 0.
        if (tapSe.volume == 0) return;
        tapSe.Play(name);
    }

    /// <summary>
    /// 再生を一時停止
    /// </summary>
    public void Pause()
    {
        IsPlaying = false;
        bgm.Pause(true);
    }

    /// <summary>
    /// 再生再開
    /// </summary>
    public void Unpause()
    {
        IsPlaying = true;
        bgm.Pause(false);
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void StopBGM()
    {
        IsPlaying = false;
        currentTime = 0;
        bgm.Stop();
    }

    /// <summary>
    /// SE再生中止
    /// </summary>
    public void StopSE() => se.Stop();
    #endregion

    #region cue台ロード
    /// <summary>
    /// encode
    /// </summary>
    /// <param name="cue"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    string cueToString(CueSheet cue, int id = -1)
    {
        // For example, a sheet whose ToString is "voice" with id 5 gives "voice_005"; an id of -1
        // leaves the name bare.
        var str = cue.ToString();
        if (id != -1)
        {
            str += "_" + id.ToString("000");
        }
        return str;
    }

    public void LoadCue(CueSheet cue, int id = -1) => LoadCue(cueToString(cue, id));

    public CriAtomExAcb LoadCue(string cue)
    {
        // The .acb path comes from ResourceManager, and no .awb file is passed.
        var path = ResourceManager.Instance.GetFilePath(cue + ".acb");
        var cueSheet = CriAtom.AddCueSheet(null, path, null);
        return cueSheet.acb;
    }

    public void UnLoadCue(CueSheet cue, int id = -1) => UnLoadCue(cueToString(cue, id));

    public void UnLoadCue(string cue) => CriAtom.RemoveCueSheet(cue);
    #endregion

    #region voice制御
    //////////////// Voice 制御 ////////////
    public void PlayVoice(string name, Action callback = null)
    {
        // Stopping first means only one voice plays at a time.
        voice.Stop();
        voice.Play(name);
        if (callback != null)
        {
            StartCoroutine(checkVoiceFinish(callback));
        }
    }

    public void StopVoice()
    {
        voice.Stop();
        // StopAllCoroutines also cancels pending voice callbacks, delayed SEs and an unfinished
        // latency measurement on this component.
        StopAllCoroutines();
    }

    public void PlayVoiceWithLoadCue(string name, CueSheet cue, int id = -1, Action callback = null)
    {
        LoadCue(cue, id);
        // The unload delegate is combined with any callback, so the sheet is removed once the
        // voice finishes even when callback is null.
        PlayVoice(name, callback + delegate
        {
            UnLoadCue(cue, id);
        });
    }

    IEnumerator checkVoiceFinish(Action callback)
    {
        while (voice.status == CriAtomSource.Status.Prep || voice.status == CriAtomSource.Status.Playing) yield return null;
        // Reached once the source leaves Prep and Playing, for example after it ends or is
        // stopped.
        callback();
    }
    #endregion

    public void SetVolume(float bgmVolume, float seVolume = -1, float voiceVolume = -1, float liveTapSeVolume = -1)
    {
        bgm.volume = bgmVolume;
        // A value of -1 leaves that volume unchanged, while BGM is always set. The remembered BGM
        // volumes are not changed, so the next track restart in PlayBGM applies those instead.
        if (seVolume != -1)
        {
            se.volume = seVolume;
        }
        if (voiceVolume != -1)
        {
            voice.volume = voiceVolume;
        }
        if (liveTapSeVolume != -1)
        {
            tapSe.volume = liveTapSeVolume;
        }
    }

    public void SetAllVolumes(Option option, bool isLiveStageBgm = false)
    {
        // The live-stage flag picks which saved volume applies now; both values are kept for later
        // PlayBGM calls.
        bgm.volume = isLiveStageBgm ? option.LiveStage.Volume : option.Sound.BgmVolume;
        se.volume = option.Sound.SEVolume;
        voice.volume = option.Sound.VoiceVolume;
        normalBgmVolume = option.Sound.BgmVolume;
        liveBgmVolume = option.LiveStage.Volume;
        tapSe.volume = option.LiveStage.TapSEVolume;
    }

    public CriAtomExPlayerOutputAnalyzer CreateSpectrumAnalyzer(int bandWidth)
    {
        var analyzer = new CriAtomExPlayerOutputAnalyzer(
            new[] { CriAtomExPlayerOutputAnalyzer.Type.SpectrumAnalyzer },
            new[] { new CriAtomExPlayerOutputAnalyzer.Config(bandWidth) }
        );
        // Only the BGM source feeds this analyzer.
        bgm.AttachToAnalyzer(analyzer);
        return analyzer;
    }
}
