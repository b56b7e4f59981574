/*
 * Wraps a reward given as a type, an id and a count, and looks up its master record once at
 * construction so the display properties can read it later. The constructor casts the raw type and
 * fetches at most one master, for Card, Item, CollectItem or Ornament. Name and IconFileName
 * switch on the type, reading that master for those four types and returning fixed strings for the
 * rest. GetIcon builds a temporary instance only to resolve an icon file and pass it to the
 * texture loader.
 */
using UnityEngine;
using NetworkModel;
using System;

public class RewardData {
	
	public RewardData(long type, long id, long num) {
		// The long is cast to int before the enum, so a value outside int range is truncated
		// first.
		Type = (RewardType)(int)type;
		Id = id;
		Num = num;
		
		// For every other type the four master properties stay null, and each master is read only
		// in switch cases for its own type.
		if(Type == RewardType.Card) {
			CardMaster = global::CardMaster.GetByPK(id);
		} else if(Type == RewardType.Item) {
			ItemMaster = global::ItemMaster.GetByPK(id);
		} else if(Type == RewardType.CollectItem) {
			CollectItemMaster = global::CollectionItemMaster.GetByPK(id);
		} else if(Type == RewardType.Ornament) {
			OrnamentMaster = global::IngOrnamentMaster.GetByPK(id);
		}
	}
	
	/// <summary>
	/// Passes the network item's type, id and count to the main constructor.
	/// </summary>
	public RewardData(RewardItem data)
	  : this(data.rewardType, data.rewardId, data.rewardNum) {
	}
	
	public RewardType Type { get; private set; }
	public long Id { get; private set; }
	public long Num { get; private set; }
	
	public CardMaster CardMaster { get; private set; }
	public ItemMaster ItemMaster { get; private set; }
	public CollectionItemMaster CollectItemMaster { get; private set; }
	public IngOrnamentMaster OrnamentMaster { get; private set; }
	
	public string Name {
		get {
			switch(Type) {
				case RewardType.Card:			return CardMaster.CardName;
				case RewardType.Item:			return ItemMaster.ItemName;
				case RewardType.Money:			return "G";
				case RewardType.FriendPoint:	return "เฟรนด์P";
				case RewardType.Exp:			return "EXP";
				case RewardType.CollectItem:	return CollectItemMaster.CollectionItemName;
				case RewardType.ScenarioMemory: return "เนื้อเรื่องเมโมรี่";
				case RewardType.EventPoint:		return "แต้มอีเวนท์";
				case RewardType.SeventhCoin:	return "เซเว่นคอยน์";
				case RewardType.SeventhPoint:	return "เซเว่นพอยต์";
				case RewardType.IngExp:			return "i-n-gEXP";
				case RewardType.IngMotivation:	return "แรงใจ";
				case RewardType.Ornament:		return OrnamentMaster.Name;
				case RewardType.Episode:		return "เนื้อเรื่อง";
				case RewardType.Random:		    return "ランダム";
				default: 						return null;
			}
		}
	}
	
	public string IconFileName {
		get {
			switch(Type) {
				case RewardType.Card:			return CardMaster.GetCardFaceFileName();
				case RewardType.Item:			return ItemMaster.GetItemFileName();
				case RewardType.Money:			return "icon_gold.jpg";
				case RewardType.FriendPoint:	return "icon_friend_point.jpg";
				case RewardType.Exp:			return "icon_exp.jpg";
				case RewardType.CollectItem:	return CollectItemMaster.GetItemFileName();
				case RewardType.ScenarioMemory: return "icon_memory.jpg";
				case RewardType.EventPoint:		return "icon_event_point.jpg";
				case RewardType.SeventhCoin:	return "icon_coin.jpg";
				case RewardType.SeventhPoint:	return "icon_seventh_point.jpg";
				case RewardType.IngExp:			return "icon_event_point.jpg";
				case RewardType.IngMotivation:	return "icon_event_point.jpg";
				case RewardType.Ornament:		return OrnamentMaster.GetImageFileName();
				case RewardType.Episode:		return "icon_episode.png";
				// The id is padded to three digits, so Id 7 gives icon_random_007.png, while an id
				// above 999 keeps all of its digits.
				case RewardType.Random:			return "icon_random_" + Id.ToString("000") + ".png";
				default: 						return null;
			}
		}
	}
	
	public string CardOrIconFileName {
		// Card rewards use the card file, and every other type falls back to IconFileName, which
		// is null for types not listed there.
		get { return Type == RewardType.Card ? CardMaster.GetCardFileName() : IconFileName; }
	}
	
	public string StandupIllustOrIconFileName {
		get {
            return Type == RewardType.Card ? CardMaster.GetStandUpIllustFileName() : IconFileName;
        }
    }

	/// <summary>
	/// 現在の所持数に追加した場合の個数を返す。追加が不可能な場合は-1を返す
	/// </summary>
	public long GetCurrentNum() {
		// Reads the player's current holding for these five types only, and any other type gives
		// -1.
		switch(Type) {
			case RewardType.Item:			return Player.Instance.GetItemNum(Id);
			case RewardType.Money:			return Player.Instance.UserStatus.money;
			case RewardType.Exp:			return Player.Instance.UserStatus.exp;
			case RewardType.SeventhCoin:	return Player.Instance.UserStatus.coin;
			case RewardType.SeventhPoint:	return Player.Instance.UserStatus.seventhPoint;
			default:						return -1;
		}
	}
	
	public static void GetIcon(long type, long id, Action<Texture2D> callback)
	{
		// The count is zero because only the icon is needed, though the master lookup still runs
		// for the four master-backed types.
		var reward = new RewardData(type, id, 0);
		ResourceManager.Instance.LoadTexture(reward.IconFileName, callback);
	}
}
