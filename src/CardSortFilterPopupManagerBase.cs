using UnityEngine;
using UnityEngine.UI;
using Donuts;
using System;

/// <summary>
/// 絞り込みと並び替えの共通UI設定
/// </summary>
public abstract class CardSortFilterPopupManagerBase : MonoBehaviour
{
    /// <summary>
    /// カードフィルタ一覧
    /// </summary>
    [SerializeField]
    private RectTransform content;

    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// タイトル文言
    /// </summary>
    [SerializeField]
    private Text title;

    /// <summary>
    /// 確定ボタン
    /// </summary>
    [SerializeField]
    private Button ok;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField]
    private Button[] close;

    /// <summary>
    /// リセットボタン
    /// </summary>
    [SerializeField]
    private Button reset;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="category"></param>
    /// <param name="onDecide"></param>
    /// <param name="onCancel"></param>
    public abstract void Initialize<T>(SortFilterCategory category, Action<T> onDecide, Action onCancel) where T : class, ICardSortFilterState;

    /// <summary>
    /// 共通の初期化
    /// </summary>
    /// <param name="title"></param>
    /// <param name="onDecide"></param>
    /// <param name="onCancel"></param>
    /// <param name="onReset"></param>
    protected void initializeBase(MessageID title, Action onDecide, Action onCancel, Action onReset)
    {
        this.title.text = MessageManager.GetMessage(title);
        // The content is activated before the scroll check, so its size is measured on the next
        // frame.
        content.gameObject.SetActive(true);
        // Waits one frame for layout to settle. Vertical scrolling is enabled only when the
        // content is taller than the viewport.
        StartCoroutine(GameUtility.WaitFrame(() =>
         scrollRect.vertical = scrollRect.viewport.sizeDelta.y < scrollRect.content.sizeDelta.y
        , 1));

        ok.AddTapSE();
        ok.onClick.AddListener(() => onDecide());

        // Every close button triggers the same cancel callback.
        foreach (var c in close)
        {
            c.AddCancelSE();
            c.onClick.AddListener(() => onCancel());
        }

        reset.AddTapSE();
        reset.onClick.AddListener(() => onReset());
    }
}
