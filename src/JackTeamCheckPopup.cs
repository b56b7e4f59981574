/*
 * Shows the panel of the given team and closes on OK without reporting anything back to the
 * caller.
 */
using UnityEngine;


/// <summary>
/// ジャックで使用するチームの編集＆確認するポップアップ
/// </summary>
public class JackTeamCheckPopup : FlatPopup<JackTeamCheckPopup>
{
    /// <summary>
    /// データを設定する
    /// </summary>
    public void SetData(long teamId)
    {
        // 選択したチームのパネルをセットする
        JackTeamPanelBase panel = getChild<JackTeamPanelBase>("TeamBase");
        // The long team id is cast to int for the panel.
        panel.SetData((int)teamId, false);

        // OKボタンを押した際のイベントを登録
        UnityEngine.UI.Button btn = setOKButton();
        btn.onClick.AddListener(this.Hide);

        this.setCloseButton(false);
    }
}
