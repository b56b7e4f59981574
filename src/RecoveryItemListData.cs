/*
 * Routes owned recovery items. Non-Lesson items open the list manager's use-confirm popup, which
 * gets UpdateItemList and a callback that re-enters buttonAction. Lesson items load IngHome only
 * when the OpenIng session flag is set, after setting IngHomeFromItemSelect; otherwise a condition
 * message is shown.
 */
using UnityEngine;

public class RecoveryItemListData : ItemListData
{
    protected override Scene targetScene
    {
        get
        {
            switch ((ItemEffectType)Master.EffectType)
            {
                case ItemEffectType.Lesson:
                    return Scene.IngHome;

                default:
                    return Scene.None;
            }
        }
    }

    protected override void buttonAction(ItemListManager listManager)
    {
        if(Master.EffectType != (int)ItemEffectType.Lesson)
        {
            // ユーザバトル EPPTかつ、SSRの時
            listManager.ItemUsePopup.CreateInstance(this, listManager.UpdateItemList, () => { buttonAction(listManager); });
            return;
        }

        var isOpenIng = Player.Instance.GetSession<bool>(SessionKey.OpenIng);

        if (isOpenIng)
        {
            Player.Instance.SetSession(SessionKey.IngHomeFromItemSelect, true);
            base.buttonAction(listManager);
        }
        else
        {
            SimplePopup.OkMessageWindow(MessageID.IngOpenCondition);
        }
    }
}
