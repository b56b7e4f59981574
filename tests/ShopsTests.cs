using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using Xunit;
using EngineScenes = UnityEngine.SceneManagement.SceneManager;

namespace Tests
{
	// Shops and gacha: Shop, CoinPurchase, PrizeShop, Gacha, EventBoxGacha, and a draw's scenes ScoutCaravan,
	// SeventhAudition and GachaResult.
	public class ShopsTests : System.IDisposable
	{
		// A popup with a button never shows here (its button part, Popup/Parts/Button, is prefab content that is not
		// written), so it keeps holding the input blocker it took; as the player would close it, each test closes
		// what it left open so later tests can tap.
		public void Dispose()
		{
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Where(t => t.gameObject.name == "PopupCanvas").ToList()) {
				UnityEngine.Object.Destroy(popup.gameObject);
			}
			InputBlocker.Instance.ForceRelease();
			Host.Player.Step();
		}

		static GameServer.PlayerState player
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// MyPage's shop button: the shop asks for its list and shows the player's coins (its tab menu is scene content);
		// its coin button leads to the coin shop.
		[Fact]
		public void ShopShowsTheCoins()
		{
			var shop = Game.Load<ShopManager>(Scene.Shop);
			Assert.Contains("statusNumber: " + player.Coins.ToString("#,0"), Host.Player.Texts());
			Assert.Equal(player.Coins, shop.ResourceNum[PaymentType.Coin.ToString()]);
			// The coin button (the shop's own: other screens' status bars hold buttons of that name) leads to the coin shop.
			var coinButton = (UnityEngine.UI.Button)typeof(GachaLikeSceneBase).GetField("coinButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shop);
			UnityEngine.EventSystems.ExecuteEvents.Execute(coinButton.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.CoinPurchase, 60));
		}

		// The coin shop's product button: the store stand-in answers unpaid, so the purchase ends cancelled and no coin
		// is granted.
		[Fact]
		public void CoinPurchaseUnpaidGrantsNothing()
		{
			StorePurchaseStandIn.TestPaid = false;
			var shop = Game.Load<CoinPurchaseManager>(Scene.CoinPurchase);
			long coins = player.Coins;
			shop.StartPurchase("coin.pack.small");
			Host.Player.Step(30);
			Assert.Equal(coins, player.Coins);
			Assert.Equal(coins, Player.Instance.UserStatus.coin);
			Assert.Contains(MessageManager.GetMessage(MessageID.PurchaseCancel), string.Join("\n", Host.Player.Texts()));
		}

		// Paid (set by this test alone): the receipt goes through the server's check, which adds the product's coins
		// once.
		[Fact]
		public void CoinPurchasePaidIsCheckedAndCountsOnce()
		{
			var shop = Game.Load<CoinPurchaseManager>(Scene.CoinPurchase);
			long paid = player.PaidCoins;
			string receipt = null;
			System.Action<string, string> keep = (r, s) => receipt = r;
			PurchaseManager.Instance.PurchaseSucceeded += keep;
			try {
				StorePurchaseStandIn.TestPaid = true;
				shop.StartPurchase("coin.pack.medium");
				Assert.True(Host.Player.StepUntil(() => player.PaidCoins != paid, 300));
			} finally {
				StorePurchaseStandIn.TestPaid = false;
				PurchaseManager.Instance.PurchaseSucceeded -= keep;
			}
			Assert.Equal(paid + 310, player.PaidCoins);
			Host.Player.StepUntil(() => Player.Instance.UserStatus.coin == player.Coins, 100);
			Assert.Equal(player.Coins, Player.Instance.UserStatus.coin);
			Assert.False(PurchaseCheckManager.Instance.HasReceipt());

			// The same receipt again (as after a lost answer) is accepted without adding coins.
			bool accepted = false;
			PurchaseCheckManager.Instance.CheckReceipt(receipt, string.Empty, () => accepted = true);
			Assert.True(Host.Player.StepUntil(() => accepted, 100));
			Assert.Equal(paid + 310, player.PaidCoins);
			Assert.False(PurchaseCheckManager.Instance.HasReceipt());
		}

		// A receipt that names no product sold here is refused and kept; while it waits, a product button checks it
		// again instead of buying, so no coin is added even when the store would be paid.
		[Fact]
		public void CoinPurchaseForgedReceiptIsRefused()
		{
			var shop = Game.Load<CoinPurchaseManager>(Scene.CoinPurchase);
			long paid = player.PaidCoins;
			PurchaseCheckManager.Instance.CheckReceipt("{\"orderId\":\"x-1\",\"productId\":\"coin.pack.huge\",\"quantity\":1}", string.Empty, null);
			Host.Player.Step(60);
			Assert.True(PurchaseCheckManager.Instance.HasReceipt());
			try {
				StorePurchaseStandIn.TestPaid = true;
				shop.StartPurchase("coin.pack.small");
				Host.Player.Step(60);
			} finally {
				StorePurchaseStandIn.TestPaid = false;
				SaveManager.DeleteKey("purchaseReceipt");
			}
			Assert.Equal(paid, player.PaidCoins);
		}

		// MyPage's prize shop button: the seventh point shop shows its title and the player's points.
		[Fact]
		public void PrizeShopShowsItsTitle()
		{
			Game.Load<PrizeShopManager>(Scene.PrizeShop);
			var texts = Host.Player.Texts();
			var name = new RewardData((long)RewardType.SeventhPoint, 0, 0).Name;
			Assert.Contains("sceneTitle: " + MessageManager.GetMessage(MessageID.PrizeShopTitle, name), texts);
			Assert.Contains("statusFrameText: " + name, texts);
			Assert.Equal(player.SeventhPoint, Player.Instance.UserStatus.seventhPoint);
			// The experience to the next level comes with the points (prizes of experience are tradable below it).
			Assert.True(Player.Instance.UserStatus.nextLvExp > 0);
		}

		// The gacha button: the status bar shows coins and card room, and the friend points answered are kept for
		// the draws (its tab menu is scene content).
		[Fact]
		public void GachaShowsTheStatus()
		{
			var gacha = Game.Load<GachaManager>(Scene.Gacha);
			var texts = Host.Player.Texts();
			Assert.Contains("statusIdol: " + player.Cards.Count + "/" + player.MaxCardNum, texts);
			Assert.Equal(player.FriendPoint, gacha.ResourceNum[PaymentType.FriendPoint.ToString()]);
		}

		// The event side menu's box gacha: asks for the event box gacha and keeps the event points to pay with.
		[Fact]
		public void EventBoxGachaKeepsTheEventPoints()
		{
			player.EventPoint = 300;
			var gacha = Game.Load<EventGachaManager>(Scene.EventBoxGacha);
			Assert.Equal(300, gacha.ResourceNum[PaymentType.EventPoint.ToString()]);
			Assert.Equal(0, gacha.ResourceNum[PaymentType.Coin.ToString()]);
		}

		// An event box draw (event points) takes one slot of the box and goes straight to GachaResult.
		[Fact]
		public void EventBoxDrawGoesToGachaResult()
		{
			player.EventPoint += 100;
			long points = player.EventPoint;
			int taken = player.EventBoxTaken.Count;
			var param = draw(3, 0, true);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.GachaResult, 60));
			Assert.Equal(GachaExecType.EventBox, param.ExecType);
			Assert.Single(param.Res.getItemList);
			Assert.Equal(points - 100, player.EventPoint);
			Assert.Equal((taken + 1) % 10, player.EventBoxTaken.Count);
		}

		// A friend point draw goes to ScoutCaravan; the animation's end leads on to GachaResult.
		[Fact]
		public void FriendScoutPlaysScoutCaravan()
		{
			player.FriendPoint += 200;
			int cards = player.Cards.Count;
			draw(1, 0);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.ScoutCaravan, 600));
			Assert.Equal(cards + 1, player.Cards.Count);
			// The last card's hover end (scene content: its card sprites) calls finish.
			Assert.True(Host.Player.Send("finish"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.GachaResult, 60));
		}

		// With auto-sell set to silver or under (the option screen's setting), such cards are sold on drawing: shown
		// with their price, not added, their price added to the money.
		[Fact]
		public void AutoSellSellsLowCardsOfADraw()
		{
			player.FriendPoint += 2000;
			int cards = player.Cards.Count;
			long money = player.Money;
			Player.Instance.Option.Game.AutoSellGacha = (int)Option.AutoSellRarity.SilverOrUnder;
			GachaResultLoadParameter param;
			try {
				param = draw(1, 1);
			} finally {
				Player.Instance.Option.Game.AutoSellGacha = (int)Option.AutoSellRarity.Off;
			}
			var sold = param.GetCards.Where(c => c.money != -1).ToList();
			Assert.All(param.GetCards, c => Assert.Equal(c.Master.Rarity <= Rarity.SilverS, c.money != -1));
			Assert.Equal(cards + 10 - sold.Count, player.Cards.Count);
			Assert.Equal(money + sold.Sum(c => c.money), player.Money);
		}

		// A coin draw goes to SeventhAudition; it plays each card and ends in GachaResult.
		[Fact]
		public void CoinDrawPlaysSeventhAudition()
		{
			player.FreeCoins += 50;
			long coins = player.Coins;
			draw(2, 0);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.SeventhAudition, 600));
			Assert.Equal(coins - 50, player.Coins);
			// The last card's animation end (scene content: its sprites) calls finish.
			Assert.True(Host.Player.Send("finish"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.GachaResult, 60));
		}

		// GachaResult shows the draw's title and one card a drawn card.
		[Fact]
		public void GachaResultShowsTheCards()
		{
			player.FriendPoint += 2000;
			var param = draw(1, 1);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.ScoutCaravan, 600));
			var previous = EngineScenes.SceneBuilt;
			// The scene's value of the result manager's draw kind (scene content).
			EngineScenes.SceneBuilt = (scene, root) => {
				previous(scene, root);
				if (root != null && root.GetComponent<GachaResultManager>() != null) {
					typeof(GachaResultManagerBase).GetField("execType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(root.GetComponent<GachaResultManager>(), GachaExecType.Normal);
				}
			};
			try {
				Host.Player.Send("finish");
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("sceneTitleText: Friend Scout x10"), 600));
			} finally {
				EngineScenes.SceneBuilt = previous;
			}
			Assert.Equal(10, param.GetCards.Length);
			Assert.All(param.GetCards, c => Assert.NotNull(c.Master));
		}

		// As GachaMenuNode.startGacha does for the option of that gacha (index in gacha/main's list): the draw
		// request, the drawn cards loaded, then the option's destination scene with the result.
		static GachaResultLoadParameter draw(int gachaIndex, int optionIndex, bool eventBox = false)
		{
			GachaManager gacha = eventBox ? Game.Load<EventGachaManager>(Scene.EventBoxGacha) : Game.Load<GachaManager>(Scene.Gacha);
			ResGachaMain main = null;
			var list = eventBox ? ApiClient.Instance.MakeRequest<ResGachaMain>(new StringParam<long>("gachaExecType", 2)) : ApiClient.Instance.MakeRequest<ResGachaMain>();
			list.OnSuccess += res => main = res;
			gacha.StartCoroutine(list.Connect());
			Assert.True(Host.Player.StepUntil(() => main != null, 300));
			var detail = main.gachaList.First(g => g.gachaDetails.Any(d => d.gachaId / 100 == gachaIndex)).gachaDetails[optionIndex];
			var resourceNum = new Dictionary<string, long>(gacha.ResourceNum);
			var request = ApiClient.Instance.MakeRequest<ResGachaResult>(new DefaultParam(
				new StringParam<long>("gachaId", detail.gachaId),
				new StringParam<long>("continueNum", detail.continueNum),
				new StringParam<long>("paymentType", detail.paymentType),
				new StringParam<long>("sellRarity", (long)Player.Instance.Option.Game.AutoSellGacha),
				new StringParam<long>("removeTarget", (long)Player.Instance.Option.Game.AutoSellRemoveTarget)));
			GachaResultLoadParameter param = null;
			request.OnSuccess += res => {
				var oldSeventhPoint = (int)Player.Instance.UserStatus.seventhPoint;
				Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
				Player.Instance.AddCards(res.userCardList);
				var task = new TaskQueue();
				res.getCardList.ForEach(c => c.PreLoad(task));
				if (res.getResetTarget != null) {
					res.getResetTarget.PreLoad(task);
				}
				task.Enqueue(() => {
					param = new GachaResultLoadParameter(0, res, detail.gachaName, resourceNum, oldSeventhPoint, detail.ExecType);
					SceneManager.Instance.LoadScene(detail.GetDestinationScene(), param, false, false);
				});
				task.Start();
			};
			gacha.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => param != null, 300));
			return param;
		}
	}
}
