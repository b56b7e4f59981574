/*
 * Fills a live status panel from a Pc record: the place image by id, score, audience count, a full
 * marker, and the satisfaction rate. The rate is shown in one of three styled text slots chosen by
 * rank. With no record, dashes fill the text, the low slot is used and place image 0 is loaded.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using uTools;

/// <summary>
/// ING画面でのON AIR表示
/// </summary>
public class IngHomePcDisplay : MonoBehaviour
{
    const string PlaceFilePath = "panic_place_pc_name_{0}.png";
    /// <summary>
    /// Rates under 50 rank Low, 50 to 99 rank Middle, and 100 or more rank High.
    /// </summary>
    const int ChangeTextBorder = 50;

	enum Rank
    {
        Low,
        Middle,
        High
    }

    [SerializeField]
    RawImage place;

    [SerializeField]
    ImageString score;

    [SerializeField]
    ImageString audienceNum;

    [SerializeField]
    Image fullImage;

    [SerializeField]
    ImageString[] satisficationRates;

    [SerializeField]
    GameObject[] satisficationRateParents;

    [SerializeField]
    IngHomeMenuBase menu;

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(NetworkModel.Pc pcData, TaskQueue task)
    {
        if (pcData == null)
        {
            string zeros = "---";
            score.SetText(zeros);
            audienceNum.SetText(zeros);

            // Rank values double as indices into both arrays, so each needs at least three entries
            // in Low, Middle, High order.
            satisficationRateParents[(int)Rank.Low].gameObject.SetActive(true);
            satisficationRates[(int)Rank.Low].SetText("--");
            task.EnqueueLoadTexture(string.Format(PlaceFilePath, 0), (t) => { place.texture = t; });

            return;
        }

        task.EnqueueLoadTexture(string.Format(PlaceFilePath, pcData.placeId), (t) => { place.texture = t; });

        score.SetText(pcData.score);
        fullImage.gameObject.SetActive(pcData.isFull);
        audienceNum.SetText(pcData.audienceNum);

        // 満足度の数値による文字色変更
        var rank = Rank.Low;
        // Example: a rate of 75 is neither 100 or more nor under 50, so it lands in Middle.
        if (pcData.satisfactionRate >= (ChangeTextBorder * 2))
        {
            rank = Rank.High;
        }
        else if (pcData.satisfactionRate < ChangeTextBorder)
        {
            rank = Rank.Low;
        }
        else
        {
            rank = Rank.Middle;
        }

        // Only the chosen slot is turned on here; no slot is turned off.
        satisficationRateParents[(int)rank].gameObject.SetActive(true);
        satisficationRates[(int)rank].SetText(pcData.satisfactionRate);
    }

    public void ToggleShow(bool isShow)
    {
        if (isShow)
        {
            menu.Show();
        }
        else
        {
            menu.Hide();
        }
    }
}
