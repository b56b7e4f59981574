/*
 * Displays one opponent: card-face portrait, name, level, type, win and loss counts, and friend
 * usage. Its detail button first calls the data's callback with the row's index, then opens that
 * player's info scene.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using UnityEngine;
using UnityEngine.UI;

public class CollectEnemyNode : ListNodeBase<CollectEnemyListData, CollectEnemyListManager, CollectEnemyScrollList>
{
    [SerializeField]
    RawImage cardFaceImage;
    [SerializeField]
    Text name;
    [SerializeField]
    Text level;
    [SerializeField]
    Text friend;
    [SerializeField]
    Text type;
    [SerializeField]
    Text win;
    [SerializeField]
    Text lose;
    [SerializeField]
    CanvasButton button;

    void Start()
    {
        // Marks this row as selectable by the list framework.
        IsSelectable = true;
        button.SetType(MessageID.ButtonLabelDetail);
        button.ButtonTapped += delegate
        {
            // The callback receives this row's index before the scene load begins.
            Data.Callback(DataId);
            var param = new PlayerInfoLoadParameter(Data.UserId);
            SceneManager.Instance.LoadScene(Scene.PlayerInfo, param, false, false);
        };
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (CollectEnemyListData)iData;

        // The face file name comes from the card that CardMaster.GetOrDefault returns for the
        // profile card id.
        string cardFaceFile = CardMaster.GetOrDefault(Data.ProfileCardId).GetCardFaceFileName();
        ResourceManager.Instance.LoadTexture(cardFaceFile, s =>
        {
            cardFaceImage.texture = s;
        });
        name.text = Data.UserName;
        level.text = Data.Level.ToString();
        type.text = CardTypeMaster.GetByPK(Data.UserTypeId).TypeName;
        win.text = MessageManager.GetMessage(MessageID.UserBattleEnemyInfoWin, Data.WinNum);
        lose.text = MessageManager.GetMessage(MessageID.UserBattleEnemyInfoLose, Data.LoseNum);
        // Shows the current friend count over the maximum; for example, 12 and 30 display as
        // "12/30".
        friend.text = Data.FriendNum + "/" + Data.MaxFriendNum;
        base.ChangeData(dataId, iData);
    }
}
