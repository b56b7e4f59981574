/*
 * Shows one greeting comment: the author's card-face portrait, name, date and text. Tapping the
 * row opens the author's player info. The delete button asks for confirmation, sends a delete
 * request and, on success, has the list manager remove the comment locally.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Network;
using Donuts.Model;
using Donuts.Master;
using Donuts.Common;
using Donuts.SceneLoadParameter;

public class CommentNode : ListNodeBase<CommentListData, CommentListManager, CommentScrollList>
{
    [SerializeField] RawImage idolImage;
    [SerializeField] Text userNameText;
    [SerializeField] Text greetingDateText;
    [SerializeField] Text commentText;
    [SerializeField] CommentButton commentButton;
    [SerializeField] Button commentDeleteButton;
    [SerializeField] Button button;

    private void Start()
    {
        // Listeners are attached once in Start and read Data when tapped, so they act on whatever
        // history the row currently holds.
        commentDeleteButton.AddTapSE();
        commentDeleteButton.onClick.AddListener(deleteComment);
        button.onClick.AddListener(() =>
                {
                    var param = new PlayerInfoLoadParameter(Data.History.userId);
                    SceneManager.Instance.LoadScene(Scene.PlayerInfo, param, false, false);
                });
    }

    public override void ChangeData(int dataId, IListData data)
    {
        // The "as" cast leaves Data null for any other data type, and the next line then throws.
        Data = data as CommentListData;
        var h = Data.History;

        var cardFilename = CardMaster.GetOrDefault(h.profileCardId).GetCardFaceFileName();

        ResourceManager.Instance.LoadTexture(cardFilename, t => {
            idolImage.texture = t;
        });

        userNameText.text = h.userName;
        greetingDateText.text = h.greetingDate;
        commentText.text = h.comment;
        commentButton.UpdateData(h.userId);

        base.ChangeData(dataId, data);
    }

    void deleteComment()
    {
        // The id is captured before the popup opens. The request and the local removal use this
        // comment even if the row is refilled while the popup is open.
        var id = Data.History.greetingHistoryId;
        SimplePopup.CreateYesOrNoPopup(MessageID.ConfirmCommentDelete, delegate {
                   var request = ApiClient.Instance.MakeRequest<NetworkModel.ResGreetingCommentDelete>(
                           new ListParam<long>("greetingHistoryId", id));
                   // The local list changes only after the server reports success.
                   request.OnSuccess += _ => listManager.OnDeleteComment(id);
                   StartCoroutine(request.Connect());
                });

    }
}
