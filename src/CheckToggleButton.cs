/*
 * Check-all toggle button whose label and click argument flip together, with the handler receiving
 * true to check all.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// チェックＩＯボタン
public class CheckToggleButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Text text;

    private bool isCheckAll;

    // 初期化
    public void Initialize(Action<bool> onClick)
    {
        button.AddTapSE();
        button.onClick.AddListener(() => onClick(isCheckAll));
    }

    // ボタン更新
    public void UpdateButton(bool anyCheck)
    {
        // When nothing is checked, the next click means check all; otherwise it means uncheck all.
        isCheckAll = !anyCheck;
        text.text = MessageManager.GetMessage(isCheckAll ? MessageID.ButtonLabelCheckAll : MessageID.ButtonLabelUncheckAll);
    }
}
