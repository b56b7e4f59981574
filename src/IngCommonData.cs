/*
 * Drives a level display: SetData writes the level text, fills the gauge from a rate that
 * IngPersonalLevelMaster computes, and, when a tension value is given, recolors the tension slot
 * images and toggles a max marker. The slots are first reset to the inactive gray. Then the first
 * N slots get their own colors, where N is the tension divided by one third of 100, rounded down.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ingで使用するLvの設定
/// </summary>
public class IngCommonData : MonoBehaviour
{
    public const int MaxTension = 100;
    public const int MaxTensionSlotNum = 3;
    /// <summary>
    /// Width of one tension slot in percent, about 33.33, so a tension of 100 lights three slots.
    /// </summary>
    public const float TensionOneSlotPercent = 100f/3f;

    const string TensionDiactiveCoverColor = "#B0B0B0FF";

    /// <summary>
    /// Indexed by slot number, so it needs an entry for every slot that can be lit.
    /// </summary>
    readonly string[] TensionActiveCoverColors = { "#FFD800", "#FF9700", "#FF6802" };

    [SerializeField]
    Text ingLevel;

    [SerializeField]
    Image ingGauge;

    [SerializeField]
    Image[] tensions;

    [SerializeField]
    Image tensionMax;
    
    /// <summary>
    /// データの設定
    /// </summary>
    /// <param name="level">現在のレベル</param>
    /// <param name="ingExp">ING経験値</param>
    /// <param name="tension">テンションの割合(ゲージの％。分母100)</param>
    public void SetData(long level, long ingExp, long tension = -1)
    {
        if (ingLevel != null)
        {
            ingLevel.text = level.ToString();
        }

        // ゲージに必要な値を求める。
        float rate = IngPersonalLevelMaster.GetRateForNextLevel((int)level, (int)ingExp);
        SetGauge(rate);

        // The default of -1 means no tension is shown, and the slots and max marker then keep
        // their previous state.
        if (tension == -1 || tensions.Length == 0) return;

        if (tensionMax != null)
        {
            tensionMax.gameObject.SetActive(tension >= MaxTension);
        }

        updateTensionCover(tension);
    }

    void updateTensionCover(float tension)
    {
        // Resetting first turns gray any slots lit by an earlier, higher tension.
        disableAllTensionCover();

        var coverCount = GetTensionCoverCountFromPercent(tension);

        for (int i = 0; i < coverCount; i++)
        {
            EnableTensionCover(i);
        }
    }

    void disableAllTensionCover()
    {
        var disableColor = getColor(TensionDiactiveCoverColor);
        tensions.ForEach(t => t.color = disableColor);
    }

    public void EnableTensionCover(int slotNum)
    {
        tensions[slotNum].color = getColor(TensionActiveCoverColors[slotNum]);
    }

    Color getColor(string hexColor)
    {
        var color = default(Color);
        // The parse result is ignored and whatever lands in color is returned.
        ColorUtility.TryParseHtmlString(hexColor, out color);

        return color;
    }

    public void SetGauge(float rate)
    {
        ingGauge.fillAmount = rate;
    }

    /// <summary>
    /// Example: 70 / 33.33 is about 2.1, floored to 2 lit slots; 66 is about 1.98, which floors to
    /// only 1.
    /// </summary>
    public int GetTensionCoverCountFromPercent(float value)
    {
        return Mathf.FloorToInt(value / TensionOneSlotPercent);
    }

    /// <summary>
    /// 未表示であることを表すデータ(???)を表示します。
    /// </summary>
    public void ShowUnknownData()
    {
        // Unlike SetData, this leaves the tension slot colors as they were.
        ingGauge.fillAmount = 0f;
        tensionMax.gameObject.SetActive(false);
        ingLevel.text = "??";
    }
}
