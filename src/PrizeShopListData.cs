/*
 * Wraps one prize shop item. The constructor looks up its master record by shopPrizeId and builds
 * the reward from it. IsTradable decides whether the item can be exchanged now, based on the
 * player's exp and item limits, the trade time limit and the remaining supply.
 */
using System;
using Donuts;
using Donuts.Common;
using Logic.EnumHelper;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;


public class PrizeShopListData : BaseShopListData
{
    public PrizeShopListData(PrizeItem item)
    {
        IsSelected = false;
        IsPickuped = false;
        PrizeItem = item;
        Master = PrizeshopItemMaster.GetByPK(item.shopPrizeId);
        RewardData = new RewardData(Master.PrizeType, Master.PrizeId, Master.PrizeNum);
		SupplyCount = item.supplyCount;
    }

    public PrizeItem PrizeItem { get; private set; }
    public PrizeshopItemMaster Master { get; private set; }
    public RewardData RewardData { get; private set; }

    public bool IsTradable()
    {
        // 経験値は上限超えてなら交換しない
        var type = RewardData.Type;
        // A nextLvExp at or below zero is treated as the exp cap being reached.
        if (type == RewardType.Exp && Player.Instance.UserStatus.nextLvExp <= 0)
        {
            return false;
        }

        // アイテムは消耗品以外で上限を超えるなら交換しない(未所持含め)
        if (type == RewardType.Item)
        {
            var master = RewardData.ItemMaster;
            // Consumable items stay tradable even when the player already holds MaxNum.
            if (!master.IsConsumeItem() && Player.Instance.GetItemNum(master.ItemId) >= master.MaxNum)
            {
                return false;
            }
        }

        // A tradeTimeLimit of 0 means no time limit; otherwise the current Unix time must be
        // before it.
        if (PrizeItem.tradeTimeLimit != 0)
        {
            var remainSec = PrizeItem.tradeTimeLimit - Donuts.Common.Utility.GetUnixTime();
            if (remainSec <= 0) return false;
        }
        // A supply count of zero blocks trading.
        return SupplyCount != 0;
    }
}
