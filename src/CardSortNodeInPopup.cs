using UnityEngine;
using UnityEngine.UI;
using System;
using Donuts;

/// <summary>
/// [共通文言] カードソートポップアップのノードの箇所
/// </summary>
public class CardSortNodeInPopup : MonoBehaviour
{
    /// <summary>
    /// ポップアップマネージャ参照
    /// </summary>
    [SerializeField]
    private CardSortPopupManager manager;

    /// <summary>
    /// タップするボタン
    /// </summary>
    [SerializeField]
    private Button button;

    /// <summary>
    /// 表示文言テキスト
    /// </summary>
    [SerializeField]
    private Text label;

    private int value;

    /// <summary>
    /// 値を設定しactiveをオンにする
    /// </summary>
    /// <param name="value"></param>
    /// <param name="onClick"></param>
    public void Initialize(int value, Action onClick)
    {
        this.value = value;
        gameObject.SetActive(true);
        button.AddTapSE();
        // Applies the caller's change first, then has the manager redraw all nodes from the
        // updated state.
        button.onClick.AddListener(() =>
        {
            onClick();
            manager.UpdateSetting();
        });
    }

    /// <summary>
    /// 表示文言を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text) => label.text = text;

    /// <summary>
    /// 選択できるか設定
    /// </summary>
    /// <param name="currentValue"></param>
    public void SetInteractable(int currentValue) => button.interactable = value != currentValue;
}
