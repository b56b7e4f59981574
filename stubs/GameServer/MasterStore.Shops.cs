// Stand-in for the game server's master data reads (server not available here): what the shop and gacha answers take
// from the shipped master tables.
using System.Collections.Generic;

namespace GameServer
{
	public partial class MasterStore
	{
		// Master card ids a draw may give: every card not deleted and not material-only (role 0).
		public List<long> DrawableCardIds()
		{
			var ids = new List<long>();
			query("SELECT card_id FROM m_card WHERE delete_flg = 0 AND role = 0 ORDER BY card_id", r => ids.Add(r.GetInt64(0)));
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
	}
}
