/*
 * Tracks score, combo, evaluation counts and rank during a live and drives the rank sprite, score
 * meter and number display. Initialize restores saved values from the play status and must run
 * first, since it sets config and targetScore. Calculate runs per judged note: it updates combo,
 * scales the base score by evaluation, combo and long-note rates and passes it to AddScore.
 * AddScore moves the meter, switches rank when a threshold is crossed and refreshes the numbers.
 */
using UnityEngine;
using System.Linq;

public class ScoreManager : MonoBehaviour
{
    [SerializeField]
    private SsSprite rank;
    [SerializeField]
    private SsAnimation[] rankDatas;
    [SerializeField]
    private SsSprite meter;
    [SerializeField]
    private RankMeterItem[] meterItems;
    [SerializeField]
    private SsSprite[] scoreNumbers;
    [SerializeField]
    private NumberFader combo;

    private LiveStageConfig config;
    private int targetScore;

    public SaltedInt NowScore { get; private set; }
    public int NowTapScore { get; private set; }
    public SaltedInt NowCombo { get; private set; }
    public SaltedInt MaxCombo { get; private set; }
    public SaltedInt[] Evaluations { get; private set; }
    public ScoreRank NowRank { get; private set; }
    public bool IsFullCombo { get; private set; }

    public void Initialize(int score)
    {
        SaltedInt.RegenerateSalt();
        var status = LiveStagePlayStatus.Instance;
        NowScore = SaltedInt.FromSaltedValue(status.Score, status.Salt);
        NowCombo = SaltedInt.FromSaltedValue(status.NowCombo, status.Salt);
        MaxCombo = SaltedInt.FromSaltedValue(status.MaxCombo, status.Salt);
        Evaluations = new SaltedInt[6];
        for (int i = 0; i < Evaluations.Length; i++)
        {
            // Without saved evaluations, every count starts at zero.
            if (status.Evaluations == null)
                Evaluations[i] = new SaltedInt(0);
            else
                Evaluations[i] = SaltedInt.FromSaltedValue(status.Evaluations[i], status.Salt);
        }
        targetScore = score;

        meterItems.ForEach(m => m.Initialize());
        config = LiveStageConfig.Instance;

        // Returns the rank animation to its first frame each time it finishes.
        rank.AnimationFinished += _ => rank.AnimFrame = 0;

        // Adding zero pushes the restored score to the meter, rank and display.
        AddScore(0);
    }

    public void Calculate(NoteData data, Evaluation evaluation, int baseScore)
    {
        if (evaluation.IsConnected())
        {
            ++NowCombo.Value;
            if (NowCombo.Value > MaxCombo.Value)
                MaxCombo.Value = NowCombo.Value;
        }
        else
            NowCombo.Value = 0;
        combo.UpdateNumber(NowCombo.Value);

        var rate1 = config.evaluationScoreRates[(int)evaluation];
        var rate2 = getComboBonus();
        var rate3 = data.Type == NoteType.Long ? config.longScoreRate : 1;

        // For example, base 100 with evaluation rate 1.0, combo bonus 1.2, long rate 1.5 and
        // magnification 1 gives 180; CeilToInt rounds any fraction up.
        var result = rate2 * rate1 * rate3 * config.scoreMagnification;
        NowTapScore = Mathf.CeilToInt(baseScore * result);
        AddScore(NowTapScore);

        // Slots run in reverse of the evaluation value: value 6 goes to index 0 and value 1 to
        // index 5.
        Evaluations[6 - (int)evaluation].Value++;
    }

    public void AddScore(int addScore)
    {
        NowScore.Value += addScore;

        // Meter and rank use the share of targetScore reached; for example, 450000 of 600000 gives
        // 0.75.
        var rate = (float)NowScore.Value / targetScore;
        meter.AnimFrame = Mathf.Lerp(0, meter.EndFrame, rate);

        var r = getRank(rate);
        if (NowRank != r)
        {
            NowRank = r;
            rank.Animation = rankDatas [(int)r];
            rank.Play();

            // Activates every meter item whose target rank is at or below the new rank.
            meterItems.Where(m => m.Target <= r).ForEach(m => m.Activate());
        }
        combo.SetNumberInAnimation(scoreNumbers, NowScore.Value);
    }

    private float getComboBonus()
    {
        var cs = config.comboScoreRates;
        // Scans from the end, so the last entry whose combo is not above the current combo wins,
        // which suits ascending thresholds. Below all of them the bonus is 1.
        for (int i = cs.Length - 1; i >= 0; i--)
        {
            if (cs[i].combo <= NowCombo.Value)
                return cs[i].rate;
        }
        return 1;
    }

    private ScoreRank getRank(float rate)
    {
        var rs = config.rankRates;
        // Returns the index of the last rank threshold reached, or D when none is reached.
        for (int i = rs.Length - 1; i >= 0; i--)
        {
            if (rs[i] <= rate)
                return (ScoreRank)i;
        }
        return ScoreRank.D;
    }

    public void SetFullCombo()
    {
        IsFullCombo = true;
    }
}
