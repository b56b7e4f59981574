/*
 * Drives one note sprite from its show time to its judgment, including the head and the child
 * pieces of long notes. NoteManager supplies the instances: SetData sets up a head, SetDataAsChild
 * sets up a child copied from a long head, and Update runs whichever update function that setup
 * chose. Each frame the position on a circle, the alpha and the scale come from the time left
 * until the hit time, and panic tunes alter the angle, size, colour and sound. NoteManager calls
 * Evaluate on taps and CheckLong while a long note is held. Every judgment goes through evaluate,
 * which queues a sound, reports the result and removes the note from the manager's list.
 */
using Donuts.Common;
using Donuts.Sound;
using System.Collections.Generic;
using UnityEngine;

public class Note : MonoBehaviour
{
    /// <summary>
    /// Notes move on a circle of this radius; angles count from BaseAngle, straight up, and
    /// angleDir mirrors them per lane.
    /// </summary>
    const float Radius = 256f;
    const float BaseAngle = Mathf.PI / 2;
    const float BasicStartAngle = Mathf.PI / 12;
    const float JustAngle = 2.766347f;
    const float EndAngle = 2.9670596f;

    /// <summary>
    /// Fraction of the travel over which alpha rises from 0 to 1.
    /// </summary>
    const float FadeInRate = 15f / 64;

    /// <summary>
    /// Fraction of the lead time used after the hit time to slide from JustAngle to EndAngle while
    /// fading out; Middle children also fade over the last such fraction before their hit.
    /// </summary>
    const float ChildFadeOutRate = 12f / 60;

    const float MinimunSize = 0.2f;

    const float FarAway = 10000f;

    /// <summary>
    /// Child pieces this note spawns as a long head; SetData clears the list for each new long
    /// note.
    /// </summary>
    readonly List<Note> childs = new List<Note>();

    /// <summary>
    /// Number of the next child to spawn, counting from 1 up to ChildCount.
    /// </summary>
    private int nextChild;

    /// <summary>
    /// Last long-note sound slot played; it starts at -1, so the first slot at or after SeStartTime
    /// plays.
    /// </summary>
    private int middleSeIndex;

    [SerializeField]
    NotesContainer container;

    [SerializeField]
    LiveStageManager liveStageManager;

    [SerializeField]
    SsSprite anime;

    NoteManager manager;
    SoundManager soundManager;
    Transform trans;
    NoteData data;
    float startAngle = BasicStartAngle;
    int angleDir;
    float hitTime;
    Type type;
    State state;
    System.Action updateFunction;
    NetworkModel.PanicTune dwindle;
    float size;

    public enum Type
    {
        Start,
        Middle,
        End
    }

    public enum State
    {
        Normal,
        Long,
        Double,
        Active,
        /// <summary>
        /// Deactive shares value 0 with Normal, so a note set back to Normal also counts as
        /// Deactive in updateLong.
        /// </summary>
        Deactive = Normal,
    }

    public void SetData(NoteManager manager, NoteData data)
    {
        this.manager = manager;
        this.data = data;

        this.hitTime = data.HitTime;
        this.type = Type.Start;

        if (data.Type == NoteType.Long)
        {
            this.nextChild = 1;
            this.middleSeIndex = -1;
            this.childs.Clear();
            this.updateFunction = this.updateLong;
            this.state = State.Long;
        }
        else
        {
            this.updateFunction = this.updateNormal;
            this.state = State.Normal;
        }

        // ダブルの時は4種類のいずれか、でなければminのいずれか
        var colorRandomPt = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.ColorRandom);
        if (colorRandomPt != null)
        {
            // Range with ints excludes 3: a normal note becomes Normal, Long or Double, and a long
            // note becomes Long or Double.
            this.state = (State)UnityEngine.Random.Range((int)state, 3);
        }
        else if (data.IsDouble || LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.AllPink) != null)
        {
            this.state = State.Double;
        }

        var pt = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.SizeRandom);
        // Random scale between 1/param and param, e.g. param 2 gives 0.5 to 2.
        this.size = pt != null ? UnityEngine.Random.Range(1f / pt.param, 1f * pt.param) : 1f;

        this.setDataCommon();
        this.setZ();
    }

    // ひたすら動かしまくる
    void updateNormal()
    {
        var time = this.setPosition();
        // setPosition returns the time left plus calibration, so this fires once the note is more
        // than MissTime late.
        if (time < -this.manager.MissTime)
        {
            this.evaluate(Evaluation.Miss);
        }
    }

    void updateLong()
    {
        // LNのSE管理
        if (this.state == State.Active)
        {
            // While held, one LongTrace sound plays per SeBeatTime slot, e.g. SeBeatTime 0.25 at
            // 0.35 s past SeStartTime is slot 1; before SeStartTime the slot is negative.
            var seTime = this.soundManager.Time - this.data.SeStartTime;
            var current = Mathf.FloorToInt(seTime / this.data.SeBeatTime);
            if (this.middleSeIndex != current)
            {
                this.container.AddCurrentFrameSE("LongTrace");
                this.middleSeIndex = current;
            }
        }
        // 終点の時間をとっくに過ぎている状態かどうか
        else if (this.state != State.Deactive)
        {
            var time = this.setPosition();

            // A head that was never hit is missed and hidden, and set to Normal, which also marks
            // it Deactive and gives its children the new look.
            if (time < -this.manager.MissTime)
            {
                this.evaluate(Evaluation.Miss);
                this.setAlpha(0f);
                this.state = State.Normal;
                this.setChildAnimation();
            }
        }

        // 残り分が無ければ終了
        if (this.nextChild > this.data.ChildCount)
        {
            // The object stays active while the head is still moving or held; only a finished or
            // missed head is hidden here.
            if (this.state == State.Deactive)
            {
                this.gameObject.SetActive(false);
            }

            return;
        }

        // child表示
        // 最初のchildは終点から
        if (this.soundManager.Time > this.data.ShowTime + this.nextChild * this.data.ChildInterval)
        {
            // Child n appears n intervals after the head's show time, and its hit time is also n
            // intervals later, except for the End child.
            var child = this.manager.GetNoteInstance();
            child.SetDataAsChild(this, this.nextChild);
            this.childs.Add(child);
            this.nextChild++;
        }
    }

    public bool Evaluate(NotePos pos)
    {
        if (this.data.Pos != pos)
        {
            return false;
        }

        // Positive when the tap is early; GetEvaluation uses the absolute value.
        var diffTime = this.hitTime - this.soundManager.Time + this.liveStageManager.Calibration;

        var eval = this.manager.GetEvaluation(diffTime);
        if (eval == Evaluation.Miss)
        {
            // Returning false lets NoteManager try the next note for the same tap.
            return false;
        }

        this.evaluate(eval);
        this.liveStageManager.AddGap(diffTime);

        if (this.data.Type == NoteType.Long)
        {
            // The head is pinned at the judgment angle while held, and its children get the Active
            // look.
            this.setPosition(JustAngle);
            this.state = State.Active;
            this.setAnimation();
            this.setChildAnimation();
            this.manager.AddActiveLongNote(this, this.data.Pos);
        }

        return true;
    }

    public void CheckLong(bool isHolding)
    {
        // Time left until the tail; while held, the check waits until the tail is MissTime late
        // and then judges as a release.
        var diffTime = this.hitTime + this.data.LengthTime - this.soundManager.Time + this.liveStageManager.Calibration;
        if (isHolding && diffTime > -this.manager.MissTime)
        {
            return;
        }

        // 離した時の判定
        var eval = this.manager.GetEvaluation(diffTime);
        this.evaluate(eval);
        // evaluate runs before this, while state is still Active, so the release plays the
        // TraceEnd_ sound.
        this.state = State.Normal;

        // 離した時のmissなら、もう見えるところまでやってきているので、見えなくする
        if (!eval.IsConnected())
        {
            this.setAlpha(0f);
            this.setChildAnimation();
        }

        // Frees the lane's held long note slot.
        this.manager.AddActiveLongNote(null, this.data.Pos);
    }

    // 最後以外は末端表示
    public void SetDataAsChild(Note parent, int i)
    {
        // 親から必要な物だけコピー
        this.manager = parent.manager;
        this.data = parent.data;
        // Children take the head's colour state and size so that they look alike.
        this.state = parent.state;
        this.size = parent.size;

        // 最後は末端の時間
        this.updateFunction = this.updateChild;
        // The last child sits on the tail time, e.g. length 1.0 s with interval 0.3 s gives four
        // children at +0.3, +0.6 and +0.9, and the End child at +1.0.
        if (i == this.data.ChildCount)
        {
            this.hitTime = this.data.HitTime + this.data.LengthTime;
            this.type = Type.End;
            this.setZ(0f);
        }
        else
        {
            this.hitTime = this.data.HitTime + i * this.data.ChildInterval;
            this.type = Type.Middle;
            // Middle children get 0.1 more z than the End child.
            this.setZ(0.1f);
        }

        this.setDataCommon();
    }

    void updateChild()
    {
        this.setPosition();
    }

    void Awake()
    {
        this.soundManager = SoundManager.Instance;
        this.trans = transform;

        var overRun = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.OverRun);
        if (overRun != null)
        {
            // The distance from JustAngle is scaled by param; NoteData scales the lead time by the
            // same param, so the angular speed stays the same.
            this.startAngle = (this.startAngle - Note.JustAngle) * overRun.param + Note.JustAngle;
        }

        this.dwindle = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.Dwindle);
    }

    void Update()
    {
        this.updateFunction();
    }

    void setDataCommon()
    {
        // Left notes turn one way from BaseAngle and right notes the mirror way.
        this.angleDir = this.data.Pos == NotePos.Left ? 1 : -1;
        // Parks the sprite far off until the first setPosition call.
        this.trans.SetLocalPositionY(FarAway);

        this.setAnimation();
        this.setAlpha(0f);
    }

    void setZ(float add = 0f)
    {
        // Z grows with hit time, e.g. 10 s gives 0.05.
        this.trans.SetLocalPositionZ(this.hitTime / 200 + add);
    }

    void setAnimation()
    {
        this.anime.Animation = this.container.GetAnimation(this.type, this.state);
    }

    void setAlpha(float alpha)
    {
        // Alpha is forced on part 1 only and clamped, so callers may pass rates outside 0 to 1.
        this.anime.GetPart(1).ForceAlpha(Mathf.Clamp01(alpha));
    }

    void setPosition(float angle)
    {
        // Example: a left note at BasicStartAngle gets angle pi/2 + pi/12, about (-66, 247).
        angle = BaseAngle + angle * this.angleDir;
        this.trans.SetLocalPosition(Radius * Mathf.Cos(angle), Radius * Mathf.Sin(angle));
    }

    float setPosition()
    {
        var time = this.hitTime - this.soundManager.Time;
        // 0 at show time and 1 at hit time, using the data's lead time; a Middle child's hit time
        // is shifted by the same offset as its spawn, so it also starts at 0.
        var timeRate = 1 - time / (this.data.HitTime - this.data.ShowTime);
        if (this.dwindle != null)
        {
            // Unity's Lerp clamps t: with param 0.8 the size stays 1 up to rate 0.6, then shrinks
            // to 0.2 at rate 0.8 and after.
            this.size = Mathf.Lerp(MinimunSize, 1f, (dwindle.param - timeRate) / MinimunSize);
        }
        this.trans.SetLocalScale(this.container.NoteSize * this.size);

        if (timeRate >= 1f)
        {
            // A held head and passed Middle children vanish at the hit time; others slide past it.
            if (this.state == State.Active || this.type == Type.Middle)
            {
                this.gameObject.SetActive(false);
                return time;
            }

            // Rescaled so 0 to 1 covers ChildFadeOutRate of the lead time after the hit.
            timeRate = (timeRate - 1) / Note.ChildFadeOutRate;
            this.setPosition(Mathf.Lerp(Note.JustAngle, Note.EndAngle, timeRate));
            this.setAlpha(1 - timeRate);

            // Start notes stay until they are judged as a miss; End children hide once the slide
            // ends.
            if (this.type != Type.Start && timeRate > 1f)
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            // The panic-tune curve reshapes the travel but not the hit time.
            timeRate = this.manager.SpeedChanger(timeRate);
            
            this.setPosition(Mathf.Lerp(this.startAngle, Note.JustAngle, timeRate));
            this.setAlpha(timeRate / Note.FadeInRate);
            if (this.type == Type.Middle)
            {
                var endTimeRate = timeRate + ChildFadeOutRate;
                if (endTimeRate > 1f)
                {
                    // Example: rate 0.9 gives 1.1 and alpha 0.5, reaching 0 at rate 1.
                    this.setAlpha((1f - endTimeRate) / ChildFadeOutRate + 1f);
                }
            }
        }

        // Calibration is added to match Evaluate's diffTime.
        return time + this.liveStageManager.Calibration;
    }

    void setChildAnimation()
    {
        childs.ForEach(delegate(Note c)
        {
            // Skips children whose data no longer matches this note, such as instances set up
            // again for another note.
            if (c.data == this.data)
            {
                c.state = this.state;
                c.setAnimation();
            }
        });
    }

    void evaluate(Evaluation evaluation)
    {
        // Calibration runs play one fixed sound without the tap prefix, and only for connected
        // results.
        if (this.liveStageManager.Type == LiveType.Calibration)
        {
            if (evaluation.IsConnected())
            {
                this.container.AddCurrentFrameSE("CalibrationTapSE", false);
            }
        }
        else
        {
            string eval;
            if (this.state != State.Active)
            {
                eval = "";
            }
            else
            {
                eval = "TraceEnd_";
            }

            var eseRandom = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.SERandom);
            if (eseRandom != null)
            {
                // Int Range excludes 6, so a random Evaluation value from 1 to 5 names the sound.
                eval += (Evaluation)UnityEngine.Random.Range(1, 6);
            }
            else
            {
                // The enum name forms the sound name, e.g. TraceEnd_ plus the result for a held
                // release.
                eval += evaluation;
            }
            this.container.AddCurrentFrameSE(eval);
        }

        this.manager.RemoveNote(this);
        this.liveStageManager.OnEvaluated(this.data, evaluation);

        // Long notes stay active so that they keep spawning and moving their children.
        if (this.data.Type == NoteType.Normal)
        {
            this.gameObject.SetActive(false);
        }
    }
}
