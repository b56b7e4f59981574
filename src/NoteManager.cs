/*
 * Parses a chart into NoteData, spawns pooled Note objects as their show times arrive, and turns
 * lane input into judgments each frame. The constructor builds the note list, the lane lock times,
 * the combo count, the double flags and the judgment windows scaled by beat time, then skips notes
 * before the current song time. Update is called with the song time: it spawns notes, applies lane
 * reversal and passes taps and holds to the notes. Notes call back GetEvaluation, RemoveNote and
 * AddActiveLongNote, so the manager and its notes share the live note list and the held long note
 * of each lane.
 */
using UnityEngine;
using System.Linq;

public class NoteManager
{
    /// <summary>
    /// While the skill bonus is active, window indices 3 and 4 are raised by one.
    /// </summary>
    const int AddEvaluationTargetMin = 3;
    const int AddEvaluationTargetMax = 4;

    /// <summary>
    /// Initial pool size.
    /// </summary>
    const int InstanceNum = 36;

    /// <summary>
    /// Spawned notes still waiting for judgment, in spawn order.
    /// </summary>
    private readonly System.Collections.Generic.List<Note> notes = new System.Collections.Generic.List<Note>();

    private NoteData[] datalist;

    private Note activeLongNoteLeft;
    private Note activeLongNoteRight;

    /// <summary>
    /// Judgment windows in seconds; index 1 is the miss limit, and indices 2 and up are result
    /// windows.
    /// </summary>
    private float[] evaluationTimes;

    /// <summary>
    /// Song time until which the skill bonus lasts; 0 means none.
    /// </summary>
    private float addEvaluationTime;

    /// <summary>
    /// Next datalist entry to spawn.
    /// </summary>
    private int nowIndex;

    private bool isCalibration;

    private SimplePool<Note> notePool;

    /// <summary>
    /// Measure length when the Wave panic tune is on, otherwise 0.
    /// </summary>
    public float waveTime;
    /// <summary>
    /// Wave phase from 0 to 1, read by the Wave speed curve.
    /// </summary>
    public float waveRate;

    public NoteManager(LevelData levelData, Note noteBase, int levelId, bool isCalibration)
    {
        // ロックを開幕付近にセット
        this.LockTime = new float[2];

        this.datalist = levelData.noteData.Split(',').Select(delegate (string n)
        {
            var note = new NoteData(n, this.LockTime, levelData);
            // Locks the lane until just after this note's tail; later notes read the lock while
            // parsing.
            this.LockTime[(int)note.Pos] = note.HitTime + note.LengthTime + 0.001f;
            return note;
        }).ToArray();

        this.MaxCombo = this.datalist.Sum(delegate (NoteData d)
        {
            // Long notes count head and tail, e.g. 10 normal notes and 3 long notes give 16.
            return d.Type == NoteType.Long ? 2 : 1;
        });

        // ダブルノーツ処理
        for (var i = 1; i < this.datalist.Length; ++i)
        {
            // Only neighbours in chart order with equal hit times are marked double.
            if (this.datalist[i - 1].HitTime == this.datalist[i].HitTime)
            {
                this.datalist[i - 1].IsDouble = true;
                this.datalist[i].IsDouble = true;
            }
        }

        this.isCalibration = isCalibration;

        this.evaluationTimes = LiveStageConfig.Instance.evaluations[levelId];
        for(var i = 0; i < this.evaluationTimes.Length; ++i)
        {
            if (this.isCalibration)
            {
                // Calibration uses one window for every index.
                this.evaluationTimes[i] = LiveStageConfig.Instance.calibrationEvaluation;
            }
            // Windows are configured in beats.
            this.evaluationTimes[i] *= levelData.BeatTime;
        }
        this.MissTime = this.evaluationTimes[1];

        // パニックチューン適用
        var perfectOrBadPt = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.PerfectOrBad);
        if (perfectOrBadPt != null)
        {
            // With 3 and 4 equal to 5, and index 5 checked before them, ratings 3 and 4 can no
            // longer be returned.
            this.evaluationTimes[4] = this.evaluationTimes[5];
            this.evaluationTimes[3] = this.evaluationTimes[5];
        }

        this.notePool = new SimplePool<Note>(noteBase, InstanceNum);

        // Skips notes already past the current song time, e.g. when play starts partway through
        // the song.
        while (this.nowIndex < this.datalist.Length && this.datalist[this.nowIndex].HitTime < LiveStagePlayStatus.Instance.SongTime)
        {
            this.nowIndex++;
        }

        this.SpeedChanger = this.getSpeedChanger();

        var wavePt = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.Wave);
        if (wavePt != null)
        {
            this.waveTime = levelData.MeasureTime;
        }
    }

    public float MissTime
    {
        get;
        private set;
    }

    public bool IsAddEvaluation
    {
        get
        {
            return this.addEvaluationTime > 0f;
        }
    }

    public float[] LockTime
    {
        get;
        private set;
    }

    public System.Func<float, float> SpeedChanger
    {
        get;
        private set;
    }

    public int MaxCombo
    {
        get;
        private set;
    }

    public int ActiveLongCount
    {
        get
        {
            return (this.activeLongNoteLeft != null ? 1 : 0) + (this.activeLongNoteRight != null ? 1 : 0);
        }
    }

    public float FirstHitTime
    {
        get
        {
            return this.datalist[0].HitTime;
        }
    }

    private System.Func<float, float> getSpeedChanger()
    {
        // The first matching panic tune in the list decides the curve.
        foreach (var panicTune in LiveStagePlayStatus.Instance.PanicTunes)
        {
            var pt = panicTune;

            switch (pt.Type)
            {
                case PanicTuneType.SpeedUp:
                    // Example with param 2: rate 0.5 gives 0.25, slow at first and fast at the
                    // end.
                    return delegate (float rate) { return Mathf.Pow(rate, pt.param); };

                case PanicTuneType.SpeedDown:
                    // With param 2, rate 0.5 gives 0.75, fast first and then slow.
                    return delegate (float rate) { return 1 - Mathf.Pow(1 - rate, pt.param); };

                case PanicTuneType.Digital:
                    // With param 4, rate 0.6 gives 0.5, so notes move in four jumps.
                    return delegate (float rate) { return Mathf.Floor(rate * pt.param) / pt.param; };

                case PanicTuneType.Wave:
                    // Scales the remaining distance by param at waveRate 0 and by 1 at waveRate 1.
                    return delegate (float rate) { return 1 - (1 - rate) * Mathf.Lerp(pt.param, 1f, this.waveRate); };
            }
        }

        return delegate (float rate) { return rate; };
    }

    public void Update(float time, InputManager input)
    {
        if (this.waveTime > 0)
        {
            var waveTimeRate = (time % this.waveTime) / this.waveTime;
            // 1 at the start of each measure and 0 at its midpoint.
            this.waveRate = (Mathf.Cos(2 * Mathf.PI * waveTimeRate) + 1) / 2;
        }

        while (this.nowIndex < this.datalist.Length)
        {
            // Spawns every note whose show time has come, in order, possibly several per frame.
            var diff = this.datalist[this.nowIndex].ShowTime - time;

            if (diff > 0)
            {
                break;
            }
            else
            {
                var note = this.GetNoteInstance();
                note.SetData(this, this.datalist[this.nowIndex]);
                this.notes.Add(note);
                this.nowIndex++;
            }
        }

        if (this.isCalibration)
        {
            // キャリブ時は判定強制
            if (input.AnyStart)
            {
                // In calibration any tap judges the left lane.
                this.checkEvaluate(NotePos.Left);
            }
        }
        else
        {
            if (this.IsAddEvaluation && time > this.addEvaluationTime)
            {
                // The skill bonus ends once its time has passed.
                this.addEvaluationTime = 0f;
            }

            var isReverse = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.Reverse) != null;

            if (input.LeftStart)
            {
                this.checkEvaluate(isReverse ? NotePos.Right : NotePos.Left);
            }

            if (input.RightStart)
            {
                this.checkEvaluate(isReverse ? NotePos.Left : NotePos.Right);
            }

            if (this.activeLongNoteLeft != null)
            {
                // Holds are read from the swapped input when Reverse is on, matching the swapped
                // taps.
                this.activeLongNoteLeft.CheckLong(isReverse ? input.Right : input.Left);
            }

            if (this.activeLongNoteRight != null)
            {
                this.activeLongNoteRight.CheckLong(isReverse ? input.Left : input.Right);
            }
        }
    }

    private void checkEvaluate(NotePos pos)
    {
        foreach (var note in this.notes)
        {
            // Stops at the first note that accepts the tap; this also matters because a hit
            // removes that note from the list being looped over.
            if (note.Evaluate(pos))
            {
                return;
            }
        }
    }

    public Evaluation GetEvaluation(float time)
    {
        time = Mathf.Abs(time);
        // Checks from the highest index down to 2 and returns the first window that holds the
        // time, e.g. windows 0.15, 0.1, 0.06, 0.03 at indices 2 to 5 and a time of 0.05 give 4.
        for(var i = this.evaluationTimes.Length - 1; i > 1; --i)
        {
            if(time < this.evaluationTimes[i])
            {
                if (this.IsAddEvaluation && i >= AddEvaluationTargetMin && i <= AddEvaluationTargetMax)
                {
                    // With the skill bonus, a 3 or a 4 counts as one rating higher.
                    return (Evaluation)(i + 1);
                }
                return (Evaluation)i;
            }
        }
        return Evaluation.Miss;
    }

    public Note GetNoteInstance()
    {
        return notePool.GetInstance();
    }

    public void RemoveNote(Note note)
    {
        this.notes.Remove(note);
    }

    public void AddActiveLongNote(Note note, NotePos pos)
    {
        if (pos == NotePos.Left)
        {
            this.activeLongNoteLeft = note;
        }
        else
        {
            this.activeLongNoteRight = note;
        }
    }

    public void SetAddEvaluationTime(float time)
    {
        this.addEvaluationTime = time;
    }
}
