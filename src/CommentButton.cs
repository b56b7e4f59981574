/*
 * Lets the player edit their greeting message. A tap opens a popup whose text input is pre-filled
 * from the locally saved greeting. Send posts that text, together with the userId given to
 * UpdateData, to the server. The new text is written to local save data only after the request
 * succeeds, so a failed request leaves the stored greeting unchanged.
 */
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンド詳細に出る挨拶変更ボタン処理
/// </summary>
public class CommentButton : MonoBehaviour
{
    /// <summary>ボタン</summary>
    [SerializeField]
    private Button button;
    /// <summary>挨拶変更ポップアップのタイトル</summary>
    [SerializeField]
    private Sprite commentPopupTitleSprite;

    /// <summary>
    /// 挨拶を変更するプレイヤーのID
    /// </summary>
    private long userId;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        button.AddTapSE();
        button.onClick.AddListener(ShowCommentEditPopup);
    }

    /// <summary>
    /// 挨拶をユーザーIDで差し替え
    /// </summary>
    /// <param name="userId">ユーザーID</param>
    public void UpdateData(long userId)
    {
        // Set this before the popup is sent; until then userId keeps the long default of 0.
        this.userId = userId;
    }

    /// <summary>
    /// 挨拶ポップアップを表示
    /// </summary>
    public void ShowCommentEditPopup()
    {
        // Falls back to the default comment message when no greeting has been saved yet.
        string comment = SaveManager.GetString(SaveKey.greetingMessage, MessageManager.GetMessage(MessageID.DefaultComment));
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle(commentPopupTitleSprite);
            popup.AddTopInformation(MessageID.EditComment);
            // This is the only input added, so InputTexts[0] in the Send action below reads this
            // field.
            popup.AddInputField(comment, true, 30, true);
            popup.AddBottomInformation(MessageID.EditCommentAttention, TextAnchor.MiddleCenter);
            // The field is read when Send is clicked, so whatever the player typed is sent.
            popup.AddButton(MessageID.ButtonLabelSend, () => sendComment(popup.InputTexts[0]), MessageID.ButtonLabelCancel, null);
        }, PopUpAlphaType.Light);
    }

    /// <summary>
    /// 送信
    /// </summary>
    /// <param name="text">挨拶本文</param>
    private void sendComment(string text)
    {
        var reqPostComment = ApiClient.Instance.MakeRequest<ResGreeting>(
            new StringParam<string>("comment", text, true),
            new StringParam<long>("userId", userId)
        );
        reqPostComment.OnSuccess += _ =>
        {
            SimplePopup.OkMessageWindow(MessageID.CommentSent);
            SaveManager.SetString(SaveKey.greetingMessage, text);
        };
        // The request only runs once its Connect coroutine is started on this component.
        StartCoroutine(reqPostComment.Connect());
    }
}
