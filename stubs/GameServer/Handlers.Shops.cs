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
			} },
			new GachaOffer { Id = 3, Name = "Event Box", Category = 3, EventBox = true, Options = new[] {
				new DrawOption { Id = 301, Name = "Event Box x1", Payment = PayEventPoint, Price = 100, Count = 1 },
			} },
		};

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
			Table["payment/result"] = paymentResult;
			Table["shop/result2"] = shopResult;
			Table["item/result"] = itemUse;
			Table["prizeshop/main"] = prizeShopMain;
			Table["prizeshop/result"] = prizeShopResult;
			Table["gacha/main"] = gachaMain;
			Table["gacha/result"] = gachaResult;
			Table["gacha/reset"] = gachaReset;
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

		static JsonObject coinStatus(PlayerState p)
		{
			return new JsonObject { ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p) };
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
			long count = prize.Num * num;
			var newCards = new List<CardState>();
			bool toPresentBox = false;
			switch (prize.Type) {
			case RewardCard:
				if (p.Cards.Count + count > p.MaxCardNum) {
					state.AddPresent(p, RewardCard, prize.Id, count, "Prize shop");
					toPresentBox = true;
				} else {
					for (long i = 0; i < count; i++) {
						newCards.Add(state.AddCard(p, prize.Id, cardStats(prize.Id)));
					}
				}
				break;
			case RewardItem: state.AddItem(p, prize.Id, count); break;
			case RewardMoney: p.Money += count; break;
			case RewardFriendPoint: p.FriendPoint += count; break;
			case RewardSeventhCoin: p.FreeCoins += count; break;
			default:
				state.AddPresent(p, (int)prize.Type, prize.Id, count, "Prize shop");
				toPresentBox = true;
				break;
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
				},
				["userCardList"] = new JsonArray(newCards.Select(userCard).ToArray()),
				["userCardPotential"] = new JsonArray(),
				["userItemList"] = new JsonArray(p.Items.Where(i => prize.Type == RewardItem && i.ItemId == prize.Id).Select(userItem).ToArray()),
				["userOrnamentList"] = new JsonArray(),
				["isPresentBox"] = toPresentBox,
				["prizeCategoryList"] = prizeCategories(p, prize.Category),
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
				["description"] = g.Name + ": draw " + string.Join(" or ", g.Options.Select(d => d.Count)) + ".",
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
			GachaOffer g = gachas.FirstOrDefault(x => x.Options.Any(d => d.Id == optionId));
			if (g == null) {
				throw new ApiError(ApiError.BadRequest, "No gacha " + optionId + ".");
			}
			DrawOption option = g.Options.First(d => d.Id == optionId);
			if (r.GetLong("paymentType") != option.Payment || r.GetLong("continueNum") != option.Count) {
				throw new ApiError(ApiError.BadRequest, "The draw does not match gacha " + optionId + ".");
			}
			bool tutorial = tutorialDraw(p, g);
			if (!tutorial && balance(p, option) < option.Price) {
				throw new ApiError(ApiError.BadRequest, "Not enough to pay for this draw.");
			}
			if (p.Cards.Count + option.Count > p.MaxCardNum && !g.EventBox) {
				throw new ApiError(ApiError.BadRequest, "The card box is full.");
			}
			List<long> pool = server.Master == null ? new List<long>() : server.Master.DrawableCardIds();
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
				["userItemList"] = g.EventBox ? new JsonArray(p.Items.Select(userItem).ToArray()) : new JsonArray(),
				["userOrnamentList"] = new JsonArray(),
				["popupMessage"] = string.Empty,
			};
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
