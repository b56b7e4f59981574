using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The raising mode (IngHome, character select and detail, private lessons and their result) and missions.
	public class CharactersTests : System.IDisposable
	{
		// Each test goes back to MyPage (as the home button does), where the fixture leaves the game.
		public void Dispose()
		{
			SceneManager.Instance.LoadScene(Scene.MyPage);
			Host.Player.Step(10);
		}

		static GameServer.PlayerState player => Game.Server.State.Players.Single();

		static object field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		// Starts a lesson as PrivateLessonSelect.loadLessonScene does (its popup stops earlier, at its difficulty
		// buttons, scene content): ing/training/start, then the lesson scene with the play id. Steps until the manager
		// holding this load parameter has loaded (managers of earlier scenes that stopped loading may still be about).
		static PrivateLessonGameSceneBaseManager loadLesson(int trainingId, PrivateLessonDifficulty difficulty)
		{
			Game.Start();
			PrivateLessonGameSceneParam param = null;
			var request = Donuts.Network.ApiClient.Instance.MakeRequest<NetworkModel.ResIngTrainingStart>(
				new Donuts.Network.StringParam<long>("characterId", 1),
				new Donuts.Network.StringParam<long>("trainingId", trainingId),
				new Donuts.Network.StringParam<long>("difficulty", (long)difficulty));
			request.OnSuccess += res =>
			{
				param = new PrivateLessonGameSceneParam(IngPrivateLessonMaster.GetByPK(trainingId), 1, res.trainingPlayId, difficulty);
				SceneManager.Instance.LoadScene((Scene)(64 + trainingId), param);
			};
			SceneManager.Instance.StartCoroutine(request.Connect());
			System.Func<PrivateLessonGameSceneBaseManager> find = () => Object.FindObjectsOfType<PrivateLessonGameSceneBaseManager>().FirstOrDefault(g => field(g, "sceneParam") == param);
			Host.Player.StepUntil(() => find() != null && find().DidFinishLoad, 600);
			return find();
		}

		// The end of a mini-game as its finish overlay's end calls it (the overlay is scene content).
		static void finishGame(PrivateLessonGameSceneBaseManager game)
		{
			typeof(PrivateLessonGameSceneBaseManager).GetMethod("finalizeGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
		}

		// MyPage's ING button (open once mypage carries the ING status) captures the screen and opens the home, which
		// shows the total level of the characters and the unread mail.
		[Fact]
		public void IngHomeShowsTheTotalLevelOfTheCharacters()
		{
			Game.ToMyPage();
			Assert.True(Host.Player.Tap("ingButton"));
			Assert.True(Host.Player.StepUntil(() => Object.FindObjectOfType<IngHomeManager>() != null, 300));
			Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.StartsWith("ingTotalLv: ")), 300);
			Assert.IsType<IngHomeLoadParameter>(SceneManager.Instance.LoadParameter);
			Assert.NotEmpty(player.IngCharacters);
			Assert.Contains("ingTotalLv: " + player.IngCharacters.Sum(c => c.IngLevel), Host.Player.Texts());
			Assert.Contains("newMailNum: " + player.IngMails.Count(m => m.Unread), Host.Player.Texts());
		}

		// The select list is handed the characters the server answers, one each.
		[Fact]
		public void IngCharacterSelectListsThePlayersCharacters()
		{
			var manager = Game.Load<IngCharacterSelectManager>(Scene.IngCharacterSelect);
			var list = (List<NetworkModel.IngCharacter>)field(field(manager, "listManager"), "originalDatas");
			Assert.Equal(player.IngCharacters.Select(c => c.CharacterId), list.Select(c => c.characterId));
		}

		// A character node opens the detail with its character id; the screen names that character.
		[Fact]
		public void CharacterDetailShowsTheCharactersName()
		{
			long id = player.Cards.Count > 1 ? 2 : 1;
			Game.Load<CharacterDetailManager>(Scene.CharacterDetail, new CharacterDetailLoadParameter(id));
			Assert.Contains("charName: " + CharacterMaster.GetByPK(id).CharacterName, Host.Player.Texts());
		}

		// A lesson scene is loaded with its lesson, character and difficulty (as PrivateLessonSelect does): it reads
		// its chart, readies the character and shows the rules; at its end the score's rank goes to the server, which
		// raises the character's points by rank and difficulty.
		[Theory]
		[InlineData(1)]
		[InlineData(3)]
		public void PrivateLessonGameSendsItsResult(int trainingId)
		{
			var game = loadLesson(trainingId, PrivateLessonDifficulty.Hard);
			Assert.Equal("PrivateLessonGame0" + trainingId + "Manager", game.GetType().Name);
			Assert.True(game.DidFinishLoad);
			if (trainingId == 3)
			{
				// Hard: the chart's pose count and play time.
				Assert.Contains("textRemainingCount: 10", Host.Player.Texts());
				Assert.Contains("timeText: 30", Host.Player.Texts());
			}
			var character = player.IngCharacters.Single(c => c.CharacterId == 1);
			long points = character.IngPoint;
			finishGame(game);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.PrivateLessonResult, 300));
			var play = player.TrainingPlays.Single(x => x.PlayId == ((PrivateLessonGameSceneParam)field(game, "sceneParam")).PlayId);
			Assert.True(play.Finished);
			Assert.Equal((trainingId, 1L, (long)PrivateLessonDifficulty.Hard), (play.TrainingId, play.CharacterId, play.Difficulty));
			// No mark was hit: the lowest rank.
			Assert.Equal((long)PrivateLessonGameScoreGauge.Rank.Good, play.Rank);
			Assert.Equal(points + 10 * 1 * 3, character.IngPoint);
		}

		// The result scene follows the sent result and names the lesson.
		[Fact]
		public void PrivateLessonResultFollowsTheGame()
		{
			finishGame(loadLesson(1, PrivateLessonDifficulty.Easy));
			System.Func<PrivateLessonResultManager> find = () => Object.FindObjectsOfType<PrivateLessonResultManager>()
				.FirstOrDefault(m => ((PrivateLessonResultLoadParameter)field(m, "loadParameter"))?.Config.Difficulty == PrivateLessonDifficulty.Easy);
			Assert.True(Host.Player.StepUntil(() => find() != null, 300));
			Host.Player.Step(5);
			var config = ((PrivateLessonResultLoadParameter)field(find(), "loadParameter")).Config;
			Assert.Equal((1, 1, (int)PrivateLessonGameScoreGauge.Rank.Good), (config.LessonType, config.CharacterId, config.Rank));
			Assert.Contains("lessonName: " + IngPrivateLessonMaster.GetByPK(1).Name, Host.Player.Texts());
		}

		// Each pose caught counts a point (as the mark manager reports a right flick); 8 of Hard's 10 poses rank
		// Excellent, which the result carries with the score, and the ornament it earns reaches the player's list.
		[Fact]
		public void FlickLessonScoresThePosesCaught()
		{
			var game = (PrivateLessonGame03Manager)loadLesson(3, PrivateLessonDifficulty.Hard);
			long ornaments = Player.Instance.UserOrnamentList.Length;
			for (int i = 0; i < 8; i++)
			{
				try
				{
					game.OnMarkHit();
				}
				catch (System.IndexOutOfRangeException)
				{
					// The rank badges and the character's reactions are scene content; the point is counted first.
				}
			}
			finishGame(game);
			Assert.True(Host.Player.StepUntil(() => Player.Instance.UserOrnamentList.Length > ornaments, 300));
			var play = player.TrainingPlays.Last();
			Assert.Equal(((long)PrivateLessonGameScoreGauge.Rank.Excellent, 8L), (play.Rank, play.Score));
			Assert.Equal(player.Ornaments.Last().UserOrnamentId, Player.Instance.UserOrnamentList.Last().userOrnamentId);
		}

		// A mission node's receive button hands its id to the manager: the reward is given once.
		[Fact]
		public void MissionRewardIsReceivedOnce()
		{
			var manager = Game.Load<MissionManager>(Scene.Mission);
			var mission = player.Missions.First(m => m.MissionId == 1);
			var unachieved = player.Missions.First(m => m.AchievementNum < m.TargetNum);
			long money = player.Money;
			manager.GetMissionReward(new List<long> { mission.UserMissionId, unachieved.UserMissionId });
			Assert.True(Host.Player.StepUntil(() => mission.Received, 300));
			Assert.False(unachieved.Received);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.EndsWith(": 1 mission reward(s) received.")), 60));
			manager.GetMissionReward(new List<long> { mission.UserMissionId });
			Host.Player.Step(30);
			Assert.Equal(money + mission.RewardNum, player.Money);
		}
	}
}
