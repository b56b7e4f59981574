using System;
using System.Linq;
using Donuts.Common;
using Donuts.Datas;
using NetworkModel;
using Xunit;

namespace Tests
{
	// Shops and gacha, played from the screens: Shop, CoinPurchase, PrizeShop, Gacha, EventBoxGacha, and a draw's
	// scenes ScoutCaravan, SeventhAudition and GachaResult.
	public class ShopsTests : IDisposable
	{
		// A test that fails leaves its popup open over the next screens: closed here, so the next test starts on MyPage
		// with nothing over it.
		public void Dispose()
		{
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Where(t => t.gameObject.name == "PopupCanvas").ToList()) {
				UnityEngine.Object.Destroy(popup.gameObject);
			}
			InputBlocker.Instance.ForceRelease();
			Game.ToMyPage();
		}

		static GameServer.PlayerState player
		{
			get { return Game.Server.State.Find(Donuts.Network.ApiClient.Instance.UserId); }
		}

		static string message(MessageID id)
		{
			return MessageManager.GetMessage(id);
		}

		static bool shows(string text)
		{
			// A text or one of its lines (names are shown with non-breaking spaces).
			return Host.Player.Texts().Any(t => t.Substring(t.IndexOf(": ") + 2).Replace('\u00a0', ' ').Split('\n').Contains(text));
		}

		// Steps until all the texts show.
		static void see(params string[] texts)
		{
			Assert.True(Host.Player.StepUntil(() => texts.All(shows), 300), string.Join(", ", texts) + " IN " + string.Join("\n", Host.Player.Texts()));
		}

		// The player holds this many coins (free ones), as a server answer tells the game.
		static void coins(long n)
		{
			player.FreeCoins = n;
			player.PaidCoins = 0;
			Copier.CopyProperty(Json.Parse<Res7thCoinMain>("{\"userStatus\":{\"coin\":" + n + ",\"coinDetail\":{\"freeCoin\":" + n + "}}}").userStatus, Player.Instance.UserStatus);
		}

		// Steps until the button shows and each popup is up (its background shows once it opens), then taps it.
		static void tap(string button)
		{
			Func<bool> popupsUp = () => UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Where(t => t.name == "PopupCanvas").All(t => t.Find("Background").gameObject.activeSelf);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains(button) && popupsUp(), 300), button);
			// A tap comes in a frame after the one that showed the button (whose parts start before it, as the engine's
			// input follows Start).
			Host.Player.Step();
			Assert.True(Host.Player.Tap(button));
		}

		// Taps the button and steps until a new manager of T (a scene loaded by it) has finished its load.
		static T tapTo<T>(string button) where T : SceneBase
		{
			var before = UnityEngine.Object.FindObjectsOfType<T>();
			tap(button);
			T manager = null;
			Assert.True(Host.Player.StepUntil(() => (manager = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(m => !before.Contains(m) && m.DidFinishLoad)) != null, 600));
			return manager;
		}

		// Taps the button and steps until the text shows (and the popup that held the button, shown by `gone`, has
		// closed).
		static void tapUntil(string button, string text, string gone = null)
		{
			tap(button);
			Assert.True(Host.Player.StepUntil(() => shows(text) && (gone == null || !shows(gone)), 300), text + " IN " + string.Join("\n", Host.Player.Texts()));
		}

		// MyPage's shop button: the first category's items with their prices; an item's shop button (the item list's)
		// opens the shop on the item's category.
		[Fact]
		public void ShopShowsItsCategoriesWithPrices()
		{
			Game.ToMyPage();
			tapTo<ShopManager>("buttons[5]");
			see("Shop category 1.", "Stamina Drink", "10 คอยน์", "Stamina Drink (30 min)", "3 คอยน์");

			Game.Load<ShopManager>(Scene.Shop, new ShopLoadParameter(ItemCategory.Ticket));
			see("Shop category 4.", "Lesson Ticket", "5 คอยน์");
			Assert.False(shows("Stamina Drink"));
		}

		// An item's quantity rows, then the purchase popup's yes: the price is taken and the item given; the back leaves.
		[Fact]
		public void ShopBuyTakesThePriceAndGivesTheItem()
		{
			coins(50);
			long drinks = player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num);
			Game.ToMyPage();
			tapTo<ShopManager>("buttons[5]");
			tapUntil("button", "Stamina Drink x1");
			tapUntil("button", message(MessageID.ShopNodeTopInformation));
			tapUntil("CanvasButton", message(MessageID.ShopNodePurchasedMessage));
			Assert.Equal(40, player.Coins);
			Assert.Equal(drinks + 1, player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num));
			see("40", (drinks + 1) + "/999");
			tap("CanvasButton");
			// The header's back (NewReturner) goes from the quantity rows to the category's items, then to MyPage.
			tapUntil("backButton", "Stamina Drink (30 min)");
			tapTo<MyPageManager>("backButton");
		}

		// Short of coins, a row's button offers coins instead: its popup leads to the coin shop and nothing is bought.
		[Fact]
		public void ShopSendsThePlayerShortOfCoinsToTheCoinShop()
		{
			coins(5);
			long items = player.Items.Sum(i => i.Num);
			Game.ToMyPage();
			tapTo<ShopManager>("buttons[5]");
			tapUntil("button", "Stamina Drink x1");
			see(message(MessageID.ButtonLabelSeventhCoinBuy));
			tapUntil("button", message(MessageID.GachaErrorCoinShortage));
			tapTo<CoinPurchaseManager>("CanvasButton");
			Assert.Equal(5, player.Coins);
			Assert.Equal(items, player.Items.Sum(i => i.Num));
		}

		// The shop's coin button, then a product's button: the billing stand-in answers unpaid, so the purchase ends
		// cancelled and no coin is granted.
		[Fact]
		public void CoinPurchaseUnpaidEndsCancelled()
		{
			StorePurchaseStandIn.TestPaid = false;
			coins(10);
			Game.ToMyPage();
			tapTo<ShopManager>("buttons[5]");
			tapTo<CoinPurchaseManager>("coinButton");
			see("60", "120 บาท");
			tapUntil("purchaseButton", message(MessageID.PurchaseCancel));
			Assert.Equal(10, player.Coins);
			Assert.Equal(10, Player.Instance.UserStatus.coin);
			tap("CanvasButton");
		}

		// Paid (set by this test alone): the receipt goes through the server's check, which adds the product's coins
		// once.
		[Fact]
		public void CoinPurchasePaidIsCheckedAndCountsOnce()
		{
			Game.Load<CoinPurchaseManager>(Scene.CoinPurchase);
			long paid = player.PaidCoins;
			string receipt = null;
			Action<string, string> keep = (r, s) => receipt = r;
			PurchaseManager.Instance.PurchaseSucceeded += keep;
			try {
				StorePurchaseStandIn.TestPaid = true;
				tapUntil("purchaseButton", "60" + message(MessageID.PurchaseComplete));
			} finally {
				StorePurchaseStandIn.TestPaid = false;
				PurchaseManager.Instance.PurchaseSucceeded -= keep;
			}
			Assert.Equal(paid + 60, player.PaidCoins);
			Assert.Equal(player.Coins, Player.Instance.UserStatus.coin);
			Assert.False(PurchaseCheckManager.Instance.HasReceipt());
			tap("CanvasButton");

			// The same receipt again (as after a lost answer) is accepted without adding coins.
			bool accepted = false;
			PurchaseCheckManager.Instance.CheckReceipt(receipt, string.Empty, () => accepted = true);
			Assert.True(Host.Player.StepUntil(() => accepted, 100));
			Assert.Equal(paid + 60, player.PaidCoins);
			Assert.False(PurchaseCheckManager.Instance.HasReceipt());
		}

		// A receipt that names no product sold here is refused and kept; while it waits, a product button checks it
		// again instead of buying, so no coin is added even when the store would be paid.
		[Fact]
		public void CoinPurchaseForgedReceiptIsRefused()
		{
			Game.Load<CoinPurchaseManager>(Scene.CoinPurchase);
			long paid = player.PaidCoins;
			string refused = "The receipt names no product sold here.";
			PurchaseCheckManager.Instance.CheckReceipt("{\"orderId\":\"x-1\",\"productId\":\"coin.pack.huge\",\"quantity\":1}", string.Empty, null);
			see(refused);
			Assert.True(PurchaseCheckManager.Instance.HasReceipt());
			tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => !shows(refused), 300));
			try {
				StorePurchaseStandIn.TestPaid = true;
				tapUntil("purchaseButton", refused);
				tap("CanvasButton");
			} finally {
				StorePurchaseStandIn.TestPaid = false;
				SaveManager.DeleteKey("purchaseReceipt");
			}
			Assert.Equal(paid, player.PaidCoins);
		}

		// MyPage's prize shop button: the seventh point prizes; a trade (quantity, then confirm) takes the points and
		// gives the prize.
		[Fact]
		public void PrizeShopTradeTakesThePointsAndGivesThePrize()
		{
			player.SeventhPoint = 30;
			long drinks = player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num);
			Game.ToMyPage();
			tapTo<PrizeShopManager>("buttons[7]");
			var name = new RewardData((long)RewardType.SeventhPoint, 0, 0).Name;
			see(MessageManager.GetMessage(MessageID.PrizeShopTitle, name), "30", "Stamina Drink");
			tapUntil("tradeButton", MessageManager.GetMessage(MessageID.PrizeShopTradeSelect, "Stamina Drink"));
			tapUntil("CanvasButton", MessageManager.GetMessage(MessageID.PrizeShopTradeConfirm, "Stamina Drink"), MessageManager.GetMessage(MessageID.PrizeShopTradeSelect, "Stamina Drink"));
			tapUntil("CanvasButton", MessageManager.GetMessage(MessageID.PrizeShopTraded, "Stamina Drink"), MessageManager.GetMessage(MessageID.PrizeShopTradeConfirm, "Stamina Drink"));
			Assert.Equal(10, player.SeventhPoint);
			Assert.Equal(drinks + 1, player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("pointText: 10"), 300));
			// The trade's status (copied whole into the player's) keeps the charisma's maximum.
			Assert.Equal(player.MaxStamina, Player.Instance.UserStatus.maxCharisma);
			tap("CanvasButton");

			// The lucky bag (a random prize, its third row) lists what it may give (randomreward/main); its trade gives one.
			long money = player.Money, friendPoints = player.FriendPoint;
			drinks = player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num);
			Assert.True(Host.Player.PopupsSettled() && Host.Player.Tap("2/tradeButton"));
			see(message(MessageID.PrizeShopRandomDescription), new RewardData((long)RewardType.FriendPoint, 0, 0).Name);
			Assert.True(Host.Player.PopupsSettled() && Host.Player.Tap("OK"));
			see(MessageManager.GetMessage(MessageID.PrizeShopTradeConfirm, "Lucky Bag"));
			tapUntil("CanvasButton", message(MessageID.PrizeShopRandomResult));
			Assert.Equal(9, player.SeventhPoint);
			Assert.True(player.Money == money + 3000 || player.FriendPoint == friendPoints + 300 || player.Items.Where(i => i.ItemId == 1).Sum(i => i.Num) == drinks + 2);
		}

		// The seventh coin prize's trade popup shows the coins held (not the money) and those after the trade.
		[Fact]
		public void PrizeShopCoinPrizeShowsTheCoinsHeld()
		{
			player.SeventhPoint = 30;
			coins(77);
			Game.ToMyPage();
			tapTo<PrizeShopManager>("buttons[7]");
			see("10 Seventh Coins");
			// Its row (the fourth) takes taps from the frame after the one that showed it.
			Host.Player.Step();
			Assert.True(Host.Player.Tap("3/tradeButton"));
			see(MessageManager.GetMessage(MessageID.PrizeShopTradeSelect, "10 Seventh Coins"));
			see("77", "87");
		}

		// The draw's last card hovers until its end (`send finish` stands for it); then GachaResult loads.
		static GachaResultManagerBase finishDraw()
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<Hoverer>().Any(h => h.OnFinish != null), 3000));
			var before = UnityEngine.Object.FindObjectsOfType<GachaResultManagerBase>();
			Assert.True(Host.Player.Send("finish"));
			return result(before);
		}

		// The result manager (of those the scene holds, the one for the draw's kind) that finished its load.
		static GachaResultManagerBase result(GachaResultManagerBase[] before)
		{
			GachaResultManagerBase shown = null;
			Assert.True(Host.Player.StepUntil(() => (shown = UnityEngine.Object.FindObjectsOfType<GachaResultManagerBase>().FirstOrDefault(m => !before.Contains(m) && m.DidFinishLoad)) != null, 600));
			return shown;
		}

		static int resultCards()
		{
			return UnityEngine.Object.FindObjectsOfType<GachaResultCard>().Count(c => c.name == "cardBase(Clone)");
		}

		// The audition tab (as the coin shop's way back opens it): a coin draw takes the price and plays
		// SeventhAudition; GachaResult shows the card and the seventh point popup, and its repeat-draw button draws
		// again.
		[Fact]
		public void CoinDrawPlaysSeventhAuditionAndDrawsAgainFromTheResult()
		{
			coins(100);
			int cards = player.Cards.Count;
			long points = player.SeventhPoint;
			long bonusDraws;
			player.GachaBonusDraws.TryGetValue(2, out bonusDraws);
			Game.Load<GachaManager>(Scene.Gacha, new GachaLoadParameter(1));
			// Ten draws cost more than the coins held: the coin shortage popup, closed by a tap beside it.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("buttonBase(Clone)"), 300) && Host.Player.Tap("buttonBase(Clone)#2") && Host.Player.StepUntil(() => shows(message(MessageID.GachaErrorCoinShortage)), 300));
			tapUntil("Background", "Audition x1", message(MessageID.GachaErrorCoinShortage));
			tapUntil("buttonBase(Clone)", message(MessageID.GachaWarning));
			see("100", "50");
			tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.SeventhAudition, 600));
			Assert.Equal(50, player.Coins);
			Assert.Equal(cards + 1, player.Cards.Count);

			Assert.IsType<GachaResultManager>(finishDraw());
			see("Audition x1");
			Assert.Equal(1, resultCards());
			// A rare card's share popup comes first; then the audition's bonus box, its next step stamped (that step's
			// reward in a popup over it); then the seventh points the draw gave.
			Action closePopups = () => {
				string gained = MessageManager.GetMessage(MessageID.SeventhPointGet, 1), box = "Audition Bonus Box";
				Assert.True(Host.Player.StepUntil(() => shows(box) || shows(message(MessageID.ButtonLabelOK)), 300));
				if (!shows(box)) {
					tapUntil("CanvasButton", box, message(MessageID.ButtonLabelOK));
				}
				Assert.True(Host.Player.StepUntil(() => Host.Player.Objects("okButton").Count(o => o.EndsWith("/okButton")) == 2 && Host.Player.PopupsSettled(), 300));
				Assert.True(Host.Player.Tap("okButton#2"));
				tapUntil("okButton", gained, box);
				tap("CloseButton");
			};
			closePopups();
			Assert.Equal(points + 1, player.SeventhPoint);
			Assert.Equal(bonusDraws + 1, player.GachaBonusDraws[2]);

			tapUntil("repurchaseButton", "Audition x1");
			tapUntil("buttonBase(Clone)", message(MessageID.GachaWarning));
			tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => player.Coins == 0 && SceneManager.Instance.currentScene == Scene.SeventhAudition, 600));
			finishDraw();
			// Short of coins, the repeat draw's shortage popup leads to the coin shop, whose back returns to the result.
			closePopups();
			tapUntil("repurchaseButton", "Audition x1");
			tapUntil("buttonBase(Clone)", message(MessageID.GachaErrorCoinShortage));
			tapTo<CoinPurchaseManager>("CanvasButton");
			tapTo<GachaResultManager>("backButton");
			see("Audition x1");
		}

		// The character scout tab: its banner's caution opens the character scouts (gacha/charalimited/main); the key held
		// opens one (gacha/charalimited/release) and the picker's decide gives the tab its draws, of that character's cards.
		[Fact]
		public void CharacterScoutOpensWithItsKeyAndDrawsItsCharacter()
		{
			coins(40);
			player.CharaGachaOpenUntil.Clear();
			player.Items.RemoveAll(i => i.ItemId == 701);
			// The key, received from the present box (the shop's ticket category sells it).
			long present = Game.Server.State.AddPresent(player, (int)RewardType.Item, 701, 1, "test").Id;
			ResPresentResult got = null;
			var request = Donuts.Network.ApiClient.Instance.MakeRequest<ResPresentResult>(new Donuts.Network.ListParam<long>("userPresentId", new[] { present }),
				new Donuts.Network.StringParam<long>("latestUserPresentId", 0), new Donuts.Network.StringParam<long>("latestInterimUserPresentId", 0), new Donuts.Network.StringParam<long>("sceneType", 0));
			request.OnSuccess += r => got = r;
			SceneManager.Instance.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => got != null, 600));
			Player.Instance.AddItems(got.userItemList);
			Game.Load<GachaManager>(Scene.Gacha, new GachaLoadParameter(2));
			tapUntil("banner", "Pick a character's scout first (open it with the character's key).");
			see("OK");
			Assert.True(Host.Player.PopupsSettled() && Host.Player.Tap("OK"));
			see("Aoi Scout Key");
			tapUntil("releaseButton", message(MessageID.ButtonLabelYes));
			tapUntil("CanvasButton", message(MessageID.GachaReleaseResult));
			Assert.Equal(0, player.Items.Single(i => i.ItemId == 701).Num);
			// The result's OK once the confirmation has gone.
			Assert.True(Host.Player.PopupsSettled());
			tap("CanvasButton");
			Assert.True(Host.Player.PopupsSettled() && Host.Player.Tap("GachaSelectGacha(Clone)/decideButton"));
			see("Aoi Scout x1");
			tapUntil("buttonBase(Clone)", message(MessageID.GachaWarning));
			int cards = player.Cards.Count;
			tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.SeventhAudition, 600));
			Assert.Equal(0, player.Coins);
			Assert.Equal(1, Game.Server.Master.CharacterOf(player.Cards.Skip(cards).Single().CardId));
			finishDraw();
			see("Aoi Scout x1");
		}

		// MyPage's gacha button: the friend point scout; its banner draws ten, played by ScoutCaravan, then
		// GachaResult shows the ten cards.
		[Fact]
		public void FriendScoutPlaysScoutCaravanToTheResult()
		{
			player.FriendPoint = 2000;
			int cards = player.Cards.Count;
			Game.ToMyPage();
			tapTo<GachaManager>("gacha");
			see("Friend Scout x10");
			tapUntil("banner", message(MessageID.GachaWarning));
			see("0");
			tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.ScoutCaravan, 600));
			Assert.Equal(0, player.FriendPoint);
			Assert.Equal(cards + 10, player.Cards.Count);

			Assert.IsType<GachaResultManager>(finishDraw());
			see("Friend Scout x10");
			Assert.Equal(10, resultCards());
		}

		// With auto-sell set to silver or under (the option screen's setting), such cards are sold on drawing: shown
		// with their price, not added, their price added to the money.
		[Fact]
		public void AutoSellSellsLowCardsOfADraw()
		{
			player.FriendPoint = 2000;
			int cards = player.Cards.Count;
			long money = player.Money;
			Player.Instance.Option.Game.AutoSellGacha = (int)Option.AutoSellRarity.SilverOrUnder;
			try {
				Game.ToMyPage();
				tapTo<GachaManager>("gacha");
				tapUntil("banner", message(MessageID.GachaWarning));
				tap("CanvasButton");
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.ScoutCaravan, 600));
			} finally {
				Player.Instance.Option.Game.AutoSellGacha = (int)Option.AutoSellRarity.Off;
			}
			var drawn = ((GachaResultLoadParameter)SceneManager.Instance.LoadParameter).GetCards;
			var sold = drawn.Where(c => c.money != -1).ToList();
			Assert.All(drawn, c => Assert.Equal(c.Master.Rarity <= Rarity.SilverS, c.money != -1));
			Assert.Equal(cards + 10 - sold.Count, player.Cards.Count);
			Assert.Equal(money + sold.Sum(c => c.money), player.Money);
		}

		// The event side menu's box gacha: a draw takes the box's last slot, the featured card; the event box result
		// shows it and the box starts anew.
		[Fact]
		public void EventBoxDrawTakesASlotAndShowsItsResult()
		{
			player.EventPoint = 300;
			player.EventBoxTaken.Clear();
			player.EventBoxTaken.AddRange(Enumerable.Range(1, 9));
			long loop = player.EventBoxLoop;
			Game.Load<EventGachaManager>(Scene.EventBoxGacha);
			Assert.Contains("consumablePointText: 300", Host.Player.Texts());
			Assert.Contains("boxNumText: 9", Host.Player.Texts());
			tapUntil("buttonBase(Clone)", message(MessageID.GachaWarning));
			see("200");
			var before = UnityEngine.Object.FindObjectsOfType<GachaResultManagerBase>();
			tap("CanvasButton");
			Assert.IsType<EventBoxGachaResultManager>(result(before));
			Assert.Equal(200, player.EventPoint);
			Assert.Empty(player.EventBoxTaken);
			Assert.Equal(loop + 1, player.EventBoxLoop);
			Assert.Contains("eventPointText: 200", Host.Player.Texts());
			// The featured card's detail comes first, then the rewards.
			see(((GachaResultLoadParameter)SceneManager.Instance.LoadParameter).Res.getResetTarget.Master.CardName);
			tapUntil("closeButton", message(MessageID.EventGachaResultPopupTitle));
			tap("OK");
		}

		// Once the featured card is drawn the box may be reset before it is empty: the reset button's popup resets it.
		[Fact]
		public void EventBoxResetsOnceItsFeaturedCardIsDrawn()
		{
			player.EventBoxTaken.Clear();
			player.EventBoxTaken.AddRange(new[] { 0, 4 });
			long loop = player.EventBoxLoop;
			Game.Load<EventGachaManager>(Scene.EventBoxGacha);
			Assert.Contains("boxNumText: 2", Host.Player.Texts());
			tapUntil("resetButton", message(MessageID.EventGachaReset));
			tapUntil("CanvasButton", message(MessageID.EventGachaResetResult), message(MessageID.EventGachaReset));
			Assert.Empty(player.EventBoxTaken);
			Assert.Equal(loop + 1, player.EventBoxLoop);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("loopCountText: " + (loop + 1)), 300));
			Assert.Contains("boxNumText: 0", Host.Player.Texts());
			tap("CanvasButton");
			// The featured card is back in the box: the reset button takes no tap now.
			Assert.False(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.name == "resetButton").interactable);
		}
	}
}
