/*
 * A single button whose image and tap action follow the current relation with another user. The
 * relation value indexes settings, which supplies the sprite and the UnityEvent invoked on tap.
 * Each public action method confirms through popups, sends an API request and, on success, raises
 * onRelationChange. Start subscribes a handler to that event which calls UpdateData, so a
 * successful request switches the button to the new state's image and action. friendRequestParam
 * holds the request id that cancel, permit and reject send.
 */
using System;
using System.Linq;
using Donuts;
using NetworkModel;
using Donuts.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// フレンド関係ボタンの処理
/// </summary>
public class FriendRelationButton : MonoBehaviour
{
    /// <summary>
    /// フレンド設定
    /// </summary>
    [Serializable]
    public class FriendRelationSetting
    {
        /// <summary>
        /// フレンド設定用画像
        /// </summary>
        public Sprite Image = null;
        /// <summary>
        /// フレンドボタンのコールバック
        /// </summary>
        public UnityEvent Callback = null;
    }

    /// <summary>ボタン</summary>
    [SerializeField]
    private Button button;
    /// <summary>フレンド設定</summary>
    [SerializeField]
    private FriendRelationSetting[] settings;

    /// <summary>
    /// 状態を変更するユーザーのID
    /// </summary>
    private long userId;
    /// <summary>
    /// フレンド申請のパラメーター
    /// </summary>
    private ListParam<long> friendRequestParam;
    /// <summary>
    /// ユーザーの状態
    /// </summary>
    private RelationType relationType;
    /// <summary>
    /// ボタン変更を通知するコールバック
    /// </summary>
    private Action<RelationType> onRelationChange;
    /// <summary>
    /// ボタン変更を通知するコールバック
    /// </summary>
    public event Action<RelationType> OnRelationChange
    {
        add
        {
            onRelationChange += value;
        }
        remove
        {
            onRelationChange -= value;
        }
    }

    /// <summary>
    /// アクティベートと各コールバック追加
    /// </summary>
    private void Start()
    {
        button.AddTapSE();
        // relationType is read at tap time, so the invoked action always matches the latest
        // UpdateData.
        button.onClick.AddListener(() => settings[(int)relationType].Callback.Invoke());

        // The handler passes request id 0 to UpdateData, which replaces friendRequestParam with id
        // 0.
        onRelationChange += (relationType) =>
        {
            var type = relationType;
            UpdateData(userId, 0, type);
        };
    }

    /// <summary>
    /// ユーザー情報を差し替え
    /// </summary>
    /// <param name="userId">ユーザーID</param>
    /// <param name="requestId">リクエストID</param>
    /// <param name="relationType">ユーザーの状態</param>
    public void UpdateData(long userId, long requestId = 0, RelationType relationType = RelationType.NoRelation)
    {
        this.userId = userId;
        // The request id is wrapped as a one-element list under "friendRequestId"; it is 0 when
        // not known.
        friendRequestParam = new ListParam<long>("friendRequestId", new long[] { requestId });
        this.relationType = relationType;
        // The integer value of RelationType is the settings index, so settings needs an entry for
        // every relation state used.
        button.image.sprite = settings[(int)relationType].Image;
    }

    /// <summary>
    /// フレンド申請
    /// </summary>
    public void CreateRequest()
    {
        SimplePopup.CreateYesOrNoPopup(MessageID.FriendRequestConfirm, () =>
        {
            var req = ApiClient.Instance.MakeRequest<ResFriendRequest>(
                new ListParam<long>("userId", new long[] { userId })
            );
            req.OnSuccess += res =>
            {
                SimplePopup.OkMessageWindow(MessageID.FriendSearchRequestResult);
                onRelationChange(RelationType.Requesting);
                // Single throws unless requestList has exactly one element.
                long requestId = res.requestList.Single().friendRequestId;
                // This runs after onRelationChange, whose handler reset the stored id to 0, so the
                // real request id ends up stored for a later cancel.
                friendRequestParam = new ListParam<long>("friendRequestId", new long[] { requestId });
            };
            StartCoroutine(req.Connect());
        });
    }

    /// <summary>
    /// フレンドを外す
    /// </summary>
    public void RemoveFriend()
    {
        SimplePopup.CreateYesOrNoPopup(MessageID.FriendReleaseConfirm, () =>
        {
            // Two confirmations, the second a final check, come before the release request.
            SimplePopup.CreateYesOrNoPopup(MessageID.LastConfirm, () =>
            {
                var req = ApiClient.Instance.MakeRequest<ResFriendRelease>(
                    new StringParam<long>("userId", userId)
                );
                req.OnSuccess += _ =>
                {
                    SimplePopup.OkMessageWindow(MessageID.FriendReleaseComplete);
                    onRelationChange(RelationType.NoRelation);
                };
                StartCoroutine(req.Connect());
            });
        });
    }

    /// <summary>
    /// 申請をキャンセルする
    /// </summary>
    public void CancelRequest()
    {
        SimplePopup.CreateYesOrNoPopup(MessageID.FriendRequestCancelConfirm, () =>
        {
            // Sends the stored request id, set by UpdateData or by a successful CreateRequest.
            var req = ApiClient.Instance.MakeRequest<ResRequestCancel>(friendRequestParam);
            req.OnSuccess += _ =>
            {
                SimplePopup.OkMessageWindow(MessageID.FriendRequestCancel);
                onRelationChange(RelationType.NoRelation);
            };
            StartCoroutine(req.Connect());
        });
    }

    /// <summary>
    /// 「申請許可」「申請拒否」の選択ポップを開く
    /// </summary>
    public void SelectPermitOrReject()
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTopInformation(MessageID.FriendPermitRequest);
            // Permit and Reject each lead to their own final confirmation before a request is
            // sent.
            popup.AddButton(MessageID.ButtonLabelPermitRequest, PermitRequest, MessageID.ButtonLabelRejectRequest, RejectRequest);
        }, PopUpAlphaType.Light);
    }

    /// <summary>
    /// 申請を許可
    /// </summary>
    public void PermitRequest()
    {
        SimplePopup.CreateYesOrNoPopup(MessageID.LastConfirm, () =>
        {
            var req = ApiClient.Instance.MakeRequest<ResRequestConsent>(friendRequestParam);
            req.OnSuccess += res =>
            {
                SimplePopup.OkMessageWindow(MessageID.FriendRequestPermitted);
                onRelationChange(RelationType.Friend);
            };
            StartCoroutine(req.Connect());
        });
    }

    /// <summary>
    /// 申請を拒否
    /// </summary>
    public void RejectRequest()
    {
        SimplePopup.CreateYesOrNoPopup(MessageID.LastConfirm, () =>
        {
            var req = ApiClient.Instance.MakeRequest<ResRequestRefusal>(friendRequestParam);
            req.OnSuccess += _ =>
            {
                SimplePopup.OkMessageWindow(MessageID.FriendRequestReject);
                onRelationChange(RelationType.NoRelation);
            };
            StartCoroutine(req.Connect());
        });
    }
}
