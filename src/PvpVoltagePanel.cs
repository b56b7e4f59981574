using Donuts;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// pvpのボルテージの数字とランクを初期化
/// </summary>
public class PvpVoltagePanel : MonoBehaviour {

    /// <summary>
    /// Button
    /// </summary>
    [SerializeField]
    Button button;
    
    /// <summary>
    /// ボルテージの数字を表示する
    /// </summary>
    [SerializeField]
    ImageString voltage;

    /// <summary>
    /// ランクのイメージ
    /// </summary>
    [SerializeField]
    Image rank;

    /// <summary>
    /// ランクの枠
    /// </summary>
    [SerializeField]
    Image panelRank;

	/// <summary>
	/// Pvpのランク画像の配列
	/// </summary>
	[SerializeField]
	private Sprite[] rankSprites;

    /// <summary>
    /// ボタンが押されたら出る確認画面
    /// </summary>
    [SerializeField]
    PvpVoltageCard card;

    /// <summary>
    /// 状態を初期化
    /// </summary>
    /// <param name="status">Status.</param>
    public void Initialize(ResPvpUserEventStatusBase status, bool isRival = false)
    {
        button.AddTapSE();
        voltage.Initialize(ImageString.Type.LiveStageScore30);
        voltage.SetText(status.rating);
        // ratingClass is an index into rankSprites, so every class needs a sprite.
        rank.sprite = rankSprites[status.ratingClass];

        // The cast assumes a rival status is always a RivalPvpEventStatus; a rival with rivalType
        // 0 gets the card like the player's own panel.
        if (!isRival || (status as RivalPvpEventStatus).rivalType == 0)
        {
            // Other rivals get no tap handler, no frame sprite and no card setup.
            button.onClick.AddListener(card.Show);
            panelRank.sprite = rankSprites[status.ratingClass];

            //確認画面ぶんを初期化
            card.Initialize(status, isRival);
        }
    }
}
