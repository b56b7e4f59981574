using UnityEngine;

/// <summary>
/// アイテムのリスト管理
/// </summary>
public class ItemListManager : TabListManagerBase<ItemListData, ItemScrollList>
{
    /// <summary>
    /// ユーザーバトルEPPT用のポップアップ
    /// </summary>
    [SerializeField]
    private CpRecoveryItemUseConfirmPopup itemUsePopup;
    public CpRecoveryItemUseConfirmPopup ItemUsePopup => itemUsePopup;

    /// <summary>
    /// アイテムリスト状態の更新
    /// </summary>
    public virtual void UpdateItemList()
    {
        // Reloads the same data list; owned counts change only if the entries were updated
        // beforehand.
        Reload(listDatas);
    }
}
