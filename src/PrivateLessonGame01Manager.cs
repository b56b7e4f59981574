/*
 * Runs a rhythm lesson in which note bars scroll left toward a fixed check X, and a player marker
 * rises while the touch button is held and falls when it is released. Start loads
 * PrivateLessonGame01Data through ResourceManager and builds the Spine character. It then calls
 * initializeGame, runs startTask and the rule popup, and finally starts the startProduction
 * coroutine, which sets IsPlaying. While playing, Update asks the note and vertical-line managers
 * to spawn anything that is due and passes the button state to the player. Once GameTime reaches
 * gameLifeTime, Update fades out the music and finishes the game. Notes and lines call back into
 * IsNoteEndPositionX, OnNoteHit and OnNoteFail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.DataSecure;
using Donuts.Common;
using Spine;
using Game;

/// <summary>
/// P-Lesson05: 4分ゲーム
/// </summary>
public class PrivateLessonGame01Manager : PrivateLessonGameSceneBaseManager
{
    #region inner
    /// <summary>
    /// 音符のパラメータ
    /// </summary>
    public struct PrivateLessonGame01Param
    {
        public float NoteStartX;
        public float NoteStartY;
        public Transform Parent;
        /// <summary>
        /// Local-space distance that one beat covers on screen; the player uses it for the length
        /// of its opening run.
        /// </summary>
        public float OneHeartBeatLen;
        public float PlayerInitialSpeed;
        /// <summary>
        /// Half-width, in seconds, of the window around a note's wake time in which touching the
        /// note counts.
        /// </summary>
        public float HitTimeLength;
        public PrivateLessonGame01Data Data;
        public PrivateLessonDifficulty Difficulty;
    }
    #endregion

    #region Serialized
    [SerializeField]
    private PrivateLessonGame01NoteManager noteManager;

    [SerializeField]
    private PrivateLessonGame01VerticalLineManager verticalLineManager;

    [SerializeField]
    private HoldStateButton buttonTouch;

    [SerializeField]
    private Transform gameContainer;

    [SerializeField]
    private Transform childContainer;

    [SerializeField]
    private PrivateLessonGame01Player player;

    [SerializeField]
    private PrivateLessonGameEmotionManager emotionManager;

    [SerializeField]
    private uTools.uTweenAlpha holoScreenMask;
    #endregion

    /// <summary>
    /// プレイ中か
    /// </summary>
    public bool IsPlaying { get; private set; }

    /// <summary>
    /// GameTime at which play stops; initializeGame computes it from the measure data.
    /// </summary>
    private float gameLifeTime;

    /// <summary>
    /// プレーヤーのPOS
    /// </summary>
    public Vector3 GetPlayerPos
    {
        get
        {
            // Notes compare this local y against their own local y in their overlap test.
            return player.gameObject.transform.localPosition; 
        }
    }
    //共通のパラメータ
    PrivateLessonGame01Param param;

    /// <summary>
    /// Spawn X for notes and lines; (928 - (-232)) / 116 puts it 10 beats to the right of
    /// NoteCheckX.
    /// </summary>
    const float NoteStartX = 928;

    /// <summary>Noteが判定位置になる予定のX座標</summary>
    const float NoteCheckX = -232;

    /// <summary>Noteの終わりの場所のX座標</summary>
    const float NoteEndPosX = -380;

    /// <summary>1拍進む距離</summary>
    const float OneBeatLength = 116;

    /// <summary>Note判定に使う横の長さ</summary>
    const float NoteHitLength = 16;
    /// <summary>
    /// Resource name passed to ResourceManager.LoadJson in Start.
    /// </summary>
    const string GameDataName = "PrivateLessonGame01Data.enc";

    /// <summary>キャラの大きさ</summary>
    const float SpineCharScale = 96f;
    
    /// <summary>プレイ開始common時のスタートからはける位置にいくスピード</summary>
    const float PlayerInitialSpeed = 116; //一拍ぶんとする

    /// <summary>プレイ開始するのに何秒間メッセージ見せるか</summary>
    const float StartProductionWaitTime = 0.5f;
    
    /// <summary>
    /// Each step runs inside the previous step's callback, so the order is always: data loaded,
    /// character built, game initialized, task, rule popup, opening production.
    /// </summary>
    void Start()
    {
        initializeGameScene();

        ResourceManager.Instance.LoadJson<PrivateLessonGame01Data>(GameDataName,
            (data) =>
            {
                // The Spine resource name is the character id padded to two digits; for example,
                // id 3 gives "spine_03".
                spineChar.CreateAnimMixCustomFromResource("spine_" + ((int)sceneParam.CharacterId).ToString("D2"),getJerseyName((int)sceneParam.CharacterId), SpineCharScale, data.MotionNameTable,
                    () =>
                    {
                        initializeGame(data);

                        startTask(() =>
                        {
                            showRulePopup(() =>
                            {
                                StartCoroutine(startProduction());
                            });
                        });
                    });
            }
        );
    }

    /// <summary>
    /// Spawning and button polling run only while IsPlaying, so nothing moves before
    /// startProduction finishes setting up the player.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        GameTimeUpdate();
        
        if (IsPlaying)
        {
            noteManager.CreateNote();
            verticalLineManager.CreateVerticalLine();
            setButtonEvent();
            
            // IsPlaying is cleared first, so this end branch runs only once.
            if (gameLifeTime <= GameTime)
            {
                IsPlaying = false;
                // Drops any reserved face animation and clears track 2, where startProduction and
                // OnNoteFail put face animations, then loops the idle body animation.
                this.spineChar.CancelReserveAnim();

                this.spineChar.ClearTrack(2);
                this.spineChar.SetAnim("idol_r", 0, true);

                player.SetGameEnd();

                // The BGM fades to 0 over one measure's time; only after that do the clear SE, BGM
                // stop, finish overlay and finalizeGame run.
                StartCoroutine(fadeBgm(standardBgmVolume, 0, param.Data.MeasureTime, () =>
                    {
                        SoundManager.Instance.PlaySE(SE.ScoutClear, false);
                        SoundManager.Instance.StopBGM();
                        playOverlay(OverlayType.Finish, () =>
                            {
                                finalizeGame();
                            }, true);
                    })
                );
            }
        }
    }

    /// <summary>
    /// ゲームの初期化
    /// </summary>
    void initializeGame(PrivateLessonGame01Data data)
    {
        param.NoteStartX = NoteStartX;
        param.NoteStartY = 0;
        param.Parent = childContainer;
        param.OneHeartBeatLen = OneBeatLength;
        param.PlayerInitialSpeed = PlayerInitialSpeed;
        // Converts the 16-unit hit width into seconds. For example, with OneBeatTime 0.5 s, 0.5 ×
        // 16 / 116 ≈ 0.069 s on each side of the wake time.
        param.HitTimeLength = data.OneBeatTime * (NoteHitLength / OneBeatLength);
        param.Data = data;
        param.Difficulty = sceneParam.Difficulty;

        verticalLineManager.Initialize(param);
        // The note manager builds the whole chart here and returns its note count, which becomes
        // the gauge maximum.
        var measureCount = noteManager.Initialize(param, sceneParam.Difficulty);

        scoreManager.InitializeGaugeScore(measureCount);
        spineChar.SetAnim("idol_r", 0, true);
        holoScreenMask.enabled = true;
        // Equals MeasureTime × (MeasureNumBgm − 1) + HalfBeatTime / 2. For example, 4 s measures,
        // 10 BGM measures and a 0.25 s half beat give 36 + 0.125 = 36.125 s.
        gameLifeTime = param.Data.MeasureTime * param.Data.MeasureNumBgm - param.Data.MeasureTime + param.Data.HalfBeatTime / 2;
        setStartTime(param.Data.BgmStartTime);
        // A fade-in is set up only for a positive beat count; it lasts that many beats of
        // OneBeatTime.
        if (param.Data.BgmFadeInBeat > 0)
        {
            setFadeInBGM(param.Data.OneBeatTime * param.Data.BgmFadeInBeat);
        }
    }

    /// <summary>
    /// Waits 0.5 s and blocks pausing until the start overlay finishes. It starts the BGM at
    /// BgmStartTime and readies the character, emotions and player, setting IsPlaying last.
    /// </summary>
    IEnumerator startProduction()
    {
        yield return new WaitForSeconds(StartProductionWaitTime);

        pauseManager.DisablePause = true;

        playOverlay(OverlayType.Start, () =>
            {
                pauseManager.DisablePause = false;
            }, false);

        SoundManager.Instance.PlayBGM(param.Data.BgmName, false, param.Data.BgmStartTime);
        // The motion set is chosen by using the character motion type as an index into
        // MotionNameTable.
        spineChar.InitializeChar(param.Data.MotionNameTable[(int)getCharacterMotionType()],param.Data.Bpm);

        emotionManager.SetTrace();

        spineChar.SetAnim("r_face_04", 2, true);
        player.Initialize(param);

        buttonTouch.gameObject.SetActive(true);
        IsPlaying = true;
    }
    /// <summary>
    /// ボタンのイベント呼び出し
    /// </summary>
    void setButtonEvent()
    {
        // The held state is polled once per frame rather than delivered by an event.
        player.SetButtonDown(buttonTouch.IsPointerDown);
    }

    /// <summary>
    /// 位置を更新し、終わりの場所に到達したか
    /// </summary>
    public bool IsNoteEndPositionX(Transform transformNote, float wakeTime)
    {
        // The x position is derived only from time: at GameTime == wakeTime the object sits on
        // NoteCheckX, and each beat of OneBeatTime still to go adds 116 units. For example, 1 s
        // early with 0.5 s beats gives -232 + 232 = 0. The object reaches -380 about 148 / 116 ≈
        // 1.28 beats after its wake time.
        float posX = NoteCheckX + OneBeatLength * ((wakeTime - GameTime) / param.Data.OneBeatTime);
        transformNote.SetLocalPositionX(posX);

        return transformNote.localPosition.x <= NoteEndPosX;
    }
    /// <summary>
    /// 音符に当たったときに呼ばれる
    /// </summary>
    public void OnNoteHit()
    {
        // Each hit adds exactly one point, which matches the gauge maximum of one point per note.
        emotionManager.PlaySuccessEmotion(getCharacterMotionType());

        scoreManager.AddScore(1);
        player.OnNoteHit();
        PlaySe(PrivateLessonGameSE.Great);
    }

    /// <summary>
    /// 音符に失敗したときに呼ばれる
    /// </summary>
    public void OnNoteFail()
    {
        emotionManager.PlayFailerEmotion(getCharacterMotionType());

        PlaySe(PrivateLessonGameSE.Miss);
        // Shows the error face on track 2 and reserves a return to r_face_04.
        spineChar.SetAnimAndReserve("r_face_error", "r_face_04", 1f, false, 2);
    }
}
