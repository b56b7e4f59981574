/*
 * Parses one note token and derives its timing, lane and long-note layout from the shared level
 * data. A token is a lane letter followed by a tick delta and an optional length, separated by a
 * colon. The tick delta is added to levelData.PrevTime, so tokens must be parsed in chart order,
 * and each parse changes the level data. Panic tunes stretch the show lead time and may move the
 * note to another lane, avoiding lanes that lockTime marks as busy with a long note.
 */
using UnityEngine;

public class NoteData
{
    public float HitTime
    {
        get;
        private set;
    }

    public float LengthTime
    {
        get;
        private set;
    }

    public float ShowTime
    {
        get;
        private set;
    }

    public NoteType Type
    {
        get;
        private set;
    }

    public NotePos Pos
    {
        get;
        private set;
    }
    
    public bool IsDouble
    {
        get;
        set;
    }

    public float SeStartTime
    {
        get;
        private set;
    }

    public float SeBeatTime
    {
        get;
        private set;
    }

    public int ChildCount
    {
        get;
        private set;
    }

    public float ChildInterval
    {
        get;
        private set;
    }

    public NoteData(string str, float[] lockTime, LevelData levelData)
    {
        var overRun = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.OverRun);
        var hitTimeRate = overRun == null ? 1f : overRun.param;

        // Example: "l120:480" drops the lane letter and splits into "120" and "480".
        string[] strdata = str.Substring(1).Split(':');

        levelData.PrevTime += int.Parse(strdata[0]);
        this.HitTime = levelData.PrevTime * levelData.NoteToTime;
        // OverRun multiplies the lead time, matching the stretched start angle in Note.
        this.ShowTime = this.HitTime - levelData.ShowTime * hitTimeRate;

        // Any first character other than 'l' means right.
        this.Pos = str[0] == 'l' ? NotePos.Left : NotePos.Right;

        var posRandomPt = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.PositionRandom);
        if (posRandomPt != null)
        {
            // lockTime holds the end of each lane's last long note; a busy lane forces the other
            // one.
            if (lockTime[(int)NotePos.Left] > this.HitTime)
            {
                this.Pos = NotePos.Right;
            }
            else if (lockTime[(int)NotePos.Right] > this.HitTime)
            {
                this.Pos = NotePos.Left;
            }
            else
            {
                // param is the chance of the left lane.
                this.Pos = UnityEngine.Random.value < posRandomPt.param ? NotePos.Left : NotePos.Right;
            }
        }

        if (strdata.Length > 1)
        {
            this.Type = NoteType.Long;
            this.LengthTime = int.Parse(strdata[1]) * levelData.NoteToTime;
            this.SeBeatTime = levelData.BeatTime * LiveStageConfig.Instance.longMiddleSeRate;
            // First sound beat after the hit time, e.g. HitTime 2.0 and SeBeatTime 0.5 give
            // ceil(4.01) * 0.5 = 2.5.
            this.SeStartTime = Mathf.Ceil(this.HitTime / this.SeBeatTime + 0.01f) * this.SeBeatTime;

            this.ChildInterval = levelData.ShowTime * LiveStageConfig.Instance.longMiddleAppearRate;
            // Rounded up so that the last child covers the tail.
            this.ChildCount = Mathf.CeilToInt(this.LengthTime / this.ChildInterval);
        }
    }
}
