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
	}
}
