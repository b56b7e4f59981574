/*
 * Draws one present cell and handles taps on it. A short tap toggles selection, showing the info
 * panel when selecting and hiding it when deselecting. It refuses the selection with an alert when
 * HasPlayerMaxNum reports the limit. A long tap opens a card or ornament detail popup, or the info
 * panel for other rewards. ChangeData binds the cell to its PresentListData, and UpdateData
 * refreshes the button, check mark and selection frame from that data.
 */
using Donuts;

using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Logic.EnumHelper;

/// <summary>
/// プレゼント画面の子リストのプレゼントクラス
/// </summary>
public class PresentNode : IconListChildNodeBase<PresentParentListData, PresentListManagerBase, PresentScrollList, PresentParentNode, PresentListData>
{
    /// <summary>
    /// 選択フレーム画像
    /// </summary>
    [SerializeField]
    protected Image selectFrame = null;

    /// <summary>
    /// 選択マスク画像
    /// </summary>
    [SerializeField]
    private Image selectMask = null;

    /// <summary>
    /// チェックボタン
    /// </summary>
    [SerializeField]
    private Image check = null;

    /// <summary>
    /// リワードアイコン
    /// </summary>
    [SerializeField]
    private RewardIcon iconData = null;

    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    private Button button = null;

    /// <summary>
    /// ロングタップコントローラー
    /// </summary>
    [SerializeField]
    private LongTapController longtap = null;

    /// <summary>
    /// プレゼントのリワード名
    /// </summary>
    private string presentName;

    /// <summary>
    /// プレゼントの説明文
    /// </summary>
    private string description;

    /// <summary>
    /// Scene開始時に呼ばれる
    /// </summary>
    private void Start()
    {
        button.onClick.AddListener(() =>
        {
            // Taps are ignored while the long-tap controller reports it was invoked, so the
            // long-tap action does not also toggle selection.
            if (longtap.IsInvoked)
            {
                return;
            }

            //プレゼント情報の表示・非表示
            if (!data.IsSelected)
            {
                parent.ListManager.PresentInfoPanel.Show(data.RewardData.Name, data.PresentInfo);
            }
            else
            {
                parent.ListManager.PresentInfoPanel.Hide();
            }

            if (!data.IsSelected)
            {
                // Only a new selection is checked against limits; deselecting is always allowed.
                var hasMax = data.HasPlayerMaxNum();

                //最大数に到達しているアイテムは選択できない
                if (hasMax)
                {
                    parent.ListManager.TextAlert.Show(MessageID.PresentBoxReceiveFull, transform);
                    // PickupChild is called on the refused path as well as after a toggle.
                    parent.PickupChild();
                    return;
                }
            }

            data.SetIsSelected(!data.IsSelected);
            parent.PickupChild();
        });

        //ロングタップ
        longtap.OnLongTap.AddListener(() =>
        {
            //カード
            if (data.RewardData.Type == RewardType.Card)
            {
                BasePopUp<IdolDetailPopup>.CreateInstance((popup) =>
                {
                    // The card's sparkle time is passed to the detail popup along with its master
                    // data.
                    var sparkleTime = data.SparkleTime;
                    popup.Manager.SetMaster(data.RewardData.CardMaster, () => popup.Show(), false, false, false, sparkleTime);
                    popup.Manager.ShowMessageBar(data.PresentInfo);
                }, PopUpAlphaType.Light);
            }
            //オーナメント
            else if (data.RewardData.Type == RewardType.Ornament)
            {
                BasePopUp<OrnamentDetailPopup>.CreateInstance((popup) =>
                {
                    var ornament = popup.GetComponentInChildren<OrnamentDetail>();
                    ornament.SetDataForOnlyWatching(data.RewardData.OrnamentMaster);
                    popup.Show();
                }, PopUpAlphaType.Light);
            }
            else
            {
                parent.ListManager.PresentInfoPanel.Show(data.RewardData.Name, data.PresentInfo);
            }
        });

        UpdateData();
    }

    /// <summary>
    /// データを変更する
    /// </summary>
    /// <param name="iData">データ</param>
    public override void ChangeData(IListData iData)
    {
        data = iData as PresentListData;

        // Interactability comes from the data, so an expired interim present stays unclickable
        // after rebinding.
        IsSelectable = data.IsSelectable;

        // Empty placeholders hide the cell and are forced to be unselected.
        gameObject.SetActive(!data.IsEmpty);

        if (data.IsEmpty)
        {
            // On a fresh placeholder this changes no totals, since it was never selected, and its
            // null RewardData is not read.
            data.SetIsSelected(false);
            return;
        }

        iconData.SetData(data.RewardData);
        presentName = data.RewardData.Name;
        description = data.PresentInfo;
        UpdateData();
    }

    /// <summary>
    /// プレゼントの情報を更新する
    /// </summary>
    public override void UpdateData()
    {
        if (data != null)
        {
            button.interactable = IsSelectable;
            check.gameObject.SetActive(data.IsSelected);
            updateSelectFrame();
        }
    }

    /// <summary>
    /// 選択フレームを表示クラス
    /// </summary>
    /// <param name="forceShow">強制的に表示するか</param>
    protected void updateSelectFrame(bool forceShow = false)
    {
        // The mask appears only for card and ornament rewards, while the frame shows for any
        // selected or forced entry; forceShow is how expired interim presents keep their frame.
        var isValidTypes = !data.IsEmpty && (data.RewardData.Type == RewardType.Card || data.RewardData.Type == RewardType.Ornament);
        selectMask.enabled = isValidTypes && (data.IsSelected || forceShow);
        selectFrame.gameObject.SetActive(data.IsSelected || forceShow);
    }
}
