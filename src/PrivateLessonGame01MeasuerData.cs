/*
 * Builds the entire note chart when constructed, one slot per eighth note for each game measure.
 * For each measure it rolls 0–100 against the difficulty's cumulative PerTable to choose a pattern
 * group, then picks a random row from that group. Every nonzero entry in the row becomes a note
 * with a precomputed wake time. The note manager then drains the slots in order through
 * CheckBeatWakeTime and GetBeatData.
 */
using System;

using UnityEngine;


internal class PrivateLessonGame01MeasuerData
{
    #region inner
    /// <summary>
    /// Beatデータ
    /// </summary>
    public struct BeatData
    {
        /// <summary>
        /// 0 非発生
        /// 1 通常
        /// </summary>
        public int Note;

        /// <summary>
        /// バーの高さ
        /// </summary>
        public int Height;

        /// <summary>
        /// Wakeする時間
        /// </summary>
        public float WakeTime;
    }
    #endregion
    
    //1小節に必要な拍数
    const int BeatInMeasureNum = 8;
    /// <summary>
    /// 乱数の基準値
    /// </summary>
    const float TableRandomNum = 100;

    /// <summary>
    /// スタートする場所より前から発生するバー数
    /// オフセットの計算に使う
    /// </summary>
    const float OffsetMeasureNum = 3f;

    /// <summary>
    /// 通常
    /// </summary>
    const int StandardNote = 1;


    /// <summary>
    /// 難易度ごとのバーの高さ
    /// </summary>
    readonly int[] HeightTable = {
        0,
        120,
        96,
        64
    };

    //Beat数分
    BeatData[] beatDataBuf;
    //Beatの数
    int totalBeatNum;
    //ノーツの数 
    int noteCount;

    /// <summary>
    /// Taken from HeightTable by difficulty index, so every note in one run has the same bar
    /// height.
    /// </summary>
    int beatHeight; //その難易度で使うビートの高さ
    BeatData beatData;
    /// <summary>
    /// Returned once every slot has been read; because its Note is 0, the caller spawns nothing.
    /// </summary>
    BeatData beatEndData = new BeatData { Note = 0 };
    /// <summary>
    /// Read cursor into beatDataBuf; it only moves forward.
    /// </summary>
    int beatCount;

    PrivateLessonGame01Data data;

    /// <summary>
    /// Three measures of lead time, added both to wake times and to the time checked against them.
    /// </summary>
    float offsetTime = 0;

    public PrivateLessonGame01MeasuerData(PrivateLessonGame01Data data, PrivateLessonDifficulty gameDifficulty)
    {
        noteCount = 0;
        beatHeight = HeightTable[(int)gameDifficulty];
        // For example, 12 game measures × 8 slots gives 96 slots.
        totalBeatNum = (int)data.MeasureNumGame * BeatInMeasureNum;
        this.data = data;
        this.makeBeatData(gameDifficulty);
    }

    public int NoteCount { get { return noteCount; } }

    private void makeBeatData(PrivateLessonDifficulty gameDifficulty)
    {
        beatDataBuf = new BeatData[totalBeatNum];
        for (int i = 0; i < totalBeatNum; i++)
        {
            beatDataBuf[i].Note = 0;
            beatDataBuf[i].Height = 0;
        }

        offsetTime = data.MeasureTime * OffsetMeasureNum;

        beatEndData.Note = 0;

        var gameData = data.PrivateLessonGame01DataLevel[(int)gameDifficulty];

        var tableLayer = gameData.PerTable; //この難易度の抽選テーブル

        int cnt = 0; //beatDataのカウンタ

        //初期パターンのセット
        for (int i = 0; i < data.MeasureNumGame; i++)
        {
            // Random.value is in [0, 1] inclusive, so the roll is an integer from 0 to 100.
            int ran = (int)(TableRandomNum * UnityEngine.Random.value);

            int blockIndex = 0;
            // Stops at the first cumulative threshold at or above the roll. For example, with
            // PerTable {30, 70, 100} a roll of 45 picks group 1.
            for (; blockIndex < tableLayer.Length; blockIndex++)
            {
                if (ran <= tableLayer[blockIndex])
                    break;
            }

            //ランダムで出すパターンの中から「そのビートセット」
            PrivateLessonGame01DataPattern blockData = data.PrivateLessonGame01DataPattern[blockIndex];
            // The integer overload of Random.Range excludes its maximum, so any row of the group
            // can be picked.
            ran = UnityEngine.Random.Range(0, blockData.Table.Length);
            var lineData = blockData.Table[ran];

            //その1小節のビートをセット
            for (int j = 0; j < BeatInMeasureNum; j++)
            {
                if (lineData.Data[j] != 0)
                {
                    this.setOneBeat(cnt, i, j);
                }

                // The counter advances for empty slots too, so a slot's index is always measure ×
                // 8 + position.
                cnt++;   
            }
        }
    }

    /// <summary>
    /// Marks one slot as a note, gives it the difficulty's height and its wake time, and counts it.
    /// </summary>
    private void setOneBeat(int beatIndex, int measureCount, int beatCount)
    {
        this.beatDataBuf[beatIndex].Note = 1;
        this.beatDataBuf[beatIndex].Height = this.beatHeight;
        //オフセット + 小節の長さ*小節 + 8分の長さ
        float wakeTime = offsetTime + data.MeasureTime * measureCount + data.HalfBeatTime * beatCount;
        this.beatDataBuf[beatIndex].WakeTime = wakeTime;
        noteCount++;
    }

    /// <summary>
    /// ビートデータを抽出
    /// </summary>
    public BeatData GetBeatData()
    {
        // After the last slot, every call returns beatEndData.
        if (beatCount >= this.totalBeatNum)
            return this.beatEndData;

        this.beatData = this.beatDataBuf[beatCount++];
        return this.beatData;
    }

    /// <summary>
    /// WakeTimeを超えているかをチェック
    /// </summary>
    public bool CheckBeatWakeTime(float time)
    {
        // Because offsetTime is added, a slot is released three measures before its WakeTime.
        // Empty slots keep WakeTime 0, so they pass at once and are consumed one per call.
        time += offsetTime;
        return beatCount < this.totalBeatNum && time >= beatDataBuf[this.beatCount].WakeTime;
    }
}
