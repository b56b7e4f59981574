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
	public class LessonsTests
	{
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
			Assert.Contains("groupLesson: Train a card with partners", texts);
			Assert.True(Host.Player.Tap("groupLesson"));
			Assert.Equal(Scene.GroupLesson, SceneManager.Instance.LoadingScene);
		}
			// The newest manager of a scene (screens that stop while loading stay beside the next one).
		static T newest<T>() where T : SceneBase => UnityEngine.Object.FindObjectsOfType<T>().Last();

		// A step of a manager that its screen's buttons reach once the screen is built (the start button and its
		// confirm popup, which wait behind the status bar prefab's unwritten items).
		static void call(object manager, string method, params object[] args)
		{
			manager.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(manager, args);
		}

		static GroupLessonManager loadGroupLesson(NetworkModel.UserCard baseCard, params NetworkModel.UserCard[] partners)
		{
			Player.Instance.SetSession(SessionKey.GroupLessonBase, baseCard.userCardId);
			Game.Load<GroupLessonManager>(Scene.GroupLesson, new GroupLessonLoadParameter(partners));
			return newest<GroupLessonManager>();
		}

		[Fact]
		public void GroupLessonShowsTheBaseCardFromTheSession()
		{
			var cards = giveCards(1, 3);
			loadGroupLesson(cards[0], cards[1]);
			var texts = Host.Player.Texts();
			Assert.Contains("cardName: " + cards[0].Master.CardName, texts);
			// Level cap 50 of 60: no sparkle yet out of 10.
			Assert.Contains("sparkleState: 0/10", texts);
		}

		[Fact]
		public void GroupLessonBaseSelectOpensWithThePartnersLeftOut()
		{
			var cards = giveCards(3);
			Player.Instance.DeleteSession(SessionKey.GroupLessonBase);
			var param = new GroupLessonLoadParameter(cards);
			SceneManager.Instance.LoadScene(Scene.GroupLessonBaseSelect, param);
			Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<GroupLessonBaseSelectManager>() != null, 100);
			Assert.Equal(Scene.GroupLessonBaseSelect, SceneManager.Instance.LoadingScene);
			Assert.Same(param, SceneManager.Instance.LoadParameter);
		}

		[Fact]
		public void GroupLessonPartnerSelectPreviewsTheBaseCard()
		{
			var cards = giveCards(2);
			Player.Instance.SetSession(SessionKey.GroupLessonBase, cards[0].userCardId);
			Game.Load<GroupLessonPartnerSelectManager>(Scene.GroupLessonPartnerSelect, new GroupLessonLoadParameter());
			var texts = Host.Player.Texts();
			Assert.Contains("levelMaxText: /40", texts);
			Assert.Contains("levelText: 1", texts);
			Assert.Contains("hpText: 900", texts);
			Assert.Contains("sparkleText: 0%", texts);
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
		}

		static SpecialLessonManager loadSpecialLesson(NetworkModel.UserCard baseCard, NetworkModel.UserCard partner)
		{
			Player.Instance.SetSession(SessionKey.SpecialLessonBase, baseCard.userCardId);
			Player.Instance.SetSession(SessionKey.SpecialLessonPartner, partner.userCardId);
			SceneManager.Instance.LoadScene(Scene.SpecialLesson);
			Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<SpecialLessonManager>() != null, 100);
			Host.Player.Step(60);
			return newest<SpecialLessonManager>();
		}

		[Fact]
		public void SpecialLessonShowsBaseAndMaterial()
		{
			var cards = giveCards(2, 3);
			loadSpecialLesson(cards[0], cards[1]);
			var texts = Host.Player.Texts();
			Assert.Contains("cardName: [Practice Room] Mika Tsukishiro", texts);
			Assert.Contains("cardName: [First Shoot] Rin Kazami", texts);
		}

		[Fact]
		public void SpecialLessonBaseSelectListsCardsThatCanEvolve()
		{
			giveCards(2, 3);
			Game.Load<SpecialLessonBaseSelectManager>(Scene.SpecialLessonBaseSelect);
			var manager = newest<SpecialLessonBaseSelectManager>();
			var cards = (System.Collections.Generic.List<NetworkModel.UserCard>)typeof(SpecialLessonIdolSelectBase)
				.GetField("cards", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
			Assert.NotEmpty(cards);
			Assert.All(cards, c => Assert.Equal(2, c.cardId));
		}

		[Fact]
		public void SpecialLessonPartnerSelectShowsTheBase()
		{
			var cards = giveCards(2, 3);
			Player.Instance.SetSession(SessionKey.SpecialLessonBase, cards[0].userCardId);
			SceneManager.Instance.LoadScene(Scene.SpecialLessonPartnerSelect, null, true);
			Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<SpecialLessonPartnerSelectManager>() != null, 100);
			Host.Player.Step(60);
			Assert.Contains("idolLevel: 1/40", Host.Player.Texts());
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
