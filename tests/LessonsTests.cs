using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The lesson screens: ProduceLesson leads to the group lesson (a base card takes the exp of partners) and the
	// special lesson (a base card and its material evolve); their select screens and result animations.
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

		// Sends a request as the lesson screens do and steps until it is answered.
		static T send<T>(params IParamElement[] param) where T : BaseResponse
		{
			T res = null;
			Error error = null;
			var request = ApiClient.Instance.MakeRequest<T>(param);
			request.OnSuccess += r => res = r;
			request.OnError += e => error = e;
			ConnectingManager.Instance.StartCoroutine(request.Connect());
			Host.Player.StepUntil(() => res != null || error != null, 300);
			Assert.Null(error);
			return res;
		}

		// New cards of these master ids, given as presents and received through the game's present request.
		static NetworkModel.UserCard[] giveCards(params long[] cardIds)
		{
			Game.Start();
			var ids = cardIds.Select(id => Game.Server.State.AddPresent(player, 1, id, 1, "lesson test").Id).ToArray();
			var res = send<ResPresentResult>(new ListParam<long>("userPresentId", ids));
			Player.Instance.AddCards(res.userCardList, false);
			return res.userCardList;
		}

		static GameServer.CardState serverCard(long userCardId) => player.Cards.FirstOrDefault(c => c.UserCardId == userCardId);

		[Fact]
		public void ProduceLessonShowsGoldAndCardsAndLeadsToTheLessons()
		{
			Game.Load<ProduceLessonManager>(Scene.ProduceLesson);
			var texts = Host.Player.Texts();
			Assert.Contains("goldNum: " + Player.Instance.UserStatus.money.ToString("#,0"), texts);
			Assert.Contains("idolNum: " + Player.Instance.UserStatus.cardNum + "/" + Player.Instance.UserStatus.maxCardNum, texts);
			Assert.Contains("Text: Train a card with partners", texts);
			Assert.True(Host.Player.Tap("groupLesson"));
			Assert.Equal(Scene.GroupLesson, SceneManager.Instance.LoadingScene);
		}
			// The newest manager of a scene (screens that stop while loading stay beside the next one).
		static T newest<T>() where T : SceneBase => UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();

		// Loads a scene as its button does and steps until its new manager has run Start. A screen that stopped while
		// loading is still "loading": asking for it again takes its place (forceReload) instead of being ignored.
		static T load<T>(Scene scene, ISceneLoadParameter param = null) where T : SceneBase
		{
			Game.Start();
			T old = newest<T>();
			SceneManager.Instance.LoadScene(scene, param, true, SceneManager.Instance.LoadingScene == scene);
			Host.Player.StepUntil(() => newest<T>() != null && newest<T>() != old, 300);
			Host.Player.Step(60);
			return newest<T>();
		}

		// The texts that a screen shows, as Host.Player.Texts() gives them.
		static System.Collections.Generic.List<string> texts(Component root)
		{
			return root.GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.gameObject.name + ": " + t.text).ToList();
		}

		// A step of a manager that its screen's buttons reach once the screen is built (the start button and its
		// confirm popup, which wait behind the status bar prefab's unwritten items).
		static void call(object manager, string method, params object[] args)
		{
			manager.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(manager, args);
		}

		static GroupLessonManager loadGroupLesson(NetworkModel.UserCard baseCard, params NetworkModel.UserCard[] partners)
		{
			Player.Instance.SetSession(SessionKey.GroupLessonBase, baseCard.userCardId);
			return load<GroupLessonManager>(Scene.GroupLesson, new GroupLessonLoadParameter(partners));
		}

		[Fact]
		public void GroupLessonShowsTheBaseCardFromTheSession()
		{
			var cards = giveCards(1, 3);
			var shown = texts(loadGroupLesson(cards[0], cards[1]));
			Assert.Contains("cardName: " + cards[0].Master.CardName, shown);
			// Level cap 50 of 60: no sparkle yet out of 10.
			Assert.Contains("sparkleState: 0/10", shown);
		}

		[Fact]
		public void GroupLessonBaseSelectOpensWithThePartnersLeftOut()
		{
			var cards = giveCards(3);
			Player.Instance.DeleteSession(SessionKey.GroupLessonBase);
			var param = new GroupLessonLoadParameter(cards);
			Assert.NotNull(load<GroupLessonBaseSelectManager>(Scene.GroupLessonBaseSelect, param));
			Assert.Equal(Scene.GroupLessonBaseSelect, SceneManager.Instance.LoadingScene);
			Assert.Same(param, SceneManager.Instance.LoadParameter);
		}

		// The partner select screen previews the base card before and after the lesson (GroupLessonCalculatePanel.
		// Calculate, run as each pick does); the lesson request must come back with the level, HP and attack shown.
		[Fact]
		public void GroupLessonPartnerSelectPreviewsTheLessonResult()
		{
			var cards = giveCards(1, 1, 2);
			var partners = new[] { cards[1], cards[2] };
			Player.Instance.SetSession(SessionKey.GroupLessonBase, cards[0].userCardId);
			var panel = load<GroupLessonPartnerSelectManager>(Scene.GroupLessonPartnerSelect, new GroupLessonLoadParameter()).GetComponentInChildren<GroupLessonCalculatePanel>();
			var shown = texts(panel);
			Assert.Contains("levelMaxText: /50", shown);
			Assert.Contains("levelText: 1", shown);
			Assert.Contains("hpText: 1200", shown);
			Assert.Contains("sparkleText: 0%", shown);

			panel.Calculate(partners);
			var after = texts(panel);
			var res = send<ResGroupLessonResult>(new StringParam<long>("baseUserCardId", cards[0].userCardId),
				new ListParam<long>("useUserCardId", partners.Select(c => c.userCardId).ToArray()));
			Assert.NotEqual(1, res.userCard.level);
			Assert.Contains("levelText: " + res.userCard.level, after);
			Assert.Contains("hpText: " + res.userCard.hp, after);
			Assert.Contains("atkText: " + res.userCard.atk, after);
		}

		[Fact]
		public void GroupLessonResultFollowsTheLessonRequest()
		{
			var cards = giveCards(1, 3, 3);
			var partners = new[] { cards[1], cards[2] };
			long money = player.Money;
			var manager = loadGroupLesson(cards[0], partners);
			call(manager, "showResult", new object[] { partners });
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.GroupLessonResult, 300);
			var param = (GroupLessonResultLoadParameter)SceneManager.Instance.LoadParameter;
			// Base level 1 with 2 partners of level 1: (1 * 2 + 1) * 100 gold; 2 * 100 exp takes the gold card to level 2.
			Assert.Equal(money - 300, player.Money);
			Assert.Equal(money - 300, Player.Instance.UserStatus.money);
			Assert.Equal(1, param.OldCard.level);
			Assert.Equal(2, param.NewCard.level);
			Assert.Equal(200, serverCard(cards[0].userCardId).Exp);
			Assert.Null(serverCard(cards[1].userCardId));
			Assert.DoesNotContain(Player.Instance.UserCardList, c => c.userCardId == cards[2].userCardId);

			// The result screen loads the cards' art and registers its animation's frame events.
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<GroupLessonResultManager>()?.DidFinishLoad == true, 300));
		}

		static SpecialLessonManager loadSpecialLesson(NetworkModel.UserCard baseCard, NetworkModel.UserCard partner)
		{
			Player.Instance.SetSession(SessionKey.SpecialLessonBase, baseCard.userCardId);
			Player.Instance.SetSession(SessionKey.SpecialLessonPartner, partner.userCardId);
			return load<SpecialLessonManager>(Scene.SpecialLesson);
		}

		[Fact]
		public void SpecialLessonShowsBaseAndMaterial()
		{
			var cards = giveCards(2, 3);
			var shown = texts(loadSpecialLesson(cards[0], cards[1]));
			Assert.Contains("cardName: [Practice Room] Mika Tsukishiro", shown);
			Assert.Contains("cardName: [First Shoot] Rin Kazami", shown);
		}

		[Fact]
		public void SpecialLessonBaseSelectListsCardsThatCanEvolve()
		{
			giveCards(2, 3);
			var cards = listed(load<SpecialLessonBaseSelectManager>(Scene.SpecialLessonBaseSelect));
			Assert.NotEmpty(cards);
			Assert.All(cards, c => Assert.Equal(2, c.cardId));
		}

		[Fact]
		public void SpecialLessonPartnerSelectShowsTheBase()
		{
			var cards = giveCards(2, 3);
			Player.Instance.SetSession(SessionKey.SpecialLessonBase, cards[0].userCardId);
			var manager = load<SpecialLessonPartnerSelectManager>(Scene.SpecialLessonPartnerSelect);
			Assert.Contains("idolLevel: 1/40", texts(manager));
			// Only the base card's materials are offered.
			Assert.Contains(cards[1], listed(manager));
			Assert.All(listed(manager), c => Assert.Equal(3, c.cardId));
		}

		static System.Collections.Generic.List<NetworkModel.UserCard> listed(SpecialLessonIdolSelectBase manager)
		{
			return (System.Collections.Generic.List<NetworkModel.UserCard>)typeof(SpecialLessonIdolSelectBase)
				.GetField("cards", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
		}

		// A locked card is not used up: a locked material chosen earlier is dropped, and no cost is asked for.
		[Fact]
		public void SpecialLessonDropsALockedMaterial()
		{
			var cards = giveCards(2, 3);
			cards[1].Locked = true;
			try
			{
				var shown = texts(loadSpecialLesson(cards[0], cards[1]));
				Assert.False(Player.Instance.HasSession(SessionKey.SpecialLessonPartner));
				Assert.Contains("cardName: [Practice Room] Mika Tsukishiro", shown);
				Assert.DoesNotContain("cardName: [First Shoot] Rin Kazami", shown);
			}
			finally
			{
				cards[1].Locked = false;
			}
		}

		[Fact]
		public void SpecialLessonResultPlaysAndGoesBackToTheEvolvedCard()
		{
			var cards = giveCards(2, 3);
			long money = player.Money;
			var manager = loadSpecialLesson(cards[0], cards[1]);
			call(manager, "startLessonConnection");
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.SpecialLesson && SceneManager.Instance.LoadParameter is SpecialLessonLoadParameter, 600);
			var back = (SpecialLessonLoadParameter)SceneManager.Instance.LoadParameter;
			Assert.Equal(201, back.Card.cardId);
			Assert.Equal(201, serverCard(cards[0].userCardId).CardId);
			Assert.Null(serverCard(cards[1].userCardId));
			// Gold rarity (5) * 1000.
			Assert.Equal(money - 5000, player.Money);
		}
	}
}
