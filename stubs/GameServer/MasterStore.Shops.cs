// Stand-in for the game server's master data reads (server not available here): what the shop and gacha answers take
// from the shipped master tables.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class MasterStore
	{
		// Master card ids a draw may give: every card not deleted and not material-only (role 0); of one character only
		// when characterId is not 0.
		public List<long> DrawableCardIds(long characterId = 0)
		{
			var ids = new List<long>();
			query("SELECT card_id FROM m_card WHERE delete_flg = 0 AND role = 0 AND ($character = 0 OR character_id = $character) ORDER BY card_id",
				r => ids.Add(r.GetInt64(0)), ("$character", characterId));
			return ids;
		}

		// The normal shop's items as (shop item id, shop category), in display order.
		public List<(long Id, long Category)> ShopItems()
		{
			var list = new List<(long, long)>();
			query("SELECT shop_item_id, shop_category FROM m_shop_item WHERE delete_flg = 0 ORDER BY priority, shop_item_id", r => list.Add((r.GetInt64(0), r.GetInt64(1))));
			return list;
		}

		// The quantity choices of the shop items as (detail id, shop item id).
		public List<(long Id, long ShopItemId)> ShopItemDetails()
		{
			var list = new List<(long, long)>();
			query("SELECT shop_item_detail_id, shop_item_id FROM m_shop_item_detail WHERE delete_flg = 0 ORDER BY shop_item_detail_id", r => list.Add((r.GetInt64(0), r.GetInt64(1))));
			return list;
		}

		// The prizes bought with points of a kind (category: the RewardType of the points) as (prize id, shop category,
		// trade limit), in display order.
		public List<(long Id, long Category, long Limit)> Prizes(long category)
		{
			var list = new List<(long, long, long)>();
			query("SELECT shop_prize_id, shop_category, trade_count_limit FROM m_prizeshop_item WHERE delete_flg = 0 AND category = $category ORDER BY priority, shop_prize_id",
				r => list.Add((r.GetInt64(0), r.GetInt64(1), r.GetInt64(2))), ("$category", category));
			return list;
		}
	
		// A shop sale (m_shop_item_detail with its m_shop_item): the item, how it is paid, its price and count.
		public (long ItemId, long PriceType, long Price, long Num)? ShopSale(long detailId)
		{
			(long, long, long, long)? sale = null;
			query("SELECT s.item_id, s.price_type, d.price, d.sale_num FROM m_shop_item_detail d JOIN m_shop_item s ON s.shop_item_id = d.shop_item_id WHERE d.delete_flg = 0 AND s.delete_flg = 0 AND d.shop_item_detail_id = $id",
				r => sale = (r.GetInt64(0), r.GetInt64(1), r.GetInt64(2), r.GetInt64(3)), ("$id", detailId));
			return sale;
		}

		// The contents of the random reward table tableId (a random prize's prize id): the m_prizeshop_item rows of the
		// points kind Random (category 15, which no prize shop lists) whose shop category is the table, as (reward type,
		// id, number).
		public List<(long Type, long Id, long Num)> RandomRewards(long tableId)
		{
			var list = new List<(long, long, long)>();
			query("SELECT prize_type, prize_id, prize_num FROM m_prizeshop_item WHERE delete_flg = 0 AND category = 15 AND shop_category = $table ORDER BY priority, shop_prize_id",
				r => list.Add((r.GetInt64(0), r.GetInt64(1), r.GetInt64(2))), ("$table", tableId));
			return list;
		}

		// A prize (m_prizeshop_item): the points it costs (category), what it gives, its price and trade limit.
		public (long Category, long Type, long Id, long Num, long Price, long Limit)? Prize(long shopPrizeId)
		{
			(long, long, long, long, long, long)? prize = null;
			query("SELECT category, prize_type, prize_id, prize_num, price, trade_count_limit FROM m_prizeshop_item WHERE delete_flg = 0 AND shop_prize_id = $id",
				r => prize = (r.GetInt64(0), r.GetInt64(1), r.GetInt64(2), r.GetInt64(3), r.GetInt64(4), r.GetInt64(5)), ("$id", shopPrizeId));
			return prize;
		}
	
		// The experience a player of this level and experience still needs for the next level (0 at the top level).
		public long NextLevelExp(long level, long exp)
		{
			long next = -1;
			query("SELECT accumulate_exp FROM m_user_level WHERE delete_flg = 0 AND level = $level", r => next = r.GetInt64(0), ("$level", level + 1));
			return next < 0 ? 0 : Math.Max(0, next - exp);
		}
	
		// A card's rarity id (0 when the card is unknown).
		public long CardRarity(long cardId)
		{
			long rarity = 0;
			query("SELECT rarity_id FROM m_card WHERE card_id = $id", r => rarity = r.GetInt64(0), ("$id", cardId));
			return rarity;
		}
	}
}
