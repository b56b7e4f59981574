// Stand-in for the game server's shop and gacha API (server not available here): the shop, the coin shop with its
// receipt check, the prize shop, and gacha draws, built from GameState and the master cards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// PaymentType values a draw is paid with.
		const int PayCoin = 1, PayFriendPoint = 2, PayTicket = 3, PayPaidCoin = 5, PaySeventhPoint = 8, PayEventPoint = 9;

		// One draw option of a gacha (GachaDetail).
		class DrawOption
		{
			public long Id;
			public string Name;
			public int Payment;
			public long Price;
			public long Count;
			public long TicketItemId;
		}

		// A gacha and its draw options; EventBox: drawn from a box of BoxSize cards that refills when emptied.
		class GachaOffer
		{
			public long Id;
			public string Name;
			public long Category;
			public bool EventBox;
			public DrawOption[] Options;
			// The bonus box (none: null): a reward a step, stamped one a draw, and the reward for the whole box.
			public (int Type, long Id, long Num)[] BonusSteps;
			public (int Type, long Id, long Num) BonusComplete;
			// The character-limited scouts (their condition: one of them picked): the menu's entry (no character, no
			// draws), and each scout its picker lists, drawing CharacterId's cards once opened with its key (ReleaseItemId).
			public bool CharaLimited;
			public long CharacterId, ReleaseItemId;
		}

		static readonly Random drawRandom = new Random();

		// A card's base sale price by rarity id, as the client reckons it (RarityMaster.RaritySalePriceBase): a card of
		// level L sells for (10 + L) * base / 10.
		static readonly long[] salePrice = { 2000, 50, 100, 200, 400, 1000, 2000, 2000, 4000, 1500, 3000 };

		// The highest rarity id a draw sells at once for the auto-sell setting sellRarity (Option.AutoSellRarity: 0 off,
		// 1 bronze, 2 silver or under). Draws give no lesson-only cards, so removeTarget changes nothing here.
		static long autoSellUpTo(long sellRarity)
		{
			return sellRarity == 1 ? (long)Rarity.BronzeS : sellRarity == 2 ? (long)Rarity.SilverS : 0;
		}
		// The RewardType of the points a prize shop takes (its prizes' category).
		const long RewardEventPoint = 8;
		// The event box's slots (reward type, id, number); slot 0, a card, is the box's featured reward (its reset
		// target): once it is drawn, the box may be reset before it is empty.
		static readonly (int Type, long Id, long Num)[] eventBoxSlots = {
			(RewardCard, 0, 1),
			(RewardItem, 1, 1), (RewardItem, 1, 1), (RewardItem, 1, 1),
			(RewardMoney, 0, 1000), (RewardMoney, 0, 1000), (RewardMoney, 0, 1000),
			(RewardMoney, 0, 1000), (RewardMoney, 0, 1000), (RewardMoney, 0, 1000),
		};
		// Seventh points given for each card drawn with coins.
		const long SeventhPointPerCoinCard = 1;

		static readonly GachaOffer[] gachas = {
			new GachaOffer { Id = 1, Name = "Friend Scout", Category = 1, Options = new[] {
				new DrawOption { Id = 101, Name = "Friend Scout x1", Payment = PayFriendPoint, Price = 200, Count = 1 },
				new DrawOption { Id = 102, Name = "Friend Scout x10", Payment = PayFriendPoint, Price = 2000, Count = 10 },
			} },
			new GachaOffer { Id = 2, Name = "Audition", Category = 2, Options = new[] {
				new DrawOption { Id = 201, Name = "Audition x1", Payment = PayCoin, Price = 50, Count = 1 },
				new DrawOption { Id = 202, Name = "Audition x10", Payment = PayCoin, Price = 500, Count = 10 },
				// The audition ticket (the client's default ticket, Ticket26) that a coin gacha's tab counts.
				new DrawOption { Id = 203, Name = "Audition Ticket x1", Payment = PayTicket, Price = 1, Count = 1, TicketItemId = 26 },
			}, BonusSteps = new[] {
				(RewardItem, 1L, 1L), (RewardMoney, 0L, 1000L), (RewardFriendPoint, 0L, 100L), (RewardItem, 1L, 1L), (RewardMoney, 0L, 2000L),
			}, BonusComplete = (RewardItem, 26, 1) },
			new GachaOffer { Id = 3, Name = "Event Box", Category = 3, EventBox = true, Options = new[] {
				new DrawOption { Id = 301, Name = "Event Box x1", Payment = PayEventPoint, Price = 100, Count = 1 },
			} },
			new GachaOffer { Id = 4, Name = "Character Scout", Category = 4, CharaLimited = true, Options = new DrawOption[0] },
		};

		// The character-limited scouts (gacha/charalimited/main): the character's cards, for coins, once opened with
		// the character's key (m_item) for CharaGachaOpenSecond.
		static readonly GachaOffer[] charaGachas = {
			new GachaOffer { Id = 41, Name = "Aoi Scout", Category = 4, CharaLimited = true, CharacterId = 1, ReleaseItemId = 701, Options = new[] {
				new DrawOption { Id = 411, Name = "Aoi Scout x1", Payment = PayCoin, Price = 40, Count = 1 },
				new DrawOption { Id = 412, Name = "Aoi Scout x10", Payment = PayCoin, Price = 400, Count = 10 },
			} },
			new GachaOffer { Id = 42, Name = "Mika Scout", Category = 4, CharaLimited = true, CharacterId = 2, ReleaseItemId = 702, Options = new[] {
				new DrawOption { Id = 421, Name = "Mika Scout x1", Payment = PayCoin, Price = 40, Count = 1 },
				new DrawOption { Id = 422, Name = "Mika Scout x10", Payment = PayCoin, Price = 400, Count = 10 },
			} },
		};
		const long CharaGachaOpenSecond = 86400;
		// ConditionalGachaInfo of the character-limited scouts: its id, and its type (the GachaMenuNode's conditional
		// button that asks for it: 1, the scout picker, GachaSelectGachaButton).
		const long CharaGachaCondition = 1, ConditionSelectGacha = 1;

		// The coin products the store sells (SaleCoin): id, store product id, coins, price.
		static readonly (long Id, string ProductId, long Coins, long Price)[] saleCoins = {
			(1, "coin.pack.small", 60, 120),
			(2, "coin.pack.medium", 310, 600),
			(3, "coin.pack.large", 1300, 2400),
		};

		partial void addShops()
		{
			Table["shop/main2"] = shopMain;
			Table["shop/coin/main"] = coinMain;
			Table["coin/free/list"] = freeCoinList;
			Table["payment/result"] = paymentResult;
			Table["shop/result2"] = shopResult;
			Table["item/result"] = itemUse;
			Table["prizeshop/main"] = prizeShopMain;
			Table["prizeshop/result"] = prizeShopResult;
			Table["randomreward/main"] = randomRewardMain;
			Table["gacha/main"] = gachaMain;
			Table["gacha/result"] = gachaResult;
			Table["gacha/reset"] = gachaReset;
			Table["gacha/charalimited/main"] = charaGachaMain;
			Table["gacha/charalimited/release"] = charaGachaRelease;
		}

		// shop/main2 (ResShopMain): the normal shop's master items (m_shop_item) by category, each with its quantity
		// choices (m_shop_item_detail); no limited shop.
		JsonObject shopMain(ApiRequest r)
		{
			authenticate(r, r.Pid);
			var items = server.Master == null ? new List<(long Id, long Category)>() : server.Master.ShopItems();
			var details = server.Master == null ? new List<(long Id, long ShopItemId)>() : server.Master.ShopItemDetails();
			var categories = new JsonArray();
			foreach (var category in items.GroupBy(i => i.Category).OrderBy(g => g.Key)) {
				categories.Add(new JsonObject {
					["shopCategory"] = category.Key,
					["menuButtonPath_normal"] = "shop_menu_" + category.Key + ".png",
					["description"] = "Shop category " + category.Key + ".",
					["shopItemList"] = new JsonArray(category.Select(i => (JsonNode)new JsonObject {
						["shopItemId"] = i.Id,
						["saleItemList"] = new JsonArray(details.Where(d => d.ShopItemId == i.Id).Select(d => (JsonNode)d.Id).ToArray()),
						// Any count but 0 can be bought; -1: no stock limit.
						["supplyCount"] = -1,
						["extraInfo"] = new JsonArray(),
					}).ToArray()),
				});
			}
			return new JsonObject {
				["shopCategoryList"] = categories,
				["isLimitedShop"] = false,
				["shopLimitedItemList"] = new JsonArray(),
				["isSale"] = false,
			};
		}

		// shop/coin/main (Res7thCoinMain): the coin products and the player's coins.
		JsonObject coinMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject {
				["saleCoinList"] = new JsonArray(saleCoins.Select(c => (JsonNode)new JsonObject {
					["saleCoinId"] = c.Id,
					["productId"] = c.ProductId,
					["saleCoinName"] = c.Coins + " coins",
					["saleCoinNum"] = c.Coins,
					["price"] = c.Price,
					["description"] = string.Empty,
					["limit"] = string.Empty,
					["isSale"] = false,
				}).ToArray()),
				["userStatus"] = coinStatus(p),
			};
		}

		// payment/result (ResVerifyReceiptResult): the store's receipt for a coin product. It must name a product sold
		// here and an order not credited to another player; then the product's coins are added as paid coins, once.
		JsonObject paymentResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			string orderId, productId;
			long quantity;
			try {
				JsonObject receipt = JsonNode.Parse(r.Get("receipt", string.Empty)) as JsonObject;
				orderId = (string)receipt["orderId"];
				productId = (string)receipt["productId"];
				quantity = (long)receipt["quantity"];
			} catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is NullReferenceException || e is FormatException) {
				throw new ApiError(ApiError.BadRequest, "The receipt cannot be read.");
			}
			var product = saleCoins.FirstOrDefault(c => c.ProductId == productId);
			if (string.IsNullOrEmpty(orderId) || product.ProductId == null || quantity <= 0) {
				throw new ApiError(ApiError.BadRequest, "The receipt names no product sold here.");
			}
			long creditedTo;
			if (state.CreditedOrders.TryGetValue(orderId, out creditedTo)) {
				// Sent again by the player it was credited to (the answer was lost): accepted, nothing added.
				if (creditedTo != p.Id) {
					throw new ApiError(ApiError.BadRequest, "This receipt was used before.");
				}
			} else {
				state.CreditedOrders.Add(orderId, p.Id);
				p.PaidCoins += product.Coins * quantity;
			}
			return new JsonObject { ["userStatus"] = coinStatus(p) };
		}

		JsonObject coinStatus(PlayerState p)
		{
			return new JsonObject { ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p) };
		}

		// Free coins last this long from the time they were got (paid coins don't run out).
		const long FreeCoinTerm = 180 * 86400;

		// The free coins by lot (PlayerState.FreeCoinLots) brought up to date: free coins got since the last count (held
		// above the lots) are a lot got now, those spent come out of the oldest lots, and a lot whose term is over is
		// taken from the free coins held.
		void normalizeFreeCoins(PlayerState p)
		{
			long counted = p.FreeCoinLots.Values.Sum();
			if (p.FreeCoins > counted) {
				long lot;
				p.FreeCoinLots.TryGetValue(now, out lot);
				p.FreeCoinLots[now] = lot + p.FreeCoins - counted;
			}
			for (long spent = counted - p.FreeCoins; spent > 0 && p.FreeCoinLots.Count > 0;) {
				var oldest = p.FreeCoinLots.First();
				long taken = Math.Min(spent, oldest.Value);
				spent -= taken;
				if (taken == oldest.Value) {
					p.FreeCoinLots.Remove(oldest.Key);
				} else {
					p.FreeCoinLots[oldest.Key] = oldest.Value - taken;
				}
			}
			foreach (var lot in p.FreeCoinLots.Where(l => l.Key + FreeCoinTerm <= now).ToList()) {
				p.FreeCoins -= Math.Min(p.FreeCoins, lot.Value);
				p.FreeCoinLots.Remove(lot.Key);
			}
		}

		// When the free coins held run out, lot by lot, oldest first: at each lot's end its coins run out (the game's
		// limitTime and limitCoin).
		List<(long Coin, long Time)> freeCoinLimits(PlayerState p)
		{
			normalizeFreeCoins(p);
			return p.FreeCoinLots.Select(l => (l.Value, l.Key + FreeCoinTerm)).ToList();
		}

		// coin/free/list (ResFreeCoinDetail): the free coins' limits, MyPage's coin popup's list.
		JsonObject freeCoinList(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject {
				["freeCoinLimitList"] = new JsonArray(freeCoinLimits(p).Select(l => (JsonNode)new JsonObject { ["limitCoin"] = l.Coin, ["limitTime"] = l.Time }).ToArray()),
			};
		}

		// shop/result2 (ResShopResult): buys the shop sale saleItemId (a m_shop_item_detail) with coins (free ones
		// first) or money, as its shop item's price type says, and adds its items.
		JsonObject shopResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var sale = server.Master == null ? null : server.Master.ShopSale(r.GetLong("saleItemId"));
			if (sale == null) {
				throw new ApiError(ApiError.BadRequest, "No shop item " + r.GetLong("saleItemId") + ".");
			}
			var s = sale.Value;
			normalizeFreeCoins(p);
			if (s.PriceType == PayCoin) {
				if (p.Coins < s.Price) {
					throw new ApiError(ApiError.BadRequest, "Not enough coins.");
				}
				long free = Math.Min(p.FreeCoins, s.Price);
				p.FreeCoins -= free;
				p.PaidCoins -= s.Price - free;
			} else {
				if (p.Money < s.Price) {
					throw new ApiError(ApiError.BadRequest, "Not enough money.");
				}
				p.Money -= s.Price;
			}
			state.AddItem(p, s.ItemId, s.Num);
			return new JsonObject {
				["userStatus"] = new JsonObject { ["money"] = p.Money, ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p), ["maxCardNum"] = p.MaxCardNum },
				["userItemList"] = new JsonArray(userItem(p.Items.First(i => i.ItemId == s.ItemId))),
			};
		}

		// item/result (ResUseItem): uses one held item itemId: a charisma item (m_item effect type 2, Charisma) restores
		// its effect in percent of the maximum charisma, up to it; a lesson ticket item adds its effect in lesson tickets.
		JsonObject itemUse(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long itemId = r.GetLong("itemId");
			ItemState item = p.Items.FirstOrDefault(i => i.ItemId == itemId && i.Num > 0);
			var master = masterRows("SELECT effect_type, effect FROM m_item WHERE delete_flg = 0 AND item_id = $id", ("$id", itemId)).FirstOrDefault();
			bool ticket = itemId == (long)ItemID.LessonTicket1 || itemId == (long)ItemID.LessonTicket3;
			if (item == null || master == null || (toLong(master[0]) != (long)ItemEffectType.Charisma && !ticket)) {
				throw new ApiError(ApiError.BadRequest, "Item " + itemId + " cannot be used.");
			}
			item.Num--;
			if (ticket) {
				p.LessonTickets += toLong(master[1]);
			} else {
				normalizeStamina(p);
				p.Stamina = Math.Min(p.MaxStamina, p.Stamina + p.MaxStamina * toLong(master[1]) / 100);
			}
			return new JsonObject {
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["charismaRecoveryTime"] = p.StaminaTime },
				["userItem"] = userItem(item),
				["ticketNum"] = p.LessonTickets,
			};
		}

		// prizeshop/main (ResPrizeShopMain): the prizes bought with the points of itemType (seventh or event points,
		// or an item), one category a master category, and the player's points.
		JsonObject prizeShopMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject {
				["prizeCategoryList"] = prizeCategories(p, r.GetLong("itemType")),
				["userStatus"] = new JsonObject {
					["nextLvExp"] = nextLevelExp(p),
					["friendPoint"] = p.FriendPoint,
					["seventhPoint"] = p.SeventhPoint,
					["consumableEventPoint"] = p.EventPoint,
				},
			};
		}

		long nextLevelExp(PlayerState p)
		{
			return server.Master == null ? 0 : server.Master.NextLevelExp(p.Level, p.Exp);
		}

		JsonArray prizeCategories(PlayerState p, long itemType)
		{
			var prizes = server.Master == null ? new List<(long Id, long Category, long Limit)>() : server.Master.Prizes(itemType);
			var categories = new JsonArray();
			foreach (var category in prizes.GroupBy(x => x.Category).OrderBy(g => g.Key)) {
				categories.Add(new JsonObject {
					["prizeCategory"] = category.Key,
					["menuButtonPath"] = "prize_menu_" + category.Key + ".png",
					["description"] = "Prizes of category " + category.Key + ".",
					["prizeItemList"] = new JsonArray(category.Select(x => (JsonNode)new JsonObject {
						["shopPrizeId"] = x.Id, ["supplyCount"] = prizeSupply(p, x.Id, x.Limit), ["tradeTimeLimit"] = 0,
					}).ToArray()),
				});
			}
			return categories;
		}

		// What is left to trade of a prize: -1 without a trade limit (0 is sold out).
		static long prizeSupply(PlayerState p, long prizeId, long limit)
		{
			long traded;
			p.PrizeTrades.TryGetValue(prizeId, out traded);
			return limit <= 0 ? -1 : Math.Max(0, limit - traded);
		}

		// prizeshop/result (ResPrizeShopResult): trades prizeNum of the prize shopPrizeId for its price in the points
		// its shop takes; cards go to the present box when the card box lacks room.
		JsonObject prizeShopResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long prizeId = r.GetLong("shopPrizeId");
			long num = r.GetLong("prizeNum");
			var found = server.Master == null ? null : server.Master.Prize(prizeId);
			if (found == null || num <= 0) {
				throw new ApiError(ApiError.BadRequest, "No prize " + prizeId + ".");
			}
			var prize = found.Value;
			long supply = prizeSupply(p, prizeId, prize.Limit);
			if (supply >= 0 && supply < num) {
				throw new ApiError(ApiError.BadRequest, "This prize is sold out.");
			}
			// A random prize gives, a trade, one of its table's contents, drawn evenly.
			var contents = prize.Type == RewardRandom ? server.Master.RandomRewards(prize.Id) : null;
			if (contents != null && contents.Count == 0) {
				throw new ApiError(ApiError.ServerError, "Random reward table " + prize.Id + " is empty.");
			}
			long cost = prize.Price * num;
			if (prize.Category == RewardSeventhPoint && p.SeventhPoint >= cost) {
				p.SeventhPoint -= cost;
			} else if (prize.Category == RewardEventPoint && p.EventPoint >= cost) {
				p.EventPoint -= cost;
			} else {
				throw new ApiError(ApiError.BadRequest, "Not enough points.");
			}
			long traded;
			p.PrizeTrades.TryGetValue(prizeId, out traded);
			p.PrizeTrades[prizeId] = traded + num;
			var newCards = new List<CardState>();
			bool toPresentBox = false;
			JsonArray random = null;
			if (contents != null) {
				random = new JsonArray();
				for (long i = 0; i < num; i++) {
					var got = contents[drawRandom.Next(contents.Count)];
					toPresentBox |= givePrize(p, got.Type, got.Id, got.Num, newCards);
					random.Add(new JsonObject { ["rewardType"] = got.Type, ["rewardId"] = got.Id, ["rewardNum"] = got.Num, ["isSell"] = false });
				}
			} else {
				toPresentBox = givePrize(p, prize.Type, prize.Id, prize.Num * num, newCards);
			}
			return new JsonObject {
				["levelUpFlg"] = false,
				["userStatus"] = new JsonObject {
					["level"] = p.Level,
					["maxFriendNum"] = p.MaxFriendNum,
					["exp"] = p.Exp,
					["money"] = p.Money,
					["friendPoint"] = p.FriendPoint,
					["cardNum"] = p.Cards.Count,
					["nextLvExp"] = nextLevelExp(p),
					["seventhPoint"] = p.SeventhPoint,
					["consumableEventPoint"] = p.EventPoint,
					["charisma"] = p.Stamina,
					["maxCharisma"] = p.MaxStamina,
					["charismaRecoveryTime"] = p.StaminaTime,
				},
				["userCardList"] = new JsonArray(newCards.Select(userCard).ToArray()),
				["userCardPotential"] = new JsonArray(),
				["userItemList"] = new JsonArray(p.Items.Where(i => (prize.Type == RewardItem && i.ItemId == prize.Id)
					|| (random != null && random.Any(x => (long)x["rewardType"] == RewardItem && (long)x["rewardId"] == i.ItemId))).Select(userItem).ToArray()),
				["userOrnamentList"] = new JsonArray(),
				["isPresentBox"] = toPresentBox,
				["prizeCategoryList"] = prizeCategories(p, prize.Category),
				["randomReward"] = random,
			};
		}

		// RewardType.Random: a prize whose id names a random reward table.
		const long RewardRandom = 15;

		// Gives count of a prize (reward type, id): cards go to the present box when the card box lacks room, as does what
		// the player can't hold at once. True when something went to the present box.
		bool givePrize(PlayerState p, long type, long id, long count, List<CardState> newCards, string from = "Prize shop")
		{
			switch (type) {
			case RewardCard:
				if (p.Cards.Count + count > p.MaxCardNum) {
					state.AddPresent(p, RewardCard, id, count, from);
					return true;
				}
				for (long i = 0; i < count; i++) {
					newCards.Add(state.AddCard(p, id, cardStats(id)));
				}
				return false;
			case RewardItem: state.AddItem(p, id, count); return false;
			case RewardMoney: p.Money += count; return false;
			case RewardFriendPoint: p.FriendPoint += count; return false;
			case RewardSeventhCoin: p.FreeCoins += count; return false;
			default:
				state.AddPresent(p, (int)type, id, count, from);
				return true;
			}
		}

		// randomreward/main (ResRandomRewardMain): what the random reward table rewardTableId may give.
		JsonObject randomRewardMain(ApiRequest r)
		{
			authenticate(r, r.Pid);
			var contents = server.Master == null ? new List<(long Type, long Id, long Num)>() : server.Master.RandomRewards(r.GetLong("rewardTableId"));
			return new JsonObject {
				["rewardList"] = new JsonArray(contents.Select(c => (JsonNode)new JsonObject {
					["rewardType"] = c.Type, ["rewardId"] = c.Id, ["rewardNum"] = c.Num, ["isSell"] = false,
				}).ToArray()),
			};
		}

		// gacha/main (ResGachaMain): the gachas on offer; gachaExecType 2 asks for the event box gacha alone.
		JsonObject gachaMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			bool eventBox = r.GetLong("gachaExecType", 1) == 2;
			return new JsonObject {
				["cautionMessage"] = null,
				["userStatus"] = new JsonObject { ["friendPoint"] = p.FriendPoint, ["consumableEventPoint"] = p.EventPoint },
				["gachaList"] = new JsonArray(gachas.Where(g => g.EventBox == eventBox).Select(g => (JsonNode)gachaJson(g, p)).ToArray()),
				["chanceEndTime"] = 0,
				["isSale"] = false,
			};
		}

		JsonObject gachaJson(GachaOffer g, PlayerState p)
		{
			var o = new JsonObject {
				["description"] = g.Options.Length == 0 ? g.Name + ": the cards of the character whose scout is picked."
					: g.Name + ": draw " + string.Join(" or ", g.Options.Select(d => d.Count)) + ".",
				// The event box's page of its contents (the box panel holds the button that opens it).
				["url"] = g.EventBox ? server.Url + "/gacha/box" : string.Empty,
				["category"] = g.Category,
				["chanceAffectedFlg"] = false,
				["bannerPath"] = "gacha_banner_" + g.Id + ".png",
				["menuBannerPath_normal"] = "gacha_menu_" + g.Id + ".png",
				["menuAttention"] = string.Empty,
				["endTime"] = 0,
				["endTimeType"] = 0,
				["gachaDetails"] = new JsonArray(g.Options.Select(d => (JsonNode)new JsonObject {
					["gachaId"] = d.Id,
					["gachaName"] = d.Name,
					["paymentType"] = d.Payment,
					// The price of one card of it (the client shows usePoint * continueNum as the draw's price).
					["usePoint"] = tutorialDraw(p, g) ? 0 : d.Price / d.Count,
					["ticketItemId"] = d.TicketItemId,
					["continueNum"] = d.Count,
					["buttonText"] = d.Name,
					["decoPath"] = "gacha_button_" + d.Id + ".png",
					// On offer (no draw here is limited in count); what the player holds is checked at the draw.
					["available"] = true,
				}).ToArray()),
			};
			if (g.CharaLimited) {
				o["conditionalGachaInfo"] = new JsonObject {
					["conditionId"] = CharaGachaCondition, ["conditionType"] = ConditionSelectGacha, ["cardIds"] = new JsonArray(),
					["caution"] = "Pick a character's scout first (open it with the character's key).",
				};
			}
			if (g.ReleaseItemId != 0) {
				long until;
				p.CharaGachaOpenUntil.TryGetValue(g.ReleaseItemId, out until);
				o["releaseType"] = (long)charaGachaRelease(p, g);
				o["releaseItemId"] = g.ReleaseItemId;
				o["releaseItemNum"] = 1;
				o["releaseItemFileName"] = "item_" + g.ReleaseItemId.ToString("0000") + ".jpg";
				o["endTime"] = until;
			}
			if (g.EventBox) {
				o["eventBoxDetail"] = new JsonObject {
					["boxNum"] = p.EventBoxTaken.Count,
					["boxMaxNum"] = eventBoxSlots.Length,
					["loopNum"] = p.EventBoxLoop,
					["canReset"] = canResetBox(p),
					["resetTargetItem"] = new JsonObject { ["rewardType"] = RewardCard, ["rewardId"] = featuredCard(), ["rewardNum"] = 1 },
				};
			}
			return o;
		}

		// In the tutorial the one gacha that it lets the player draw (category 1) is free.
		static bool tutorialDraw(PlayerState p, GachaOffer g)
		{
			return p.InTutorial && g.Category == 1;
		}

		// What the player holds of a draw option's payment.
		static long balance(PlayerState p, DrawOption d)
		{
			switch (d.Payment) {
			case PayCoin: return p.Coins;
			case PayPaidCoin: return p.PaidCoins;
			case PayFriendPoint: return p.FriendPoint;
			case PaySeventhPoint: return p.SeventhPoint;
			case PayEventPoint: return p.EventPoint;
			case PayTicket: return p.Items.Where(i => i.ItemId == d.TicketItemId).Sum(i => i.Num);
			default: return 0;
			}
		}

		// gacha/result (ResGachaResult): a draw of the option gachaId with the paymentType it names. The price is
		// taken (coins: free ones first), continueNum cards are drawn from the master cards while the card box has
		// room, and the next draw of the same gacha is answered for a repeat.
		JsonObject gachaResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long optionId = r.GetLong("gachaId");
			GachaOffer g = gachas.Concat(charaGachas).FirstOrDefault(x => x.Options.Any(d => d.Id == optionId));
			if (g == null) {
				throw new ApiError(ApiError.BadRequest, "No gacha " + optionId + ".");
			}
			DrawOption option = g.Options.First(d => d.Id == optionId);
			if (r.GetLong("paymentType") != option.Payment || r.GetLong("continueNum") != option.Count) {
				throw new ApiError(ApiError.BadRequest, "The draw does not match gacha " + optionId + ".");
			}
			bool tutorial = tutorialDraw(p, g);
			normalizeFreeCoins(p);
			if (!tutorial && balance(p, option) < option.Price) {
				throw new ApiError(ApiError.BadRequest, "Not enough to pay for this draw.");
			}
			if (p.Cards.Count + option.Count > p.MaxCardNum && !g.EventBox) {
				throw new ApiError(ApiError.BadRequest, "The card box is full.");
			}
			if (g.ReleaseItemId != 0 && charaGachaRelease(p, g) != GachaReleaseType.Open) {
				throw new ApiError(ApiError.BadRequest, g.Name + " is not open.");
			}
			List<long> pool = server.Master == null ? new List<long>() : server.Master.DrawableCardIds(g.CharacterId);
			if (pool.Count == 0) {
				throw new ApiError(ApiError.ServerError, "No cards to draw.");
			}
			if (!tutorial) {
				pay(p, option);
			}
			var got = new JsonArray();
			var newCards = new List<CardState>();
			var items = new JsonArray();
			JsonObject resetTarget = null;
			for (long i = 0; i < option.Count; i++) {
				if (g.EventBox) {
					// One untaken slot of the box, its reward given.
					var free = Enumerable.Range(0, eventBoxSlots.Length).Where(x => !p.EventBoxTaken.Contains(x)).ToList();
					if (free.Count == 0) {
						break;
					}
					int slot = free[drawRandom.Next(free.Count)];
					p.EventBoxTaken.Add(slot);
					var reward = eventBoxSlots[slot];
					long id = reward.Type == RewardCard ? featuredCard() : reward.Id;
					if (reward.Type == RewardCard) {
						resetTarget = new JsonObject { ["cardId"] = id, ["newFlg"] = !p.Cards.Any(c => c.CardId == id), ["money"] = -1 };
						if (p.Cards.Count < p.MaxCardNum) {
							newCards.Add(state.AddCard(p, id, cardStats(id)));
						} else {
							state.AddPresent(p, RewardCard, id, 1, "Event box");
						}
					} else if (reward.Type == RewardItem) {
						state.AddItem(p, id, reward.Num);
					} else {
						p.Money += reward.Num;
					}
					items.Add(new JsonObject { ["itemType"] = reward.Type, ["itemId"] = id, ["itemNum"] = reward.Num, ["money"] = -1 });
					continue;
				}
				long cardId = pool[drawRandom.Next(pool.Count)];
				bool isNew = !p.Cards.Any(c => c.CardId == cardId);
				long rarity = server.Master.CardRarity(cardId);
				// money: -1 kept; else the price it was sold for at once (the player's auto-sell setting).
				long money = -1;
				if (rarity > 0 && rarity <= autoSellUpTo(r.GetLong("sellRarity"))) {
					money = (10 + 1) * salePrice[rarity < salePrice.Length ? rarity : 1] / 10;
					p.Money += money;
				} else {
					newCards.Add(state.AddCard(p, cardId, cardStats(cardId)));
				}
				got.Add(new JsonObject { ["cardId"] = cardId, ["newFlg"] = isNew, ["money"] = money });
			}
			if (option.Payment == PayCoin || option.Payment == PayPaidCoin) {
				p.SeventhPoint += SeventhPointPerCoinCard * option.Count;
			}
			JsonArray bonusGot = null;
			JsonObject bonusBox = g.BonusSteps == null ? null : stampBonusBox(p, g, out bonusGot);
			var res = new JsonObject {
				["cautionMessage"] = null,
				["userStatus"] = new JsonObject {
					["coin"] = p.Coins,
					["coinDetail"] = coinDetail(p),
					["friendPoint"] = p.FriendPoint,
					["cardNum"] = p.Cards.Count,
					["money"] = p.Money,
					["seventhPoint"] = p.SeventhPoint,
					["consumableEventPoint"] = p.EventPoint,
				},
				["gacha"] = gachaJson(g, p),
				["chanceEndTime"] = 0,
				["isSale"] = false,
				["getCardList"] = got,
				["userCardList"] = new JsonArray(newCards.Select(userCard).ToArray()),
				["userCardPotential"] = new JsonArray(),
				["userItemList"] = g.EventBox || bonusBox != null ? new JsonArray(p.Items.Select(userItem).ToArray()) : new JsonArray(),
				["userOrnamentList"] = new JsonArray(),
				["popupMessage"] = string.Empty,
			};
			if (bonusBox != null) {
				res["bonusBoxInfo"] = new JsonArray(bonusBox);
				res["getItemList"] = bonusGot;
			}
			if (g.EventBox) {
				res["getItemList"] = items;
				if (resetTarget != null) {
					res["getResetTarget"] = resetTarget;
				}
				// An emptied box refills (the answer above shows it full once, then the next box starts).
				if (p.EventBoxTaken.Count >= eventBoxSlots.Length) {
					p.EventBoxTaken.Clear();
					p.EventBoxLoop++;
				}
			}
			return res;
		}

		// A draw of a gacha with a bonus box stamps the box's next step and gives its reward (the last step the box's reward
		// too; the next draw starts a new box). Answers the box as it now stands (BonusBoxInfo: stepNum the box's number)
		// and, in got, the rewards given (the popups after the box).
		JsonObject stampBonusBox(PlayerState p, GachaOffer g, out JsonArray got)
		{
			long draws;
			p.GachaBonusDraws.TryGetValue(g.Id, out draws);
			p.GachaBonusDraws[g.Id] = ++draws;
			int size = g.BonusSteps.Length;
			int stamped = (int)((draws - 1) % size) + 1;
			bool complete = stamped == size;
			got = new JsonArray();
			var list = new JsonArray();
			for (int i = 0; i <= size; i++) {
				var reward = i < size ? g.BonusSteps[i] : g.BonusComplete;
				bool isNew = i < size ? i == stamped - 1 : complete;
				Func<JsonObject> item = () => new JsonObject {
					["itemType"] = reward.Type, ["itemId"] = reward.Id, ["itemNum"] = reward.Num,
					["type"] = i < size ? (long)GachaBonusItemType.Normal : (long)GachaBonusItemType.Bonus,
					["isGet"] = i < size ? i < stamped : complete, ["isNew"] = isNew,
					["title"] = g.Name + " Bonus",
					["message"] = i < size ? "Step " + (i + 1) + " of " + size + " stamped." : "The box is complete.",
				};
				list.Add(item());
				if (isNew) {
					givePrize(p, reward.Type, reward.Id, reward.Num, new List<CardState>(), g.Name + " bonus box");
					got.Add(item());
				}
			}
			return new JsonObject { ["stepNum"] = (draws - 1) / size + 1, ["message"] = g.Name + " Bonus Box", ["bonusList"] = list };
		}

		// Where a character-limited scout stands for the player: open until its time, openable with its key held,
		// closed once its time is over (no key held), not opened yet.
		GachaReleaseType charaGachaRelease(PlayerState p, GachaOffer g)
		{
			long until;
			bool opened = p.CharaGachaOpenUntil.TryGetValue(g.ReleaseItemId, out until);
			if (opened && until > now) {
				return GachaReleaseType.Open;
			}
			if (p.Items.Any(i => i.ItemId == g.ReleaseItemId && i.Num > 0)) {
				return GachaReleaseType.Openable;
			}
			return opened ? GachaReleaseType.Closed : GachaReleaseType.Unopen;
		}

		// gacha/charalimited/main (ResGachaCharaLimited): the character-limited scouts and where each stands.
		JsonObject charaGachaMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject { ["gachaList"] = new JsonArray(charaGachas.Select(g => (JsonNode)gachaJson(g, p)).ToArray()) };
		}

		// gacha/charalimited/release (ResGachaCharaLimitedRelease): one key itemId opens its character's scout (one not
		// open now) for CharaGachaOpenSecond.
		JsonObject charaGachaRelease(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			GachaOffer g = charaGachas.FirstOrDefault(x => x.ReleaseItemId == r.GetLong("itemId"));
			ItemState key = g == null ? null : p.Items.FirstOrDefault(i => i.ItemId == g.ReleaseItemId && i.Num > 0);
			if (key == null || charaGachaRelease(p, g) == GachaReleaseType.Open) {
				throw new ApiError(ApiError.BadRequest, "No scout to open with item " + r.GetLong("itemId") + ".");
			}
			key.Num--;
			p.CharaGachaOpenUntil[g.ReleaseItemId] = now + CharaGachaOpenSecond;
			return new JsonObject { ["endTime"] = p.CharaGachaOpenUntil[g.ReleaseItemId], ["userItem"] = userItem(key) };
		}

		// gacha/reset (ResGachaReset): starts the next event box early, once its featured reward is drawn.
		JsonObject gachaReset(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			GachaOffer g = gachas.FirstOrDefault(x => x.EventBox && x.Category == r.GetLong("category"));
			if (g == null || !canResetBox(p)) {
				throw new ApiError(ApiError.BadRequest, "This box can't be reset now.");
			}
			p.EventBoxTaken.Clear();
			p.EventBoxLoop++;
			return new JsonObject { ["gacha"] = new JsonArray(gachaJson(g, p)) };
		}

		static bool canResetBox(PlayerState p)
		{
			return p.EventBoxTaken.Contains(0) && p.EventBoxTaken.Count < eventBoxSlots.Length;
		}

		// The event box's featured card: the first card a draw may give.
		long featuredCard()
		{
			var pool = server.Master == null ? new List<long>() : server.Master.DrawableCardIds();
			return pool.Count > 0 ? pool[0] : 0;
		}

		static void pay(PlayerState p, DrawOption d)
		{
			switch (d.Payment) {
			case PayCoin:
				long free = Math.Min(p.FreeCoins, d.Price);
				p.FreeCoins -= free;
				p.PaidCoins -= d.Price - free;
				break;
			case PayPaidCoin: p.PaidCoins -= d.Price; break;
			case PayFriendPoint: p.FriendPoint -= d.Price; break;
			case PaySeventhPoint: p.SeventhPoint -= d.Price; break;
			case PayEventPoint: p.EventPoint -= d.Price; break;
			case PayTicket: p.Items.First(i => i.ItemId == d.TicketItemId).Num -= d.Price; break;
			}
		}
	}
}
