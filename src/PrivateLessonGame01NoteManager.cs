/*
 * Owns the note chart and the pool of note objects. The manager calls CreateNote every frame while
 * playing, and each call releases at most one chart slot. For a slot that holds a note, it picks a
 * y, colours the bar by height band and difficulty, and starts the note. The y follows a random
 * walk of 50–100 units from the last note, clamped to ±189 minus half the bar. When the walk lands
 * within 32 units of the floor or ceiling, the next step is forced the other way by the full 100
 * units.
 */
using System;

using UnityEngine;

/// <summary>
/// P-Lesson05:ゲーム全体項目
/// 音符の感じを操作している
/// </summary>
public class PrivateLessonGame01NoteManager : MonoBehaviour
{
    #region inner
    /// <summary>
    /// ノーツのパラメータ
    /// </summary>
    public struct PrivateLessonGame01NoteParam
    {
        public float PositionX;
        public float PositionY;
        public float BarHeight;
        public float TargetPos;
        public float TargetWidth;
        public float HitTimeLength;
        public Sprite Sprite;
    }

    /// <summary>
    /// 次に一番上にいきたいのか、下による方がいいのかを知らせる
    /// </summary>
    public enum DirectionNext
    {
        Random,
        Up,
        Down
    }
    #endregion

    /// <summary>Note到達目的地x座標</summary>
    const float NoteTargetPosX = -232;

    /// <summary>Noteの到着地点の許容範囲の横の長さ</summary>
    const float NoteTargetWidth = 16f;

    /// <summary>ロックする長さ最小</summary>
    const float NoteMovableLengthMin = 50f;

    /// <summary>ロックする長さの最大</summary>
    const float NoteMovableLengthMax = NoteMovableLengthMin * 2;

    /// <summary>Lockする天井</summary>
    const float LimitYTop = 189;

    /// <summary>Lockする床</summary>
    const float LimitYBottom = -189;

    /// <summary>天井か床のMAXの高さ</summary>
    const float MaxHeight = LimitYTop - LimitYBottom;

    //Noteのオブジェ合計数
    const int NoteObjectNum = 10;
    /// <summary>
    /// Random.value below this picks a downward step in Random mode.
    /// </summary>
    const float Percent50 = 0.5f;

    //次こっち側にに進むといいよみたいなマージン
    const float DirectionBorderSize = 32.0f;

    //1小節に必要な拍数
    const int BeatInMeasure = 8;

    /// <summary>
    /// Blue below a third of the height range, green below two thirds, red above.
    /// </summary>
    const float HeightColorBlue = 0.33f;
    const float HeightColorGreen = 0.66f;

    /// <summary>
    /// ゲームマネージャー
    /// </summary>
    [SerializeField]
    private PrivateLessonGame01Manager manager;

    /// <summary>
    /// 音符のプレハブ
    /// </summary>
    [SerializeField]
    private PrivateLessonGame01Note gameObjectNote;

    /// <summary> 赤いバー</summary>
    [SerializeField]
    private Sprite[] BarRedSprites;

    /// <summary> 緑いバー</summary>
    [SerializeField]
    private Sprite[] BarGreenSprites;

    /// <summary> 青いバー</summary>
    [SerializeField]
    private Sprite[] BarBlueSprites;

    //方向の指示
    DirectionNext directionNext;

    //小節のデータ
    PrivateLessonGame01MeasuerData measureData;

    /// <summary>
    /// 最後にセットしたノーツのYの位置
    /// </summary>
    float lastY;

    //共通ののパラメータ
    PrivateLessonGame01Manager.PrivateLessonGame01Param param;

    //オブジェクトプール

    SimplePool<PrivateLessonGame01Note> notePool;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns>生成するノートの数</returns>
    public int Initialize(PrivateLessonGame01Manager.PrivateLessonGame01Param param, PrivateLessonDifficulty gameDifficulty)
    {
        this.param = param;
        // The pool is built from the note prefab with 10 objects.
        this.notePool = new SimplePool<PrivateLessonGame01Note>(gameObjectNote, NoteObjectNum);

        measureData = new PrivateLessonGame01MeasuerData(param.Data, gameDifficulty);
        // The first step has no forced direction.
        directionNext = PrivateLessonGame01NoteManager.DirectionNext.Random;     //次の高さのことは考えずに自由に上下する

        // Lets the manager size the score gauge to the chart's note count.
        return measureData.NoteCount;
    }

    public void CreateNote()
    {
        // Even an empty slot uses up this call, so at most one slot advances per frame.
        if (measureData.CheckBeatWakeTime(manager.GameTime))
        {
            var data = measureData.GetBeatData();
            if (data.Note != 0)
            {
                this.initializeNote(this.nextY(data.Height), data.Height, data.WakeTime, this.param.HitTimeLength);
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void initializeNote(float positionY, float barLength, float wakeTime, float hitTimeLength)
    {
        var instance = notePool.GetInstance();
        // Every note is reparented under the shared container before it starts.
        instance.transform.SetParent(param.Parent);

        PrivateLessonGame01NoteParam noteParam = new PrivateLessonGame01NoteParam();
        noteParam.PositionX = param.NoteStartX;
        noteParam.PositionY = positionY;
        noteParam.BarHeight = barLength;
        noteParam.TargetPos = NoteTargetPosX;
        noteParam.TargetWidth = NoteTargetWidth;
        noteParam.HitTimeLength = hitTimeLength;

        // For example, y −100 gives 89/378 ≈ 0.24 (blue), y 0 gives 0.5 (green) and y 120 gives
        // 309/378 ≈ 0.82 (red).
        float rate = (positionY + LimitYTop) / MaxHeight;

        if (rate < HeightColorBlue)
        {
            // The sprite arrays are indexed by difficulty, so each needs an entry for every
            // difficulty value.
            noteParam.Sprite = BarBlueSprites[(int)param.Difficulty];
        }
        else if (rate < HeightColorGreen)
        {
            noteParam.Sprite = BarGreenSprites[(int)param.Difficulty];
        }
        else
        {
            noteParam.Sprite = BarRedSprites[(int)param.Difficulty];
        }

        instance.StartInit(noteParam, wakeTime);
        // The next nextY call steps from this y.
        lastY = positionY;  //現在の位置をセットしておく
    }

    private float nextY(float barHeight)
    {
        //まだ行ける場所
        float movableLength = NoteMovableLengthMin + NoteMovableLengthMin * UnityEngine.Random.value;
        switch (this.directionNext)
        {
            case DirectionNext.Random:
                if (UnityEngine.Random.value < Percent50)
                {
                    movableLength = lastY - movableLength;
                }
                else
                {
                    movableLength = lastY + movableLength;
                }
                break;

            case DirectionNext.Up:
                // A forced move uses the full 100-unit step and then returns to Random.
                movableLength = lastY + NoteMovableLengthMax;
                directionNext = PrivateLessonGame01NoteManager.DirectionNext.Random;
                break;

            case DirectionNext.Down:
                movableLength = lastY - NoteMovableLengthMax;
                directionNext = PrivateLessonGame01NoteManager.DirectionNext.Random;
                break;
        }

        float barHeightHalf = barHeight / 2.0f;
        float bottom = LimitYBottom + barHeightHalf;
        float top = LimitYTop - barHeightHalf;
        // For example, a 96-high bar is limited to −141..141.
        if (movableLength < LimitYBottom + barHeightHalf)
        {
            // 下限は超えない
            movableLength = bottom;
        }
        else if (movableLength > LimitYTop - barHeightHalf)
        {
            //上限は超えない
            movableLength = top;
        }

        // For a 96-high bar, this means below −109 forces Up and above 109 forces Down. For
        // example, lastY 100 + 80 clamps to 141 and sets Down, so the next note is at 41.
        if (movableLength < LimitYBottom + barHeightHalf + DirectionBorderSize)
        {
            //もう下のほうに来ているから、次は必ず上にいくよ
            directionNext = PrivateLessonGame01NoteManager.DirectionNext.Up;
        }
        else if (movableLength > LimitYTop - barHeightHalf - DirectionBorderSize)
        {
            //もう上の方に来ているから、次は必ず下にいくよ
            directionNext = PrivateLessonGame01NoteManager.DirectionNext.Down;
        }

        return movableLength;
    }
}
