/*
 * Fills the player-status section from res.userStatus and wires its buttons. The buttons open the
 * friend scene, copy the user code to the clipboard, and edit the comment. Editing is a popup
 * chain: confirming the edit popup opens a confirm popup. That popup's modify button reopens the
 * edit popup with the same text, and its decide button sends the comment to the server. The
 * displayed comment changes only after the request succeeds. The relation icon is drawn by
 * updateRelationImage, which is also passed to friendNode as its callback.
 */
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// プレイヤーステータス部品.
/// </summary>
public class PlayerStatusNode : AbstractPlayerInfoNode
{
    [SerializeField] private FriendNode friendNode;
    [SerializeField] private Sprite[] typeSprites;
    [SerializeField] private Image typeImage;
    [SerializeField] private Button updateNameButton;
    [SerializeField] private Sprite[] relationSprites;
    [SerializeField] private Image relationImage;
    [SerializeField] private Text nextExpText;
    [SerializeField] private Text ingLevelText;
    [SerializeField] private Text ingNextExpText;
    [SerializeField] private Text friendCountText;
    [SerializeField] private Text maxFriendCountText;
    [SerializeField] private Button showFriendButton;
    [SerializeField] private Text playerIdText;
    [SerializeField] private Button copyIdButton;
    [SerializeField] private Text commentText;
    [SerializeField] private Button updateCommentButton;

    /// <summary>
    /// ノード初期化.
    /// </summary>
    public override void Initialize(ResPlayerInfo res, TaskQueue initTask, PlayerInfoPanel panel)
    {
        this.panel = panel;
        var status = res.userStatus;
        // userTypeId indexes typeSprites directly, so the sprites must be ordered by type id.
        typeImage.sprite = typeSprites[status.userTypeId];

        updateNameButton.onClick.AddListener(null);
        updateRelationImage((RelationType)status.relationType);
        ingLevelText.text = status.ingTotalLevel.ToString();
        ingNextExpText.text = status.ingNextLvExp.ToString();
        nextExpText.text = status.nextLvExp.ToString();
        friendCountText.text = status.friendCount.ToString();
        // The friend limit comes from the level master row for this player's level, not from the
        // response.
        maxFriendCountText.text = UserLevelMaster.GetByPK(status.level).MaxFriendNum.ToString();
        showFriendButton.AddTapSE();
        // The parameter is built once and reused for every tap.
        var param = new FriendTopLoadParameter(FriendTopManager.Type.Friend);
        showFriendButton.onClick.AddListener(() => SceneManager.Instance.LoadScene(Scene.Friend, param));
        playerIdText.text = status.userCode;
        copyIdButton.AddTapSE();
        // The lambda captures status, so it copies the user code that was shown when the node was
        // initialized.
        copyIdButton.onClick.AddListener(() =>
        {
            UniClipboard.SetText(status.userCode);
            SimplePopup.OkMessageWindow(MessageID.CopyCompleted, null);
        });
        updateCommentButton.AddTapSE();
        updateCommentButton.onClick.AddListener(() => showCommentEditPopup(commentText.text));
        // Comment editing is enabled only when the displayed user is the logged-in player.
        updateCommentButton.interactable = (status.userId == Player.Instance.UserStatus.userId);
        // friendNode receives updateRelationImage, so it redraws the relation icon through the
        // same method Initialize uses.
        friendNode.ChangeData(status, updateRelationImage);
    }
    /// <summary>
    /// フレンド状態の表示を変更する.
    /// </summary>
    private void updateRelationImage(RelationType relationType)
    {
        // The enum value indexes relationSprites. NoRelation still assigns a sprite but hides the
        // image.
        relationImage.sprite = relationSprites[(int)relationType];
        relationImage.gameObject.SetActive(!(relationType == RelationType.NoRelation));
    }
    /// <summary>
    /// コメント編集ポップアップを表示する.
    /// </summary>
    private void showCommentEditPopup(string text)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTopInformation(MessageID.EditComment);
            // Prefills the current comment and caps input at 30 characters.
            popup.AddInputField(text, maxLength: 30);
            popup.AddBottomInformation(MessageID.EditCommentAttention, TextAnchor.MiddleCenter);
            // InputTexts[0] is read when confirm is pressed, so the confirm popup gets what the
            // user typed.
            popup.AddButton(MessageID.ButtonLabelConfirm, () => showCommentConfirmPopup(popup.InputTexts[0]),
                                                                 MessageID.ButtonLabelCancel);
        });
    }
    /// <summary>
    /// コメント確認ポップアップを表示する.
    /// </summary>
    private void showCommentConfirmPopup(string text)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle(null);
            popup.AddInputField(text, false, maxLength: 30);
            popup.AddBottomInformation(MessageID.EditCommentAttention, TextAnchor.MiddleLeft);
            // Modify passes the same text back, so the edit popup reopens with the user's edits
            // intact.
            popup.AddButton(MessageID.ButtonLabelDecide, () => decideCommentConnection(text),
                                                            MessageID.ButtonLabelModify, () => showCommentEditPopup(text));
        });
    }
    /// <summary>
    /// コメント決定通信.
    /// </summary>
    private void decideCommentConnection(string text)
    {
        var param = new StringParam<string>("comment", text);
        var request = ApiClient.Instance.MakeRequest<ResPlayerCommentEdit>(param);
        // The label is updated only on success. If the request fails, the old comment stays on
        // screen.
        request.OnSuccess += _ => commentText.text = text;
        StartCoroutine(request.Connect());
    }
}
