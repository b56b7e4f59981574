using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The raising mode (IngHome, character select and detail, the lesson popup, private lessons and their result) and
	// missions, played from the screens: taps, held and dragged fingers, and sends only for a clip's end.
	public class CharactersTests : System.IDisposable
	{
		// Each test goes back to MyPage (as the home button does), where the fixture leaves the game.
		public void Dispose()
		{
			Game.ToMyPage();
		}

		static GameServer.PlayerState player => Game.Server.State.Players.Single();

		static bool shows(string text) => Host.Player.Texts().Contains(text);

		// Taps the button once it shows (a popup's buttons come after its texts), a frame later as a finger does.
		static bool tap(string name)
		{
			string last = name.Substring(name.LastIndexOf('/') + 1).Split('#')[0];
			bool shown = Host.Player.StepUntil(() => Host.Player.Buttons().Contains(last), 120);
			Host.Player.Step(2);
			return shown && Host.Player.Tap(name);
		}

		static bool loaded<T>() where T : SceneBase => Object.FindObjectsOfType<T>().Any(m => m.DidFinishLoad);

		// MyPage's ING button captures the screen and opens the home; its transition clip's end shows the home.
		static void openHome()
		{
			Game.ToMyPage();
			Assert.True(tap("ingButton"));
			Assert.True(Host.Player.StepUntil(loaded<IngHomeManager>, 600));
			Assert.True(Host.Player.Send("myPageLoadAnimationParent", "Finish"));
			Host.Player.Step(10);
		}

		// The detail of a character, as a character node's detail button opens it.
		static void openDetail(long characterId)
		{
			Game.Load<CharacterDetailManager>(Scene.CharacterDetail, new CharacterDetailLoadParameter(characterId));
			Assert.True(loaded<CharacterDetailManager>());
		}

		// On the open lesson popup: the difficulty, then the lesson's node (the open lessons first; a first tap picks
		// it up, a tap on the picked one asks), then Yes; steps until the lesson has loaded and closes its rules when
		// they show.
		static T playLesson<T>(int trainingId, PrivateLessonDifficulty difficulty) where T : PrivateLessonGameSceneBaseManager
		{
			// The lesson music, on the device as the resource download leaves it (fetched by the game's own loader).
			bool fetched = false;
			ResourceManager.Instance.LoadText("bgm_lesson.acb", _ => fetched = true);
			Assert.True(Host.Player.StepUntil(() => fetched, 300));
			Assert.True(Host.Player.StepUntil(() => shows("label: Button Label Yes") || Host.Player.Buttons().Contains("difficultyButtons[0]"), 120));
			Assert.True(tap("difficultyButtons[" + ((int)difficulty - 1) + "]"));
			int place = IngPrivateLessonMaster.Load().OrderBy(m => m.IsLock != 0).ThenBy(m => m.LessonId).ToList().FindIndex(m => m.LessonId == trainingId) + 1;
			Assert.True(tap("carousel/Button#" + place));
			Host.Player.Step(10);
			if (!shows("label: Button Label Yes"))
			{
				Assert.True(tap("carousel/Button#" + place));
			}
			Assert.True(Host.Player.StepUntil(() => shows("label: Button Label Yes"), 60));
			Assert.True(tap("CanvasButton"));
			Assert.True(Host.Player.StepUntil(loaded<T>, 600));
			Host.Player.Step(10);
			Host.Player.Tap("closeButton");
			return Object.FindObjectsOfType<T>().Last();
		}

		// The flick lesson: each shown mark (the active direction of the command window) is flicked, the opposite way
		// while fewer than `misses` marks are judged (the remaining count on screen), else its way; the window's out
		// clip ends after each flick.
		static void flickMarks(int misses)
		{
			var drags = new[] { new Vector2(-200, 0), new Vector2(0, 200), new Vector2(200, 0), new Vector2(0, -200) };
			int total = remaining(), left = total, seen = 0;
			Host.Player.StepUntil(() =>
			{
				if (SceneManager.Instance.LoadingScene == Scene.PrivateLessonResult)
				{
					return true;
				}
				// A player flicks a moment after a mark shows (the count left falls as each is judged).
				var mark = Host.Player.Objects("gameObjectDirections[").FirstOrDefault();
				seen = mark == null || remaining() != left ? 0 : seen + 1;
				left = remaining();
				if (seen == 5)
				{
					int direction = mark[mark.IndexOf('[') + 1] - '0';
					var drag = drags[total - left < misses ? (direction + 2) % 4 : direction];
					Assert.True(Host.Player.Drag("flickField", drag.x, drag.y));
					Assert.True(Host.Player.Send("animationCallBack", "Finish"));
				}
				return false;
			}, 3000);
		}

		static int remaining() => int.Parse(Host.Player.Texts().First(t => t.StartsWith("textRemainingCount: ")).Substring(20));

		// The lesson's result as a player watches it: the frame's clip ends, each tension slot's clip ends as it shows,
		// the level-up flash ends once the level raised shows, a reward popup is closed; until the tap prompt shows.
		// Answers the texts shown with the reward popup.
		static System.Collections.Generic.List<string> watchResult(long levelBefore, long levelAfter)
		{
			var rewards = new System.Collections.Generic.List<string>();
			Assert.True(Host.Player.StepUntil(loaded<PrivateLessonResultManager>, 600));
			Assert.True(Host.Player.Send("AllObjectInAnimationCallback", "Finish"));
			var ended = new System.Collections.Generic.HashSet<string>();
			Assert.True(Host.Player.StepUntil(() =>
			{
				foreach (var slot in Host.Player.Objects("tensionAnimation[").Select(o => o.Substring(o.IndexOf('['))).Where(ended.Add))
				{
					Assert.True(Host.Player.Send("tensionUpInAnimationCallbacks" + slot, "Finish"));
				}
				if (levelAfter > levelBefore && shows("ingLevel: " + levelAfter) && ended.Add("levelUp"))
				{
					Assert.True(Host.Player.Send("levelUpFlashCallback", "Finish"));
				}
				if (Object.FindObjectOfType<AchieveRewardPopup>() != null && ended.Add("reward"))
				{
					Host.Player.Step(10);
					rewards.AddRange(Host.Player.Texts());
					Assert.True(tap("Background"));
				}
				return Host.Player.Buttons().Contains("tapToNextButton");
			}, 900));
			return rewards;
		}

		// A free ornament to wear: a flick lesson played well earns one when the player has none.
		static void earnOrnament()
		{
			Game.Start();
			if (global::Player.Instance.UserOrnamentList.Any(o => o.characterId == 0))
			{
				return;
			}
			openDetail(1);
			Assert.True(tap("lessonButton"));
			playLesson<PrivateLessonGame03Manager>(3, PrivateLessonDifficulty.Easy);
			flickMarks(0);
			Assert.True(Host.Player.StepUntil(() => global::Player.Instance.UserOrnamentList.Any(o => o.characterId == 0), 600));
		}

		// The home shows the characters' total level and a node a character; a character's icon opens its panel, the
		// level button the level popup, the present button the present box.
		[Fact]
		public void IngHomeOpensFromMyPageWithItsMenus()
		{
			openHome();
			Assert.Contains("ingTotalLv: " + player.IngCharacters.Sum(c => c.IngLevel), Host.Player.Texts());
			var first = CharacterMaster.GetByPK(player.IngCharacters[0].CharacterId).CharacterName;
			Assert.DoesNotContain("characterName: " + first, Host.Player.Texts());
			Assert.True(tap("charNode0/iconButton"));
			Assert.True(Host.Player.StepUntil(() => shows("characterName: " + first), 60));
			Assert.True(tap("ingLvButton"));
			Assert.True(Host.Player.StepUntil(() => shows("levelText: " + player.IngCharacters.Sum(c => c.IngLevel)), 60));
			Assert.True(tap("Background"));
			Host.Player.Step(30);
			Assert.True(tap("present"));
			Assert.Equal(Scene.Present, SceneManager.Instance.LoadingScene);
		}

		// A character at full tension asks for a lesson: the home's schedule and sticky show it, and its mail sits in
		// the mail menu, where opening it marks it read on the server; a character's tab lists its mails.
		[Fact]
		public void IngHomeShowsTheAskedLessonAndReadsItsMail()
		{
			var server = Game.Server;
			var c = player.IngCharacters.Count > 0 ? player.IngCharacters[0] : null;
			if (c == null)
			{
				openHome();
				c = player.IngCharacters[0];
			}
			long now = Donuts.Common.Utility.GetUnixTime();
			c.SelfishStart = now;
			c.SelfishEnd = now + 3600;
			var mail = new GameServer.IngMailState { MailId = 1000, CharacterId = c.CharacterId, Type = 1, Subject = "A lesson, please", Body = "Now?", ReceiveTime = now, SelfishStart = now, SelfishEnd = now + 3600 };
			player.IngMails.Add(mail);
			// A level-up mail, which only its character's tab lists.
			var levelUp = new GameServer.IngMailState { MailId = 1001, CharacterId = c.CharacterId, Type = 3, Subject = "Level 2", Body = "Thanks!", ReceiveTime = now };
			player.IngMails.Add(levelUp);
			// Mails of two more characters (episode_sort_id as the id): character 4's from the start, character 3's, which
			// sorts before it, once the menu has shown.
			Assert.True(c.CharacterId < 3);
			var later = new GameServer.IngMailState { MailId = 1002, CharacterId = 4, Type = 3, Subject = "From Sora", Body = "Hi", ReceiveTime = now };
			var earlier = new GameServer.IngMailState { MailId = 1003, CharacterId = 3, Type = 3, Subject = "From Rin", Body = "Hi", ReceiveTime = now };
			player.IngMails.Add(later);
			try
			{
				openHome();
				Assert.Contains("lessonNum: 1", Host.Player.Texts());
				Assert.Contains("hour: " + GameUtility.UnixTimetoDateString((int)now, "HH:mm") + "-" + GameUtility.UnixTimetoDateString((int)now + 3600, "HH:mm"), Host.Player.Texts());
				Assert.Contains(Host.Player.Texts(), t => t.StartsWith("remainingTime: 00:59:") || t == "remainingTime: 01:00:00");
				Assert.True(tap("menuButton"));
				Host.Player.Step(30);
				Assert.True(tap("mailMenu/button"));
				Assert.True(Host.Player.StepUntil(() => shows("title: A lesson, please"), 120));
				Assert.True(tap("MailNode" + c.CharacterId + "SelfishMode"));
				Assert.True(Host.Player.StepUntil(() => !mail.Unread, 120));
				// A moment later the menu still shows; its character's tab lists the level-up mail.
				Host.Player.Step(60);
				Assert.DoesNotContain("title: Level 2", Host.Player.Texts());
				Assert.True(tap("Character" + c.CharacterId + "MailMenu"));
				Assert.True(Host.Player.StepUntil(() => shows("title: Level 2"), 120));
				// Opened again, the menu gives the new character a tab, which lists that character's mail.
				player.IngMails.Add(earlier);
				Assert.True(tap("outside"));
				Assert.True(tap("menuButton"));
				Host.Player.Step(30);
				Assert.True(tap("mailMenu/button"));
				Assert.True(tap("Character3MailMenu"));
				Assert.True(Host.Player.StepUntil(() => shows("title: From Rin"), 120));
				Assert.DoesNotContain("title: From Sora", Host.Player.Texts());
			}
			finally
			{
				c.SelfishEnd = 0;
				player.IngMails.Remove(mail);
				player.IngMails.Remove(levelUp);
				player.IngMails.Remove(later);
				player.IngMails.Remove(earlier);
			}
		}

		// The home's character list button opens the select screen on the first segment; a segment's toggle shows its
		// characters only, the first one's again.
		[Fact]
		public void IngCharacterSelectFiltersBySegment()
		{
			openHome();
			Assert.True(tap("menuButton"));
			Host.Player.Step(30);
			Assert.True(tap("charListMenu/button"));
			Assert.True(Host.Player.StepUntil(loaded<IngCharacterSelectManager>, 600));
			// The list's nodes (not its template) and the characters of a segment.
			System.Func<IngCharacterSelectNode[]> nodes = () => Object.FindObjectsOfType<IngCharacterSelectNode>().Where(n => n.name != "nodeBase").ToArray();
			System.Func<int, string[]> segment = s => player.IngCharacters.Select(x => CharacterMaster.GetByPK(x.CharacterId)).Where(m => m.SegmentId == s).Select(m => m.CharacterName).ToArray();
			Assert.Equal(segment(1).Length, nodes().Length);
			Assert.True(tap("buttons[1]"));
			Host.Player.Step(5);
			Assert.Equal(segment(2).Length, nodes().Length);
			// A node's tap opens the detail panel of its character.
			Assert.True(tap(nodes()[0].name + "/button"));
			Assert.True(Host.Player.StepUntil(() => segment(2).Any(name => shows("characterName: " + name)), 60));
			Assert.True(tap("buttons[0]") && Host.Player.StepUntil(() => nodes().Length == segment(1).Length, 60));
		}

		// The lesson popup opens from a character's detail; its difficulty and lesson start the tap lesson, where the
		// held finger steers the player to the notes: the notes met count, the finish sends the score and rank, and the
		// result shows the lesson and the level before and after.
		[Fact]
		public void TapLessonJudgesTheHeldFinger()
		{
			openDetail(1);
			Assert.True(tap("lessonButton"));
			long tickets = player.LessonTickets, levelBefore = player.IngCharacters.First(c => c.CharacterId == 1).IngLevel;
			var game = playLesson<PrivateLessonGame01Manager>(1, PrivateLessonDifficulty.Easy);
			Assert.Equal(tickets - 1, player.LessonTickets);
			var me = Object.FindObjectOfType<PrivateLessonGame01Player>();
			bool held = false;
			Host.Player.StepUntil(() =>
			{
				var next = Object.FindObjectsOfType<PrivateLessonGame01Note>().Where(n => n.transform.localPosition.x > -240).OrderBy(n => n.transform.localPosition.x).FirstOrDefault();
				bool up = next != null && next.transform.localPosition.y > me.transform.localPosition.y;
				if (up != held)
				{
					Assert.True(Host.Player.Press("buttonTouch", up));
					held = up;
				}
				return SceneManager.Instance.LoadingScene == Scene.PrivateLessonResult;
			}, 3000);
			var play = player.TrainingPlays.Last();
			Assert.True(play.Finished);
			Assert.Equal((1L, 1L, (long)PrivateLessonDifficulty.Easy), (play.TrainingId, play.CharacterId, play.Difficulty));
			Assert.True(play.Score > 0);
			Assert.True(Host.Player.StepUntil(loaded<PrivateLessonResultManager>, 600));
			Assert.Contains("lessonName: " + IngPrivateLessonMaster.GetByPK(1).Name, Host.Player.Texts());
			watchResult(levelBefore, player.IngCharacters.First(c => c.CharacterId == 1).IngLevel);
			Assert.True(tap("tapToNextButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.CharacterDetail, 600));
		}

		// The flick lesson from the home's character panel: a right flick counts a pose, a wrong one not; 8 of Hard's 10
		// rank Excellent, which earns an ornament: the result shows it in a reward popup and the level raised, and its
		// tap goes back.
		[Fact]
		public void FlickLessonScoresThePosesCaught()
		{
			openHome();
			Assert.True(tap("charNode0/iconButton"));
			Assert.True(tap("privateLessonButton"));
			long before = player.IngCharacters[0].IngLevel;
			playLesson<PrivateLessonGame03Manager>(3, PrivateLessonDifficulty.Hard);
			Assert.Contains("textRemainingCount: 10", Host.Player.Texts());
			long ornaments = global::Player.Instance.UserOrnamentList.Length;
			flickMarks(2);
			var play = player.TrainingPlays.Last();
			Assert.Equal(((long)PrivateLessonGameScoreGauge.Rank.Excellent, 8L), (play.Rank, play.Score));
			Assert.True(Host.Player.StepUntil(loaded<PrivateLessonResultManager>, 600));
			Assert.Contains("ingLevel: " + before, Host.Player.Texts());
			// The rank's image (blank art named after its element).
			Assert.Equal("rankSprites[" + (int)PrivateLessonGameScoreGauge.Rank.Excellent + "]", Object.FindObjectsOfType<UnityEngine.UI.Image>().Single(i => i.name == "rank").sprite.texture.name);
			var rewards = watchResult(before, player.IngCharacters[0].IngLevel);
			Assert.Contains("itemName: " + IngOrnamentMaster.GetByPK(player.Ornaments.Last().OrnamentId).Name, rewards);
			Assert.Contains("ingLevel: " + player.IngCharacters[0].IngLevel, Host.Player.Texts());
			Assert.Equal(ornaments + 1, global::Player.Instance.UserOrnamentList.Length);
			Assert.Equal(player.Ornaments.Last().UserOrnamentId, global::Player.Instance.UserOrnamentList.Last().userOrnamentId);
			// Back: the home is not recorded (SceneManager keeps no animation scene), so the tap goes to MyPage.
			Assert.True(tap("tapToNextButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage, 600));
		}

		// A character's detail wears the free ornaments (attach all, by attack: setbundle) in its slots and takes them
		// off again (detach all, confirmed: takeoffsetbundle), on the server as on the screen.
		[Fact]
		public void CharacterDetailAttachesAndDetachesAllOrnaments()
		{
			earnOrnament();
			openDetail(2);
			Assert.True(tap("attachAllOrnamentButton"));
			Assert.True(tap("atk"));
			Assert.True(Host.Player.StepUntil(() => player.Ornaments.Any(o => o.CharacterId == 2), 120));
			Assert.True(Host.Player.StepUntil(() => Object.FindObjectsOfType<NetworkModel.OrnamentSlotNode>().Any(n => n.UserOrnamentId == player.Ornaments.First(o => o.CharacterId == 2).UserOrnamentId), 60));
			Assert.True(tap("detachAllOrnamentButton"));
			// The confirmation's OK, by its label.
			Assert.True(Host.Player.StepUntil(() => shows("Text: Button Label OK"), 60));
			Host.Player.Step(2);
			Assert.True(Host.Player.Tap("Button Label OK"));
			Assert.True(Host.Player.StepUntil(() => player.Ornaments.All(o => o.CharacterId != 2), 120));
			Assert.True(Host.Player.StepUntil(() => Object.FindObjectsOfType<NetworkModel.OrnamentSlotNode>().All(n => n.UserOrnamentId == -1), 60));
			// One slot's change puts the list's ornament on (ing/character/ornament/set) and shows it in the slot; its
			// unSet takes it off again (ing/character/ornament/takeoff).
			Assert.True(tap("OrnamentSlot0"));
			Assert.True(tap("change"));
			Assert.True(tap("nodeBase(Clone)/button"));
			Assert.True(Host.Player.StepUntil(() => Object.FindObjectsOfType<NetworkModel.OrnamentSlotNode>().Any(n => n.UserOrnamentId != -1) && !Host.Player.Buttons().Contains("change"), 120));
			Assert.Contains(player.Ornaments, o => o.CharacterId == 2 && o.SlotPosition == 0);
			Assert.True(tap("OrnamentSlot0"));
			Assert.True(tap("unSet"));
			Assert.True(Host.Player.StepUntil(() => player.Ornaments.All(o => o.CharacterId != 2), 120));
			// With a second ornament (a lesson the character asks for, free of a ticket), the change puts the newest in
			// the slot, a second change the next in its place: the one replaced keeps its count, as the server holds it.
			player.IngCharacters.First(c => c.CharacterId == 1).SelfishEnd = Donuts.Common.Utility.GetUnixTime() + 3600;
			long count = player.Ornaments.Count;
			openDetail(1);
			Assert.True(tap("lessonButton"));
			playLesson<PrivateLessonGame03Manager>(3, PrivateLessonDifficulty.Easy);
			flickMarks(0);
			Assert.True(Host.Player.StepUntil(() => global::Player.Instance.UserOrnamentList.Length > count, 600));
			openDetail(2);
			foreach (string node in new[] { "nodeBase(Clone)/button", "nodeBase(Clone)/button#2" })
			{
				Assert.True(tap("OrnamentSlot0"));
				Assert.True(tap("change"));
				Assert.True(tap(node));
				Assert.True(Host.Player.StepUntil(() => !Host.Player.Buttons().Contains("change"), 120));
			}
			var replaced = player.Ornaments.Last();
			Assert.NotEqual(2, replaced.CharacterId);
			Assert.Equal(replaced.EquipmentCount, global::Player.Instance.UserOrnamentList.Single(o => o.userOrnamentId == replaced.UserOrnamentId).equipmentCount);
		}

		// The select screen's attach-all puts the free ornaments on the listed characters, its detach-all takes them off.
		[Fact]
		public void IngCharacterSelectAttachesAndDetachesAllOrnaments()
		{
			earnOrnament();
			Game.Load<IngCharacterSelectManager>(Scene.IngCharacterSelect);
			Assert.True(tap("attachAllOrnament"));
			Assert.True(tap("hp"));
			Assert.True(Host.Player.StepUntil(() => player.Ornaments.Any(o => o.CharacterId != 0), 120));
			Assert.True(Host.Player.StepUntil(() => global::Player.Instance.UserOrnamentList.Any(o => o.characterId != 0), 60));
			Assert.True(tap("detachAllOrnament"));
			// The confirmation's OK, by its label.
			Assert.True(Host.Player.StepUntil(() => shows("Text: Button Label OK"), 60));
			Host.Player.Step(2);
			Assert.True(Host.Player.Tap("Button Label OK"));
			Assert.True(Host.Player.StepUntil(() => player.Ornaments.All(o => o.CharacterId == 0), 120));
			Assert.True(Host.Player.StepUntil(() => global::Player.Instance.UserOrnamentList.All(o => o.characterId == 0), 60));
		}

		// A start with no ticket left opens the ticket popup instead of the lesson; the lesson a character asks for
		// needs none, and starting it ends the asking.
		[Fact]
		public void LessonsNeedATicketUnlessTheCharacterAsks()
		{
			long tickets = player.LessonTickets;
			player.LessonTickets = 0;
			try
			{
				openDetail(1);
				Assert.True(tap("lessonButton"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("difficultyButtons[0]"), 120));
				Assert.True(tap("start/button"));
				Assert.True(Host.Player.StepUntil(() => shows("numText: 0"), 60));
				Assert.DoesNotContain("label: Button Label Yes", Host.Player.Texts());
				var c = player.IngCharacters.First(x => x.CharacterId == 1);
				c.SelfishEnd = Donuts.Common.Utility.GetUnixTime() + 3600;
				openDetail(1);
				Assert.True(tap("lessonButton"));
				playLesson<PrivateLessonGame01Manager>(1, PrivateLessonDifficulty.Easy);
				Assert.Equal(0, player.LessonTickets);
				Assert.True(c.SelfishEnd <= Donuts.Common.Utility.GetUnixTime());
			}
			finally
			{
				player.LessonTickets = tickets;
			}
		}

		// The missions show by category (a tab each); an achieved one's receive button gives its reward once (into the
		// present box), and receive-all gives the achieved ones not yet received.
		[Fact]
		public void MissionRewardsAreReceivedOnce()
		{
			Game.ToMyPage();
			Assert.True(tap("mission"));
			Assert.True(Host.Player.StepUntil(loaded<MissionManager>, 600));
			Host.Player.Step(10);
			var open = player.Missions.First(m => m.MissionId == 1);
			Assert.True(shows("missionContents: " + open.Description));
			Assert.DoesNotContain("missionContents: Reach player level 5", Host.Player.Texts());
			long money = player.Money;
			if (!open.Received)
			{
				Assert.True(tap("receiveButton"));
				Assert.True(Host.Player.StepUntil(() => shows("Text: 1 mission reward(s) sent to the present box."), 120));
				Assert.True(tap("CanvasButton"));
				Assert.Contains(player.Presents, x => x.Type == open.RewardType && x.Num == open.RewardNum && x.Message == open.Description);
			}
			int given = player.Presents.Count(x => x.Message == open.Description);
			Assert.True(tap("collectivelyReceiveButton"));
			Host.Player.Step(30);
			Assert.Equal(money, player.Money);
			Assert.Equal(given, player.Presents.Count(x => x.Message == open.Description));
			Assert.True(tap("nodeBaseList[0](Clone)/menuButton#2"));
			Assert.True(Host.Player.StepUntil(() => shows("missionContents: Reach player level 5"), 60));
		}
	}
}
