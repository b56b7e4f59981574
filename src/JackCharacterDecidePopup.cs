/*
 * Confirmation popup for a character choice: it shows the icon and name, and OK runs the caller's
 * callback and then hides the popup.
 */
using System;
using UnityEngine;


/// <summary>
/// ジャック素材のキャラクター選択確認をするポップアップ
/// </summary>
public class JackCharacterDecidePopup : FlatPopup<JackCharacterDecidePopup>
{
    /// <summary>
    /// データをセットする
    /// </summary>
    public void SetData(Sprite iconSprite, string name, Action onDecide)
    {
        // キャラクターアイコンをセット
        getChild<UnityEngine.UI.Image>("Character/Mask/Icon").sprite = iconSprite;

        // キャラクター名をセット
        getChild<UnityEngine.UI.Text>("Character/Name").text = name;

        // OKボタンのイベントを登録
        UnityEngine.UI.Button button = setOKButton();
        button.onClick.AddListener(
            () =>
            {
                // onDecide runs before Hide, so the caller's action happens while this popup is
                // still open.
                onDecide();
                this.Hide();
            });

        // 閉じるボタンを非表示にして、ライブステージから呼ばれるパターンの閉じるボタンがスクリプト内で呼ばれるようにする
        this.setCloseButton(false);
        // The close handling is set up for the live stage, after the standard close button is
        // turned off.
        setLiveStageCloseButton();
    }
}
