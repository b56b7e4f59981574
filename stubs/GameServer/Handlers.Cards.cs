// Stand-in for the game server's card and item screens (server not available here): the library, dormitories, card
// sale, the profile card, unit edits and item produce, answered from GameState and the master database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	// A dormitory: cards kept apart from the player's own card list (PlayerState.Cards holds the affiliated ones).
	public class DormitoryState
	{
		public long Id;
		public string Name;
		public long MaxNum;
		public readonly List<CardState> Cards = new List<CardState>();
	}

	public partial class Handlers
	{
		// The base sale price of a card by rarity id, as the client shows it (MasterData.RaritySalePriceBase): a card
		// sells for (10 + level) * base / 10.
		static readonly long[] salePriceBase = { 2000, 50, 100, 200, 400, 1000, 2000, 2000, 4000, 1500, 3000 };

		// Every player holds the first dormitory, given free, of this size. More can be bought, up to DormitoryMaxCount,
		// each of the first one's size, and each enlarged by DormitoryExtendNum rooms up to DormitoryMaxNum; a dormitory
		// or an extension costs DormitoryPrice coins.
		const long FirstDormitoryMaxNum = 50, DormitoryMaxCount = 3, DormitoryExtendNum = 10, DormitoryMaxNum = 70, DormitoryPrice = 10;

		partial void addCards()
		{
			Table["library/main"] = libraryMain;
			Table["library/detail"] = libraryDetail;
			Table["dormitory/list"] = dormitoryList;
			Table["dormitory/main"] = dormitoryMain;
			Table["dormitory/move"] = dormitoryMove;
			Table["dormitory/rename"] = dormitoryRename;
			Table["dormitory/add"] = dormitoryAdd;
			Table["dormitory/extend"] = dormitoryExtend;
			Table["produce/sales/result"] = salesResult;
			Table["player/card/result"] = profileCardResult;
			Table["unit/edit"] = unitEdit;
			Table["produce/item/result"] = itemProduceResult;
			Table["produce/change/result"] = typeChangeResult;
			Table["unit/add"] = unitAdd;
			Table["image/result"] = imageResult;
		}

		// The traits of a potential group: the card types of the group's master cards, in card id order.
		List<(long CardTypeId, long TypePotential, long SkillPotential)> groupTraits(long group)
		{
			return masterRows("SELECT card_type_id, type_potential, skill_potential FROM m_card WHERE delete_flg = 0 AND potential_group = $group ORDER BY card_id", ("$group", group))
				.Select(x => (Convert.ToInt64(x[0]), x[1] == null ? 0 : Convert.ToInt64(x[1]), x[2] == null ? 0 : Convert.ToInt64(x[2])))
				.GroupBy(t => t.Item1).Select(g => g.First()).ToList();
		}

		long potentialGroupOf(long cardId)
		{
			return masterRows("SELECT potential_group FROM m_card WHERE card_id = $id", ("$id", cardId)).Select(x => x[0] == null ? 0 : Convert.ToInt64(x[0])).FirstOrDefault();
		}

		JsonNode userCardPotential(PlayerState p, long group)
		{
			return new JsonObject {
				["potentialGroup"] = group,
				["potentialList"] = new JsonArray(groupTraits(group).Select(t => (JsonNode)new JsonObject {
					["cardTypeId"] = t.CardTypeId,
					["potential"] = p.Potentials.TryGetValue((group, t.CardTypeId), out long v) ? v : 0,
				}).ToArray()),
			};
		}

		// The potentials (ResLogin/ResPresentResult userCardPotential) of the groups of `cards` that the player's other
		// cards don't hold: the client adds them to those it has.
		JsonArray userCardPotentials(PlayerState p, IEnumerable<CardState> cards)
		{
			var given = new HashSet<CardState>(cards);
			var known = new HashSet<long>(p.Cards.Where(c => !given.Contains(c)).Select(c => potentialGroupOf(c.CardId)));
			return new JsonArray(given.Select(c => potentialGroupOf(c.CardId)).Where(g => g != 0 && !known.Contains(g)).Distinct().OrderBy(g => g)
				.Select(g => userCardPotential(p, g)).ToArray());
		}

		// produce/item/result (ResItemProduceResult): uses useNum of the produce item itemId on the trait cardTypeId of
		// potentialGroup; each item adds its effect, up to the trait's skill potential. Reaching the type potential
		// changes the type, reaching the skill potential gets the skill.
		JsonObject itemProduceResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long group = r.GetLong("potentialGroup"), type = r.GetLong("cardTypeId"), itemId = r.GetLong("itemId"), useNum = r.GetLong("useNum");
			var trait = groupTraits(group).FirstOrDefault(t => t.CardTypeId == type);
			if (trait.CardTypeId == 0 || !p.Cards.Any(c => potentialGroupOf(c.CardId) == group)) {
				throw new ApiError(ApiError.BadRequest, "The player holds no card of that trait.");
			}
			var item = masterRows("SELECT effect FROM m_item WHERE item_category = 2 AND item_id = $id", ("$id", itemId)).FirstOrDefault();
			ItemState held = p.Items.FirstOrDefault(i => i.ItemId == itemId);
			if (item == null || useNum <= 0 || held == null || held.Num < useNum) {
				throw new ApiError(ApiError.BadRequest, "Not enough of that produce item.");
			}
			long before = p.Potentials.TryGetValue((group, type), out long v) ? v : 0;
			long after = Math.Min(trait.SkillPotential, before + Convert.ToInt64(item[0]) * useNum);
			p.Potentials[(group, type)] = after;
			held.Num -= useNum;
			return new JsonObject {
				["addPotential"] = after - before,
				["beforePotential"] = before,
				["changeType"] = trait.TypePotential > 0 && before < trait.TypePotential && after >= trait.TypePotential,
				["getSkill"] = trait.SkillPotential > 0 && before < trait.SkillPotential && after >= trait.SkillPotential,
				["userCardPotential"] = new JsonObject {
					["potentialGroup"] = group,
					["potentialList"] = new JsonArray(new JsonObject { ["cardTypeId"] = type, ["potential"] = after }),
				},
				["userItem"] = userItem(held),
			};
		}

		// produce/change/result (ResTypeChangeResult): the card userCardId becomes the card of its potential group with
		// the type cardTypeId (the game's UserCard.GetPotentialCard), once the group's trait of that type has reached that
		// card's type potential. The card keeps its level, exp and intimacy, with the new card's HP and attack at them.
		// Answered: the card, the units (and the event unit) holding it, and the profile card (its user card id).
		JsonObject typeChangeResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			CardState card = p.Cards.FirstOrDefault(c => c.UserCardId == r.GetLong("userCardId"));
			if (card == null) {
				throw new ApiError(ApiError.BadRequest, "No such card.");
			}
			long group = potentialGroupOf(card.CardId), type = r.GetLong("cardTypeId");
			var target = masterRows("SELECT card_id, type_potential FROM m_card WHERE delete_flg = 0 AND potential_group = $group AND card_type_id = $type ORDER BY card_id LIMIT 1",
				("$group", group), ("$type", type)).FirstOrDefault();
			if (group == 0 || target == null || Convert.ToInt64(target[0]) == card.CardId) {
				throw new ApiError(ApiError.BadRequest, "The card has no other card of that type.");
			}
			long typePotential = target[1] == null ? 0 : Convert.ToInt64(target[1]);
			if (typePotential <= 0 || (p.Potentials.TryGetValue((group, type), out long v) ? v : 0) < typePotential) {
				throw new ApiError(ApiError.BadRequest, "The trait has not reached the type change.");
			}
			bool profile = p.Cards.FirstOrDefault(c => c.CardId == p.ProfileCardId) == card;
			LessonCard m = lessonCard(Convert.ToInt64(target[0]));
			card.CardId = m.CardId;
			card.Hp = statAt(card.Level, m.HpGrowType, m.DefaultHp, m.MaxHp, m.BreakMaxHp, m, card.IntimatePoint);
			card.Atk = statAt(card.Level, m.AttackGrowType, m.DefaultAttack, m.MaxAttack, m.BreakMaxAttack, m, card.IntimatePoint);
			p.OwnedCardIds.Add(m.CardId);
			if (profile) {
				p.ProfileCardId = m.CardId;
			}
			var res = new JsonObject {
				["userCard"] = userCard(card),
				["userUnitList"] = new JsonArray(p.Units.Where(u => u.Slots.ContainsValue(card.UserCardId)).Select(userUnit).ToArray()),
				["userStatus"] = new JsonObject { ["profileCardId"] = profileUserCardId(p) },
			};
			if (p.Versus.EventUnit.ContainsValue(card.UserCardId)) {
				res["userEventUnitList"] = new JsonArray(eventUnit(p.Versus));
			}
			return res;
		}

		// unit/add (ResAddUnit): a new, empty unit for the coins (free ones first) that m_unit_price asks for the unit
		// count it makes; without a row no more units are sold.
		JsonObject unitAdd(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var row = masterRows("SELECT price FROM m_unit_price WHERE unit_count = $count", ("$count", p.Units.Count + 1)).FirstOrDefault();
			if (row == null) {
				throw new ApiError(ApiError.BadRequest, "No more units.");
			}
			long price = Convert.ToInt64(row[0]);
			spendCoins(p, price);
			UnitState unit = state.AddUnit(p);
			return new JsonObject { ["userStatus"] = coinStatus(p), ["userUnit"] = userUnit(unit) };
		}

		// image/result (ResImage): the address of the card's large image: its art (CardMaster.GetCardFileName) under the
		// resource server's path, where the client fetches the other card art.
		JsonObject imageResult(ApiRequest r)
		{
			authenticate(r, r.Pid);
			long cardId = r.GetLong("cardId");
			if (masterRows("SELECT card_id FROM m_card WHERE card_id = $id", ("$id", cardId)).Count == 0) {
				throw new ApiError(ApiError.BadRequest, "No master card " + cardId + ".");
			}
			return new JsonObject { ["imgPath"] = server.Url + "/" + Server.ResourcePrefix + "card_m_" + cardId.ToString("D5") + ".jpg.enc" };
		}

		// The rows of a master query, each column as stored (long, double, string or null).
		List<object[]> masterRows(string sql, params (string Name, object Value)[] parameters)
		{
			return server.Master == null ? new List<object[]>() : server.Master.Rows(sql, parameters);
		}

		// library/main (ResLibraryMain): the characters the player holds a card of, out of all characters.
		JsonObject libraryMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var owned = new Dictionary<long, bool>();
			foreach (CardState c in allCards(p)) {
				long characterId = server.Master == null ? 0 : server.Master.CharacterOf(c.CardId);
				if (characterId != 0) {
					owned[characterId] = (owned.TryGetValue(characterId, out bool isNew) && isNew) || c.New;
				}
			}
			long total = masterRows("SELECT COUNT(*) FROM m_character WHERE delete_flg = 0").Select(x => Convert.ToInt64(x[0])).FirstOrDefault();
			return new JsonObject {
				["userLibraryNum"] = owned.Count,
				["totalLibraryNum"] = total,
				["libraryCharacterList"] = new JsonArray(owned.OrderBy(x => x.Key).Select(x => (JsonNode)new JsonObject {
					["characterId"] = x.Key, ["newFlg"] = x.Value,
				}).ToArray()),
			};
		}

		// library/detail (ResLibraryCharacter): the character's cards in the master, shown when the player holds one,
		// and the highest intimacy reached with the character against its cards' highest maximum.
		JsonObject libraryDetail(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long characterId = r.GetLong("characterId");
			var cards = masterRows("SELECT card_id, max_intimate FROM m_card WHERE delete_flg = 0 AND character_id = $id ORDER BY card_id", ("$id", characterId))
				.Select(x => (Id: Convert.ToInt64(x[0]), MaxIntimate: x[1] == null ? 0 : Convert.ToInt64(x[1]))).ToList();
			var list = new JsonArray();
			long intimate = 0;
			foreach (var m in cards) {
				var held = allCards(p).Where(c => c.CardId == m.Id).ToList();
				intimate = Math.Max(intimate, held.Select(c => c.IntimatePoint).DefaultIfEmpty(0).Max());
				list.Add(new JsonObject {
					["cardId"] = m.Id,
					["displayFlg"] = held.Count > 0,
					["newFlg"] = held.Any(c => c.New),
					["intimateMaxFlg"] = held.Any(c => m.MaxIntimate > 0 && c.IntimatePoint >= m.MaxIntimate),
				});
			}
			return new JsonObject {
				["intimatePoint"] = intimate,
				["maxIntimatePoint"] = cards.Select(m => m.MaxIntimate).DefaultIfEmpty(0).Max(),
				["fanNum"] = 0,
				["maxFanNum"] = 0,
				["libraryCardList"] = list,
			};
		}

		IEnumerable<CardState> allCards(PlayerState p)
		{
			return p.Cards.Concat(p.Dormitories.SelectMany(d => d.Cards));
		}

		List<DormitoryState> dormitories(PlayerState p)
		{
			if (p.Dormitories.Count == 0) {
				p.Dormitories.Add(new DormitoryState { Id = 1, Name = "Dormitory 1", MaxNum = FirstDormitoryMaxNum });
			}
			return p.Dormitories;
		}

		DormitoryState dormitory(PlayerState p, long id)
		{
			DormitoryState d = dormitories(p).FirstOrDefault(x => x.Id == id);
			if (d == null) {
				throw new ApiError(ApiError.BadRequest, "No dormitory " + id + ".");
			}
			return d;
		}

		// dormitory/list (ResDormitoryList): the player's dormitories with their fill, then the next one to buy (id 0, at
		// its price) while the player holds fewer than DormitoryMaxCount. Only the dormitory that dormitory/extend
		// enlarges (the first below DormitoryMaxNum) has a price: its extension's.
		JsonObject dormitoryList(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var list = new JsonArray(dormitories(p).Select(d => (JsonNode)new JsonObject {
				["userDormitoryId"] = d.Id, ["name"] = d.Name, ["cardNum"] = d.Cards.Count, ["maxNum"] = d.MaxNum, ["price"] = extendPrice(p, d),
			}).ToArray());
			if (p.Dormitories.Count < DormitoryMaxCount) {
				list.Add(new JsonObject {
					["userDormitoryId"] = 0, ["name"] = "Dormitory " + (p.Dormitories.Count + 1), ["cardNum"] = 0, ["maxNum"] = FirstDormitoryMaxNum, ["price"] = DormitoryPrice,
				});
			}
			return new JsonObject { ["dormitoryInfoList"] = list };
		}

		// The dormitory that dormitory/extend enlarges: the first one below DormitoryMaxNum.
		DormitoryState extendable(PlayerState p)
		{
			return dormitories(p).FirstOrDefault(d => d.MaxNum < DormitoryMaxNum);
		}

		long extendPrice(PlayerState p, DormitoryState d)
		{
			return extendable(p) == d ? DormitoryPrice : 0;
		}

		// Spends coins, the free ones first.
		static void spendCoins(PlayerState p, long price)
		{
			if (p.Coins < price) {
				throw new ApiError(ApiError.BadRequest, "Not enough coins.");
			}
			long free = Math.Min(p.FreeCoins, price);
			p.FreeCoins -= free;
			p.PaidCoins -= price - free;
		}

		// dormitory/add (ResDormitoryAdd): buys the dormitory the list offers, for DormitoryPrice coins. The client copies
		// the answer into the list's row: its new id and its price now (its extension's, as the list would show it).
		JsonObject dormitoryAdd(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			if (dormitories(p).Count >= DormitoryMaxCount) {
				throw new ApiError(ApiError.BadRequest, "No more dormitories to buy.");
			}
			spendCoins(p, DormitoryPrice);
			var d = new DormitoryState { Id = p.Dormitories.Max(x => x.Id) + 1, Name = "Dormitory " + (p.Dormitories.Count + 1), MaxNum = FirstDormitoryMaxNum };
			p.Dormitories.Add(d);
			return new JsonObject {
				["userDormitoryId"] = d.Id,
				["price"] = extendPrice(p, d),
				["userStatus"] = new JsonObject { ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p) },
			};
		}

		// dormitory/extend (ResDormitoryExtend): enlarges the dormitory the list offers an extension of by
		// DormitoryExtendNum rooms, for DormitoryPrice coins; the row takes its new size and price (0 once it is at its
		// largest).
		JsonObject dormitoryExtend(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			DormitoryState d = extendable(p);
			if (d == null) {
				throw new ApiError(ApiError.BadRequest, "No dormitory to extend.");
			}
			spendCoins(p, DormitoryPrice);
			d.MaxNum = Math.Min(DormitoryMaxNum, d.MaxNum + DormitoryExtendNum);
			return new JsonObject {
				["maxNum"] = d.MaxNum,
				["price"] = extendPrice(p, d),
				["userStatus"] = new JsonObject { ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p) },
			};
		}

		// dormitory/main (ResDormitoryMain): one dormitory and the cards in it.
		JsonObject dormitoryMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			DormitoryState d = dormitory(p, r.GetLong("userDormitoryId"));
			return new JsonObject {
				["name"] = d.Name,
				["maxNum"] = d.MaxNum,
				["dormitoryCardList"] = new JsonArray(d.Cards.Select(c => {
					var o = (JsonObject)userCard(c);
					o["leaderSkillFlg"] = false;
					return (JsonNode)o;
				}).ToArray()),
			};
		}

		// dormitory/rename (ResDormitoryRename): a dormitory's new name (trimmed, not empty).
		JsonObject dormitoryRename(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			DormitoryState d = dormitory(p, r.GetLong("userDormitoryId"));
			string name = (r.Get("name") ?? string.Empty).Trim();
			if (name.Length == 0) {
				throw new ApiError(ApiError.BadRequest, "A dormitory needs a name.");
			}
			d.Name = name;
			return new JsonObject();
		}

		// dormitory/move (ResDormitoryMove): moves the cards userCardId[] from one place to another (0: the player's own
		// list), within the target's room; cards in a unit or the profile card stay. Cards coming back are answered.
		JsonObject dormitoryMove(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long from = r.GetLong("from"), to = r.GetLong("to");
			if (from == to) {
				throw new ApiError(ApiError.BadRequest, "The cards are there already.");
			}
			List<CardState> source = from == 0 ? p.Cards : dormitory(p, from).Cards;
			List<CardState> target = to == 0 ? p.Cards : dormitory(p, to).Cards;
			long room = to == 0 ? p.MaxCardNum : dormitory(p, to).MaxNum;
			var moving = r.GetLongList("userCardId").Distinct().Select(id => source.FirstOrDefault(c => c.UserCardId == id)).ToList();
			if (moving.Count == 0 || moving.Any(c => c == null)) {
				throw new ApiError(ApiError.BadRequest, "A card is not in the dormitory it is moved from.");
			}
			if (moving.Any(c => inUse(p, c))) {
				throw new ApiError(ApiError.BadRequest, "A card in a unit or on the profile can't move.");
			}
			if (target.Count + moving.Count > room) {
				throw new ApiError(ApiError.BadRequest, "Not enough room.");
			}
			foreach (CardState c in moving) {
				source.Remove(c);
				target.Add(c);
			}
			return new JsonObject {
				["userCardList"] = new JsonArray((to == 0 ? moving : new List<CardState>()).Select(userCard).ToArray()),
				["userCardPotential"] = to == 0 ? userCardPotentials(p, moving) : new JsonArray(),
				["userStatus"] = new JsonObject { ["cardNum"] = p.Cards.Count },
			};
		}

		// A card in a unit slot, or the profile card (the first of the player's cards of the profile's card id).
		static bool inUse(PlayerState p, CardState c)
		{
			return p.Units.Any(u => u.Slots.Values.Contains(c.UserCardId)) || p.Cards.FirstOrDefault(x => x.CardId == p.ProfileCardId) == c;
		}

		// produce/sales/result (ResSellResult): sells the cards userCardId[] for their price in money and their
		// payback in seventh points. Cards in a unit or on the profile are refused.
		JsonObject salesResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var cards = r.GetLongList("userCardId").Distinct().Select(id => p.Cards.FirstOrDefault(c => c.UserCardId == id)).ToList();
			if (cards.Count == 0 || cards.Any(c => c == null)) {
				throw new ApiError(ApiError.BadRequest, "A card to sell is not the player's.");
			}
			if (cards.Any(c => inUse(p, c))) {
				throw new ApiError(ApiError.BadRequest, "A card in a unit or on the profile can't be sold.");
			}
			foreach (CardState c in cards) {
				var row = masterRows("SELECT rarity_id, payback_7thpt FROM m_card WHERE card_id = $id", ("$id", c.CardId)).FirstOrDefault();
				long rarity = row == null || row[0] == null ? 1 : Convert.ToInt64(row[0]);
				p.Money += (10 + c.Level) * salePriceBase[rarity >= 0 && rarity < salePriceBase.Length ? rarity : 1] / 10;
				p.SeventhPoint += row == null || row[1] == null ? 0 : Convert.ToInt64(row[1]);
				p.Cards.Remove(c);
			}
			return new JsonObject {
				["userStatus"] = new JsonObject { ["money"] = p.Money, ["cardNum"] = p.Cards.Count, ["seventhPoint"] = p.SeventhPoint },
			};
		}

		// player/card/result (ResProfileCardEdit): the card userCardId becomes the profile card; the client finds it
		// again by the user card id answered.
		JsonObject profileCardResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			CardState card = p.Cards.FirstOrDefault(c => c.UserCardId == r.GetLong("userCardId"));
			if (card == null) {
				throw new ApiError(ApiError.BadRequest, "No such card.");
			}
			p.ProfileCardId = card.CardId;
			return new JsonObject { ["newProfileCardId"] = card.UserCardId };
		}

		// unit/edit (ResUnitEditResult): stores the unit's name, flags and cards (position[]: a leading 0, then one user
		// card id a slot, group by group, 0 for an empty slot). A flag set here leaves the other units.
		JsonObject unitEdit(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			UnitState unit = p.Units.FirstOrDefault(u => u.Id == r.GetLong("userUnitId"));
			if (unit == null) {
				throw new ApiError(ApiError.BadRequest, "No such unit.");
			}
			List<long> slots = r.GetLongList("position").Skip(1).ToList();
			if (slots.Any(id => id != 0 && !p.Cards.Any(c => c.UserCardId == id)) || slots.Where(id => id != 0).GroupBy(id => id).Any(g => g.Count() > 1)) {
				throw new ApiError(ApiError.BadRequest, "A slot names a card the player lacks or twice.");
			}
			int flags = (int)r.GetLong("unitFlg");
			foreach (UnitState other in p.Units.Where(u => u != unit)) {
				other.Flags &= ~flags;
			}
			unit.Flags = flags;
			unit.Name = r.Get("unitName", unit.Name);
			var keys = unit.Slots.Keys.ToList();
			for (int i = 0; i < keys.Count; i++) {
				unit.Slots[keys[i]] = i < slots.Count ? slots[i] : 0;
			}
			Func<int, long> holder = flag => p.Units.Where(u => (u.Flags & flag) != 0).Select(u => u.Id).FirstOrDefault();
			return new JsonObject {
				["userUnit"] = userUnit(unit),
				["mainUnitId"] = holder(1),
				["appealUnitId"] = holder(2),
				["defenseUnitId"] = holder(4),
			};
		}
	}
}
