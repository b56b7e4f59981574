/*
 * Button helper whose Open plays the tap sound and opens the help page selected by the serialized
 * help ID and sub ID in the web view.
 */
using UnityEngine;
using Donuts;

/// <summary>
/// ヘルプを開く用のボタンに付ける
/// </summary>
public class HelpOpener : MonoBehaviour
{
    [SerializeField]
    private HelpID helpId;

    [SerializeField]
    private HelpSubID helpSubId;

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        SoundManager.Instance.PlaySE(SE.ButtonTap);
        WebViewManager.Instance.OpenHelp(helpId, helpSubId);
    }
}
