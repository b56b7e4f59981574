using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The lesson screens, played from MyPage as a player does: ProduceLesson leads to the group lesson (a base card takes
	// the exp of partners) and the special lesson (a base card and its material evolve); their select screens and
	// result animations.
	public class LessonsTests : IDisposable
	{
		// Each test leaves the game on MyPage with the scene history emptied, as it found it.
		public void Dispose()
		{
			SceneManager.Instance.BackTo(Scene.MyPage);
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage, 100);
			Host.Player.Step(30);
		}

		static GameServer.PlayerState player => Game.Server.State.Players.Single();

		// New cards of these master ids (in no unit, so that they can be partners), given as presents and received
		// through the game's present request.
		static NetworkModel.UserCard[] giveCards(params long[] cardIds)
		{
			Game.Start();
			var ids = cardIds.Select(id => Game.Server.State.AddPresent(player, 1, id, 1, "lesson test").Id).ToArray();
			ResPresentResult res = null;
			var request = ApiClient.Instance.MakeRequest<ResPresentResult>(new ListParam<long>("userPresentId", ids));
			request.OnSuccess += r => res = r;
			ConnectingManager.Instance.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => res != null, 300));
			Player.Instance.AddCards(res.userCardList, false);
			return res.userCardList;
		}

		static GameServer.CardState serverCard(long userCardId) => player.Cards.FirstOrDefault(c => c.UserCardId == userCardId);

		static string label(MessageID id) => MessageManager.GetMessage(id);

		// Steps until the button (by name or label) is there and taps it.
		static void tap(string button)
		{
			bool tapped = false;
			Assert.True(Host.Player.StepUntil(() => tapped || (tapped = Host.Player.Tap(button)), 300), "no button " + button);
		}

		// Taps a button (by name or label) and steps until the screen it leads to has loaded; answers its manager.
		static T tapTo<T>(string button) where T : SceneBase
		{
			var before = UnityEngine.Object.FindObjectsOfType<T>();
			tap(button);
			T manager = null;
			Assert.True(Host.Player.StepUntil(() => (manager = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(m => !before.Contains(m))) != null
				&& manager.DidFinishLoad, 600), button + ": " + typeof(T).Name + " not loaded " + SceneManager.Instance.currentScene + " " + SceneManager.Instance.LoadingScene + " " + string.Join("\n", Host.Player.Texts()));
			return manager;
		}

		// Taps a button (by name or label) and steps until the text shows.
		static void tapUntilShown(string button, string text)
		{
			tap(button);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.EndsWith(": " + text)), 300), text);
		}

		// The card list's nodes that show a card.
		static CardNode[] nodes() => UnityEngine.Object.FindObjectsOfType<CardNode>().Where(n => n.gameObject.activeInHierarchy && n.Data != null).ToArray();

		static string node(NetworkModel.UserCard card) => nodes().First(n => n.Data.Card.userCardId == card.userCardId).name;

		// Chooses a card in a single-choice list as a player does: a tap picks it up (the first one is picked up from
		// the start), a tap on the picked card decides; the screen before loads again.
		static T chooseCard<T>(NetworkModel.UserCard card) where T : SceneBase
		{
			var picked = nodes().First(n => n.Data.Card.userCardId == card.userCardId);
			if (!picked.Data.IsPickuped)
			{
				Host.Player.Tap(picked.name);
			}
			return tapTo<T>(picked.name);
		}

		// MyPage's lesson button, once MyPage has loaded.
		static ProduceLessonManager toProduceLesson()
		{
			Game.Start();
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<MyPageManager>().LastOrDefault()?.DidFinishLoad == true, 600));
			return tapTo<ProduceLessonManager>("produceLesson");
		}

		[Fact]
		public void ProduceLessonShowsGoldAndCardsAndLeadsToTheLessons()
		{
			toProduceLesson();
			var texts = Host.Player.Texts();
			Assert.Contains("goldNum: " + Player.Instance.UserStatus.money.ToString("#,0"), texts);
			Assert.Contains("idolNum: " + Player.Instance.UserStatus.cardNum + "/" + Player.Instance.UserStatus.maxCardNum, texts);
			Assert.Contains("Text: Train a card with partners", texts);
			tapTo<SpecialLessonManager>("specialLesson");
		}

		// Base and partners chosen in their card lists, the lesson button and its two warnings (a silver partner; a
		// partner of the base's own card), the result rows filled at the animation's Result frame, a tap back.
		[Fact]
		public void GroupLessonTrainsTheChosenBaseWithThePartners()
		{
			var cards = giveCards(3, 3, 2);
			long money = player.Money;
			toProduceLesson();
			tapTo<GroupLessonManager>("groupLesson");
			tapTo<GroupLessonBaseSelectManager>(label(MessageID.ButtonLabelLessonIdolSelect));
			chooseCard<GroupLessonManager>(cards[0]);
			Assert.Contains("cardName: " + cards[0].Master.CardName, Host.Player.Texts());

			tapTo<GroupLessonPartnerSelectManager>(label(MessageID.ButtonLabelLessonPartnerSelect));
			Assert.DoesNotContain(nodes(), n => n.Data.Card == cards[0]);
			Host.Player.Tap(node(cards[1]));
			Host.Player.Tap(node(cards[2]));
			// The base card panel previews the lesson's result.
			var preview = Host.Player.Texts();
			Assert.Contains("value: 2/30", preview);
			tapTo<GroupLessonManager>(label(MessageID.ButtonLabelDecide));
			// (Base level 1 * 2 partners + their average level 1) * 100 gold.
			Assert.Contains("value: 300", Host.Player.Texts());
			Assert.Contains("counter: 2/30", Host.Player.Texts());

			tapUntilShown(label(MessageID.ButtonLabelLessonStart), label(MessageID.GroupLessonWarningContainsSilver));
			tapUntilShown(label(MessageID.ButtonLabelYes), label(MessageID.GroupLessonWarningContainsSpecialLessonAvailable));
			// The first warning has closed: one Yes is left to tap.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Count(t => t.EndsWith(": " + label(MessageID.ButtonLabelYes))) == 1, 300));
			tap(label(MessageID.ButtonLabelYes));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<GroupLessonResultManager>()?.DidFinishLoad == true, 600), string.Join("\n", Host.Player.Texts()));

			// The server trained the base and used up the partners; the rows show the card before and after.
			var trained = serverCard(cards[0].userCardId);
			Assert.Null(serverCard(cards[1].userCardId));
			Assert.Null(serverCard(cards[2].userCardId));
			Assert.Equal(money - 300, player.Money);
			// The level cap rose (a partner of the base's own card sparkles): the new level shows at the sparkle's frame.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("after: " + trained.Level + "/" + trained.LevelMax), 600));
			var rows = Host.Player.Texts();
			Assert.Contains("before: 1/30", rows);
			Assert.Contains("after: " + trained.Hp, rows);
			Assert.Contains("after: " + trained.Exp, rows);
			Assert.Contains("after: " + trained.Atk, rows);
			Assert.Contains("levelText: " + trained.Level, preview);

			// A tap on the screen goes back to the lesson, with the gold left.
			tapTo<GroupLessonManager>("GroupLessonResult");
			Assert.Contains("value: " + (money - 300).ToString("#,0"), Host.Player.Texts());
		}

		// Base and material chosen in their card lists (only cards that can evolve, only the base's materials), the cost
		// the server asks, the lesson button and its confirm popup; the result plays and goes back with the evolved card.
		[Fact]
		public void SpecialLessonEvolvesTheChosenBaseWithItsMaterial()
		{
			var cards = giveCards(2, 3);
			long money = player.Money;
			toProduceLesson();
			tapTo<SpecialLessonManager>("specialLesson");
			tapTo<SpecialLessonBaseSelectManager>(label(MessageID.ButtonLabelLessonIdolSelect));
			Assert.All(nodes(), n => Assert.Equal(2, n.Data.Card.cardId));
			chooseCard<SpecialLessonManager>(cards[0]);

			tapTo<SpecialLessonPartnerSelectManager>(label(MessageID.ButtonLabelLessonPartnerSelect));
			Assert.Contains("idolLevel: 1/40", Host.Player.Texts());
			Assert.All(nodes(), n => Assert.Equal(3, n.Data.Card.cardId));
			chooseCard<SpecialLessonManager>(cards[1]);
			var texts = Host.Player.Texts();
			Assert.Contains("cardName: [Practice Room] Mika Tsukishiro", texts);
			Assert.Contains("cardName: [First Shoot] Rin Kazami", texts);
			// Gold rarity (5) of the result * 1000.
			Assert.Contains("value: 5,000", texts);

			tapUntilShown(label(MessageID.ButtonLabelLessonStart), label(MessageID.SpecialLessonWarning));
			tap(label(MessageID.ButtonLabelYes));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<SpecialLessonResultManager>()?.DidFinishLoad == true, 600));
			// Its animation plays (150 frames) before the scene goes back.
			Host.Player.Step(30);
			Assert.Equal(Scene.SpecialLessonResult, SceneManager.Instance.LoadingScene);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadParameter is SpecialLessonLoadParameter && UnityEngine.Object.FindObjectOfType<SpecialLessonManager>()?.DidFinishLoad == true, 600));

			Assert.Equal(201, serverCard(cards[0].userCardId).CardId);
			Assert.Null(serverCard(cards[1].userCardId));
			Assert.Equal(money - 5000, player.Money);
			// The evolved card on the base panel and in its detail popup.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Count(t => t == "cardName: [Spotlight] Mika Tsukishiro") == 2, 300));
		}

		// A locked card is not used up: a locked material chosen earlier is dropped, and no cost is asked for.
		[Fact]
		public void SpecialLessonDropsALockedMaterial()
		{
			var cards = giveCards(2, 3);
			cards[1].Locked = true;
			try
			{
				Player.Instance.SetSession(SessionKey.SpecialLessonBase, cards[0].userCardId);
				Player.Instance.SetSession(SessionKey.SpecialLessonPartner, cards[1].userCardId);
				toProduceLesson();
				tapTo<SpecialLessonManager>("specialLesson");
				var shown = Host.Player.Texts();
				Assert.False(Player.Instance.HasSession(SessionKey.SpecialLessonPartner));
				Assert.Contains("cardName: [Practice Room] Mika Tsukishiro", shown);
				Assert.DoesNotContain("cardName: [First Shoot] Rin Kazami", shown);
			}
			finally
			{
				cards[1].Locked = false;
			}
		}
	}
}
