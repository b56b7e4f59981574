/*
 * Drives a horizontal score gauge for the lesson game. InitializeGaugeScore sets the maximum score
 * and shrinks the bar. Each AddScore clamps the running total to that maximum and restarts a
 * 0.6-second eased width animation toward the new ratio of the 664-unit bar. It also switches on
 * the display object for any newly reached rank. The animation coroutine steps by the manager's
 * DeltaTime, so it advances at whatever pace that manager reports. GetRank works from the same
 * score ratio: Great from one half and Excellent from three quarters, both inclusive.
 */
using UnityEngine;
using System.Collections;

public class PrivateLessonGameScoreGauge : MonoBehaviour
{
    /// <summary>スコアゲージ最大幅.</summary>
    private const float ScoreGaugeMaxLength = 664f;
    /// <summary>良の境界.</summary>
    private const float RankBorderGreat = 0.5f;
    /// <summary>優の境界.</summary>
    private const float RankBorderExcellent = 0.75f;
    /// <summary>スコアゲージのアニメ時間.</summary>
    private const float ScoreGaugeAnimeTime = 0.6f;
    /// <summary>ゲージの最低サイズ.</summary>
    private const float GaugeMinimumSize = 1f;

    /// <summary>evaluation.</summary>
    public enum Rank
    {
        /// <summary>
        /// Values start at 1 and AddScore uses them as indexes into gameObjectRanks, so that array
        /// needs an element at index 3 for Excellent. Index 0 is never read here.
        /// </summary>
        Good = 1,
        Great,
        Excellent,
    }

    /// <summary>ゲージのtransform.</summary>
    [SerializeField] private RectTransform transformScoreGauge = null;
    /// <summary>管理者クラス.</summary>
    [SerializeField] private PrivateLessonGameSceneBaseManager manager = null;
    /// <summary>ランクのゲームオブジェクト.</summary>
    [SerializeField] private GameObject[] gameObjectRanks = null;
    /// <summary>現在の得点.</summary>
    private int scoreNow = 0;
    /// <summary>合計点.</summary>
    private int scoreMax = 0;
    /// <summary>スコアのターゲット幅.</summary>
    private float scoreWidthTarget = 0f;
    /// <summary>現在のスコアの幅.</summary>
    private float currentScoreWidth = 0f;
    /// <summary>スコアアニメ用時間.</summary>
    private float scoreAnimTime = 0f;
    /// <summary>スコアのアニメの時間.</summary>
    private float scoreAnimTimelength = 0f;
    /// <summary>前回のランク.</summary>
    private Rank lastRank = Rank.Good;

    /// <summary>Gets the score.</summary>
    public int Score { get { return scoreNow; } }

    /// <summary>ゲージの初期化、最大値決定、起動.</summary>
    /// <param name="max">Max.</param>
    public void InitializeGaugeScore(int max)
    {
        scoreMax = max;
        scoreNow = 0;
        scoreWidthTarget = 0f;
        scoreAnimTime = 0f;

        // The bar is reset to the minimum width of 1 rather than 0. currentScoreWidth is not
        // touched, so the next animation starts from the width it held before.
        transformScoreGauge.sizeDelta = new Vector2(GaugeMinimumSize, transformScoreGauge.rect.height);
        // Starting from Good means AddScore never activates the Good object. Only the Great and
        // Excellent objects are switched on, when first reached.
        lastRank = Rank.Good;
    }

    /// <summary>得点.</summary>
    /// <param name="score">Score.</param>
    public void AddScore(int score)
    {
        // The score is still zero on the first add after initialization, so the gauge object is
        // shown at that point.
        if (scoreNow == 0)
        {
            transformScoreGauge.gameObject.SetActive(true);
        }

        // Example: max 100, current 90, add 20 gives Mathf.Min(110, 100) = 100.
        scoreNow = Mathf.Min(scoreNow + score, scoreMax);
        setScoreGauge();

        var rank = GetRank();
        // Rank objects are only switched on here, never off. Going from 40 to 80 out of 100 jumps
        // from Good straight to Excellent, so the Great object is not activated in that case.
        if(lastRank != rank)
        {
            gameObjectRanks[(int)rank].SetActive(true);
            lastRank = rank;
        }
    }

    /// <summary>ゲージの計算を行う.</summary>
    private void setScoreGauge()
    {
        // Example: 60 of 100 gives ratio 0.6 and a target width of 664 × 0.6 = 398.4.
        var ratio = (float)scoreNow / scoreMax;
        scoreWidthTarget = ScoreGaugeMaxLength * ratio;

        // Each call resets the shared timer and starts another coroutine. Every running coroutine
        // reads and writes the same timer and width fields.
        scoreAnimTime = ScoreGaugeAnimeTime;
        scoreAnimTimelength = scoreAnimTime;
        StartCoroutine(scoreGaugeAnimPlay());
    }

    /// <summary>ゲージをアニメーションさせる.</summary>
    /// <returns>The gauge anim play.</returns>
    private IEnumerator scoreGaugeAnimPlay()
    {
        while (scoreAnimTime > 0.0f)
        {
            scoreAnimTime -= manager.DeltaTime;

            if (scoreAnimTime > 0.0f)
            {
                var scoreLength = scoreWidthTarget - currentScoreWidth;
                // The step is the gap times the elapsed fraction. With 0.5 s left of 0.6 and a gap
                // of 100: 100 − 100 × 0.5 / 0.6 ≈ 16.7. The fraction grows as time runs out, so
                // the bar closes on the target quickly near the end.
                var animLength = scoreLength - (scoreLength * scoreAnimTime / scoreAnimTimelength);

                currentScoreWidth += animLength;
            }
            else
            {
                // Once time runs out, the width snaps exactly to the target so rounding in the
                // eased steps leaves no gap.
                scoreAnimTime = 0f;
                currentScoreWidth = scoreWidthTarget;
            }

            transformScoreGauge.sizeDelta = new Vector2(currentScoreWidth,
                    transformScoreGauge.rect.height);

            yield return null;
        }
    }

    public Rank GetRank()
    {
        // Example: 75 of 100 gives 0.75, which counts as Excellent because the borders are
        // inclusive.
        var scoreRatio = (float)scoreNow / (float)scoreMax;

        if(scoreRatio >= RankBorderExcellent)
            return Rank.Excellent;
        else if(scoreRatio >= RankBorderGreat)
            return Rank.Great;
        else
            return Rank.Good;
    }
}
