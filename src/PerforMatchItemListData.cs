/*
 * Overrides the tap for team match event items. With none owned, it opens the event-item shop with
 * a back parameter naming the Item panel. Otherwise it shows a notice for SpyConey items, or a
 * Yes/No confirm whose Yes passes this item to UseTeamBattleItem.
 */
using UnityEngine;
using NetworkModel;

/// <summary>
/// パフォーマンスチーム大会用
/// </summary>
public class PerforMatchItemListData : EventItemListData
{
    public override void OnTap(ItemListManager listManager)
    {
        if (CurrentItemNum <= 0)
        {
            //ショップに遷移
            var pfBackParam = new PerforMatchShopBackLoadParameters(PerforMatchTopMenu.PanelType.Item);

            SceneManager.Instance.ChangeBackParameter(pfBackParam);
            var param = new ShopLoadParameter(ItemCategory.EventItem);
            SceneManager.Instance.LoadScene(Scene.Shop, param);
        }
        else
        {
            // イベントアイテムは
            if (Master.EffectType == (int)ItemEffectType.SpyConey)
            {
                SimplePopup.OkMessageWindow(MessageManager.GetMessage(MessageID.PerforMatchCanUseOnlyBattle, Master.ItemName), null);
                return;
            }
            // 使用するための確認ダイアログを出しつつ、
            BasePopUp<SimplePopup>.CreateInstance((popup) =>
            {
                popup.AddTopInformation(MessageID.SelectItemUseConfirm, Master.ItemName);
                if (Master.EffectType == (int)ItemEffectType.EpCharge)
                {
                    // For EpCharge items the confirm also shows the user's gauge value, passed
                    // twice, and the event CP maximum from the PerforMatchCommonData session. Both
                    // casts require listManager to be a TeamBattleItemListManager.
                    var u = (listManager as TeamBattleItemListManager).EpGauge.UserEpGaugeNum;
                    var e = Player.Instance.GetSession<ResTeamBattleMain>(SessionKey.PerforMatchCommonData).teamBattleUserStatus.eventCp.maxPoint;
                    popup.AddEventItemUseConfirmArea(Master, CurrentItemNum, u, u, e);
                }
                popup.AddButton(MessageID.ButtonLabelYes, () =>
                {
                    // ok の時だけアイテムの使用
                    var team = (TeamBattleItemListManager)listManager;
                    team.UseTeamBattleItem(this);

                }, MessageID.ButtonLabelNo);

            }, PopUpAlphaType.Light);
        }
    }
}
