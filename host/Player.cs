using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EngineScenes = UnityEngine.SceneManagement.SceneManager;

namespace Host
{
	// Plays the engine's part: readies the data folders and the scene table, loads the boot scene and steps frames.
	// The game's own SceneManager takes it from there; the commands below act as a player's taps would.
	public static class Player
	{
		static readonly Assembly game = typeof(Boot).Assembly;

		// apiUrl: the game server (stand-in) that the game's network layer is pointed at; dataRoot: the folder for the
		// engine's persistent and streaming-assets data.
		public static void Start(string apiUrl, string dataRoot)
		{
			Environment.SetEnvironmentVariable("GAME_API_URL", apiUrl);
			Environment.SetEnvironmentVariable("GAME_RESOURCE_URL", apiUrl + "/resource/");
			Application.SetDataRoot(dataRoot);
			UnityEngine.Resources.SetRoot(Path.Combine(AppContext.BaseDirectory, "Resources"));
			// The master data that ships with the game, read through MasterConnector.
			var master = Path.Combine(AppContext.BaseDirectory, "Master");
			Directory.CreateDirectory(Application.streamingAssetsPath);
			MasterDatabaseBuilder.Build(Path.Combine(master, "schema.sql"), Path.Combine(Application.streamingAssetsPath, "mst.7th"), Path.Combine(master, "seed"));
			foreach (var line in SceneTable.RootClass)
			{
				var type = line.Value == null ? null : game.GetType(line.Value);
				if (type != null)
				{
					EngineScenes.SceneTable[line.Key] = type;
				}
				else
				{
					UnityEngine.Debug.LogWarning("scene " + line.Key + ": no root class " + (line.Value ?? "in the game's files"));
				}
			}
			EnginePlayer.Content = new SceneContent();
			EngineScenes.SceneBuilt = OnSceneBuilt;
			EngineScenes.LoadScene("Boot");
			Step();
		}

		// The objects that the boot scene holds under "DontDestroyObjects" besides Boot: the managers that live
		// through every scene and that the game finds in its scene rather than creating them, and FacebookManager,
		// which nothing creates and which starts the Facebook SDK at its Awake.
		static readonly Type[] bootSceneObjects =
		{
			typeof(ConnectingManager), typeof(InputBlocker), typeof(ErrorManager), typeof(BackgroundManager),
			typeof(TitleDisplayManager), typeof(ResourceManager), typeof(Returner), typeof(TutorialPointerManager),
			typeof(SoundManager), typeof(FacebookManager),
		};

		// The parts a scene holds beside its root, each on an object of its own: an event box draw's result is shown by its
		// own result manager (GachaResult's root shows a normal draw's).
		static readonly Dictionary<string, Type[]> besideRoot = new Dictionary<string, Type[]>
		{
			{ "GachaResult", new[] { typeof(EventBoxGachaResultManager) } },
		};

		// The new-design screens whose code holds no header of its own: their way back is the header (NewReturner) that
		// their scenes hold as a prefab under the root (BasePopUp.setBackButton finds it by name). Its buttons are the
		// content table's (`headers`).
		static readonly string[] withReturner =
		{
			"Map", "PreBossBattle", "EpisodeTop", "PrizeShop", "Mission", "Present", "Item", "PlayerInfo", "ProduceLesson",
			"Gacha", "EventBoxGacha", "GachaResult", "LiveSelect", "SongSelect", "LiveStageUnitSelect", "MultiPanicLiveTop",
			"CardLimitedLiveTop", "LiveBattleTop", "LiveBattlePreparation", "CharacterDetail", "IngCharacterSelect", "JackTop",
			"JackCharacterSelect", "JackMap", "JackBattlePreparation", "Friend", "SNS", "Credit",
		};

		// Each scene renders through its main camera (one world unit a screen pixel) and holds the parts beside its root;
		// the boot scene holds Boot (with its logo and the message data) and the "DontDestroyObjects" object.
		static void OnSceneBuilt(UnityEngine.SceneManagement.Scene scene, GameObject root)
		{
			if (root != null)
			{
				new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			}
			Type[] beside;
			if (root != null && besideRoot.TryGetValue(scene.name, out beside))
			{
				var manager = root.GetComponents<MonoBehaviour>().First();
				foreach (var type in beside)
				{
					// On the same screen it holds the root's parts under the fields that both classes have; blanks
					// stand for its own.
					EnginePlayer.CreateRoot(type.Name, null, false, go =>
					{
						var part = go.AddComponent(type);
						for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
						{
							foreach (var f in t.IsInstanceOfType(manager) ? t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) : new FieldInfo[0])
							{
								if (f.GetValue(manager) is UnityEngine.Object shared)
								{
									f.SetValue(part, shared);
								}
							}
						}
						EnginePlayer.FillPlaceholders(part);
					});
				}
			}
			if (root != null && withReturner.Contains(scene.name))
			{
				EnginePlayer.CreateRoot(nameof(NewReturner), null, false, go =>
				{
					go.transform.SetParent(root.transform, false);
					EnginePlayer.FillPlaceholders(go.AddComponent<NewReturner>());
				});
			}
			if (scene.name != "Boot" || root == null)
			{
				return;
			}
			var dontDestroy = new GameObject("DontDestroyObjects");
			foreach (var type in bootSceneObjects)
			{
				EnginePlayer.CreateRoot(type.Name, type).transform.SetParent(dontDestroy.transform);
			}
			var messages = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "messages.json"));
			typeof(Boot).GetField("messageJson", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(root.GetComponent<Boot>(), new TextAsset(messages));
		}

		// Steps frames; a frame waits a little while a request is on its way, as frames take time on a device.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				EnginePlayer.Step();
				Thread.Sleep(1);
			}
		}

		// Steps frames until the condition holds or maxFrames have passed; answers whether it holds.
		public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				Step();
			}
			return condition();
		}

		// The boot logo's fade ends (or the player taps it): Boot goes on to Title once every manager is ready.
		public static void FinishBootFade()
		{
			UnityEngine.Object.FindObjectOfType<Boot>().OnTapOrFadeComplete();
		}

		// From the boot scene to Title, then as a player does: the title's fade ends, the start button is tapped, the
		// game signs up (or logs in) against the server, a new player plays the tutorial, and MyPage loads (after the
		// day's login bonus). Answers whether MyPage was reached.
		public static bool PlayToMyPage()
		{
			StepUntil(() => UnityEngine.Object.FindObjectOfType<Boot>() != null, 10);
			FinishBootFade();
			StepUntil(() => SceneManager.Instance.currentScene == Scene.Title);
			Send("OnFadeComplete");
			Tap("startButton");
			StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LoginBonus || at(Scene.MyPage)
				|| (at(Scene.Download) && TutorialManager.Instance.InTutorial), 600);
			if (at(Scene.Download))
			{
				// A new player meets the tutorial first; the MyPage that ends it brings the day's login bonus.
				if (!PlayTutorial(TutorialName))
				{
					return false;
				}
				StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LoginBonus
					|| UnityEngine.Object.FindObjectsOfType<MyPageManager>().Any(m => m.DidFinishLoad), 600);
			}
			if (SceneManager.Instance.LoadingScene == Scene.LoginBonus)
			{
				// The day's login bonus comes first: its reward popup, once it has slid in, is closed (its background
				// tapped); once it has gone the screen's next button goes on to MyPage.
				StepUntil(() => UnityEngine.Object.FindObjectsOfType<LoginBonusManager>().Any(m => m.DidFinishLoad)
					&& UnityEngine.Object.FindObjectsOfType<AchieveRewardPopup>().Any(p => p.transform.Find("Background").gameObject.activeInHierarchy));
				PopupsSettled();
				Tap("PopupCanvas/Background");
				StepUntil(() => UnityEngine.Object.FindObjectOfType<AchieveRewardPopup>() == null, 600);
				Tap("nextButton");
			}
			if (!StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 900))
			{
				return false;
			}
			// The session's first MyPage shows the news in the device's web view, which the player closes.
			if (StepUntil(() => WebView.Instance.IsOpen, 100))
			{
				CloseWebView();
			}
			return true;
		}

		// The name that the start types in for a new player.
		public const string TutorialName = "Producer";

		// A new player's tutorial as a player plays it, from the download screen's pick (where a new player's
		// first start meets it) to MyPage: each step's scenario tapped through, the favourite character, the title
		// again, the name typed, the type (the second), the map's area and story, the unit edit's auto edit, the boss
		// battle, a live on the first chart with the first guest (no touch), the gacha's banner (answering the
		// draw's popups), then MyPage's button. Answers whether the tutorial's end asked for MyPage (which may
		// bring the day's login bonus first).
		public static bool PlayTutorial(string name)
		{
			var download = UnityEngine.Object.FindObjectOfType<DownloadManager>();
			// The drawn cards have come in (each its tween) and the 0.3 s after the last, when the result opens its
			// popups, have passed (the scenario's end lets input go before that).
			float cardsInAt = float.MaxValue;
			Func<bool> cardsIn = () =>
			{
				bool moving = UnityEngine.Object.FindObjectsOfType<GachaResultCard>().Any(c => c.GetComponentsInChildren<uTools.uTweenScale>().Any(t => t.enabled));
				cardsInAt = moving ? float.MaxValue : Math.Min(cardsInAt, Time.time);
				return Time.time > cardsInAt + 0.3f + EnginePlayer.FrameStep;
			};
			Func<bool>[] steps = {
				// The pick (its scenario first), then its scenario and the title again (at once if the download has
				// finished, else when it has: OK, finish).
				() => TapThroughScenario(() => download.transform.localPosition.y == 0) && Send("Decide") && Answer(true),
				() => TapThroughScenario(() => at(Scene.Title) || shows(MessageID.DownloadComplete)),
				() => at(Scene.Title) || (Answer(true) && StepUntil(() => Buttons().Contains("finishButton"), 900)
					&& Tap("finishButton") && reaches(Scene.Title)),
				// The start; a device whose downloaded files are missing is asked to repair them first (OK).
				() => Send("OnFadeComplete") && Tap("startButton")
					&& StepUntil(() => at(Scene.Tutorial) || shows(MessageID.RepairResources), 900),
				() => (!shows(MessageID.RepairResources) || Answer(true)) && reaches(Scene.Tutorial),
				// The prologue, the name, the type scenario, the type, the map.
				() => TapThroughScenario(() => shows(MessageID.TutorialSetName)) && PopupsSettled()
					&& TypeText("inputField", name) && Send("decisionButton", "OnClick") && Answer(true),
				() => TapThroughScenario(() => Buttons().Contains("typeUnits[2]")) && Tap("typeUnits[2]")
					&& StepUntil(() => shows(MessageID.ButtonLabelDecide), 900),
				() => PopupsSettled() && Send("decisionButton", "OnClick") && Answer(true)
					&& TapThroughScenario(() => at(Scene.Map)),
				() => PlayScenario() && Tap("mapPanel/cityBase(Clone)/button") && PlayScenario() && Tap("nodes[0]/button"),
				() => reaches(Scene.PreBossBattle) && PlayScenario() && Tap("unitEditButton"),
				() => reaches(Scene.UnitEdit) && PlayScenario() && Tap("autoEditButton") && Tap("balanceButton")
					&& PlayScenario() && Tap("saveBackButton"),
				() => reaches(Scene.PreBossBattle) && PlayScenario() && Tap("battleButton"),
				// The battle plays to its end (no skip in the tutorial), which a tap closes.
				() => reaches(Scene.Battle) && StepUntil(() => Objects("ssBattleEnd").Any()) && tapScreen(),
				() => reaches(Scene.BattleResult) && PlayScenario() && Tap("CommandButton(Clone)"),
				// The chart node's tap (its prefab wires its button to OnTap), the first guest, the unit's start.
				() => reaches(Scene.SongSelect) && PlayScenario() && Send("nodeBase(Clone)", "OnTap"),
				() => reaches(Scene.GuestSelect) && PlayScenario() && Tap("0"),
				() => reaches(Scene.LiveStageUnitSelect) && PlayScenario() && Tap("start") && PlayScenario(),
				// The result's parts: each a scenario, then the tap (the screen's button, wired to OnTapNext) once its
				// prompt blinks.
				() => reaches(Scene.LiveStageResult) && StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Gacha
					|| (scenarioOn() ? tapScenario() : blinking() && Send("OnTapNext") && false)),
				// The draw's last card hovers until its end (its clip's event: finish).
				() => reaches(Scene.Gacha) && PlayScenario() && Tap("banner") && Answer(true)
					&& StepUntil(() => UnityEngine.Object.FindObjectsOfType<Hoverer>().Any(h => h.OnFinish != null)) && Send("finish"),
				// The cards come in, then their popups (a rare card's share: OK), then MyPage's button: the tutorial's
				// last scenario, its end.
				() => reaches(Scene.GachaResult) && PlayScenario() && StepUntil(() => popupShown() ? Answer(true) && false
					: cardsIn() && !InputBlocker.Instance.gameObject.activeSelf),
				() => Tap("mypageButton") && PlayScenario() && StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage, 900),
			};
			return steps.All(step => step());
		}

		static bool at(Scene scene)
		{
			return SceneManager.Instance.currentScene == scene;
		}

		static bool blinking()
		{
			return UnityEngine.Object.FindObjectsOfType<AdditiveBlinkerBase>().Any(b => b.gameObject.activeInHierarchy);
		}

		static bool popupShown()
		{
			return UnityEngine.Object.FindObjectsOfType<SimplePopup>().Any(shown);
		}

		static bool shows(MessageID text)
		{
			return Texts().Any(t => t.EndsWith(": " + MessageManager.GetMessage(text)));
		}

		static bool reaches(Scene scene)
		{
			return StepUntil(() => SceneManager.Instance.currentScene == scene && SceneManager.Instance.LoadingScene == scene);
		}

		static bool tapScreen()
		{
			TapScreen();
			return true;
		}

		// A scenario that plays: its player has not reached its end (one that its caller keeps stays on screen,
		// finished).
		static bool scenarioOn()
		{
			return UnityEngine.Object.FindObjectsOfType<AdvPlayer>().Any(p => !(bool)advFinished.GetValue(p));
		}

		static readonly FieldInfo advFinished = typeof(AdvPlayer).GetField("isFinished", BindingFlags.Instance | BindingFlags.NonPublic);

		// A tap on the scenario's page once the game takes input (not while the scenario loads).
		static bool tapScenario()
		{
			if (!InputBlocker.Instance.gameObject.activeSelf)
			{
				Tap("screenButton");
			}
			return false;
		}

		// Taps the scenario on screen a page at a time until `until` holds.
		public static bool TapThroughScenario(Func<bool> until)
		{
			return StepUntil(() => until() || tapScenario());
		}

		// The scenario that a step plays, once it shows, tapped through to its end.
		public static bool PlayScenario()
		{
			return StepUntil(scenarioOn) && TapThroughScenario(() => !scenarioOn());
		}

		// Whether the popups on screen have slid in or out (the game blocks their buttons until then).
		public static bool PopupsSettled()
		{
			return StepUntil(() => !UnityEngine.Object.FindObjectsOfType<iTween>().Any(t => inPopup(t.transform)), 600);
		}

		static bool inPopup(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				foreach (var part in t.GetComponents<MonoBehaviour>())
				{
					for (Type type = part.GetType(); type != null; type = type.BaseType)
					{
						if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(BasePopUp<>))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		// Answers the one popup on screen, once it has slid in, with its first button (Yes, OK) or its second.
		public static bool Answer(bool first)
		{
			bool sent = false;
			return StepUntil(() => sent || (UnityEngine.Object.FindObjectsOfType<SimplePopup>().Count(shown) == 1 && PopupsSettled()
				&& (sent = Send(first ? "SimplePopup/CanvasButton" : "SimplePopup/CanvasButton(Clone)", "OnClick"))), 1800);
		}

		// A popup on screen: one that has closed keeps no background.
		static bool shown(SimplePopup popup)
		{
			var background = popup.transform.Find("Background");
			return popup.gameObject.activeInHierarchy && background != null && background.gameObject.activeInHierarchy;
		}

		// Presses the close button of the web view that the device shows (news, help); answers whether one was open.
		public static bool CloseWebView()
		{
			bool open = WebView.Instance.IsOpen;
			WebView.Instance.PressCloseButton();
			return open;
		}

		// Calls a method of the scene's manager as an event that the scene wires to it (an animation's or a
		// fade's end, say) would; answers whether the manager has it.
		public static bool Send(string method)
		{
			// The manager of the scene last asked for (its load may not have finished), the newest if it stands twice.
			Type rootType;
			EngineScenes.SceneTable.TryGetValue(SceneManager.Instance.LoadingScene.ToString(), out rootType);
			var root = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(s => s.GetType() == rootType);
			return root != null && invoke(root, method);
		}

		// Calls a method of a component on the active object of that name, as an event wired to it in the scene (a
		// clip's event on a part, say) would; answers whether one has it.
		public static bool Send(string objectName, string method)
		{
			return Named(objectName).SelectMany(o => o.GetComponents<MonoBehaviour>()).Any(part => invoke(part, method));
		}

		// Calls "METHOD" or "METHOD(VALUE,...)" (as an event that passes a value: a number, a boolean, an enum value's
		// name, a text) on target; answers whether it has a method of that name taking as many values.
		static bool invoke(object target, string call)
		{
			int open = call.IndexOf('(');
			string name = open < 0 ? call : call.Substring(0, open);
			string[] values = open < 0 ? new string[0] : call.Substring(open + 1).TrimEnd(')').Split(',', StringSplitOptions.RemoveEmptyEntries);
			var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == values.Length);
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(target, method.GetParameters().Select((p, i) => convert(values[i].Trim(), p.ParameterType)).ToArray());
			}
			catch (TargetInvocationException e)
			{
				UnityEngine.Debug.LogException(e.InnerException);
			}
			return true;
		}

		// Types text into the input field on the active object of that name as a player does, then ends the edit as
		// leaving the field does; answers whether there is one.
		public static bool TypeText(string objectName, string text)
		{
			var field = Named(objectName).SelectMany(o => o.GetComponents<InputField>()).FirstOrDefault();
			if (field == null)
			{
				return false;
			}
			try
			{
				field.text = text;
				field.OnDeselect(new BaseEventData(EventSystem.current));
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
			return true;
		}

		// Touches the left or right half of the screen (below its middle) for a frame once the music's play time reaches
		// `at` seconds (now if null), as a player taps a live's lane when the note comes; the engine reports the touch as
		// the mouse's button too. Answers the play time of the frame that saw it (NaN: the music did not reach `at`).
		public static float Touch(bool left, float? at = null)
		{
			var sound = SoundManager.Instance;
			// The frame that sees the touch reads the play time as it is then (to half a frame).
			if (at.HasValue && !StepUntil(() => sound.IsPlaying && sound.Time + EnginePlayer.FrameStep * 0.5f >= at.Value, 3000))
			{
				return float.NaN;
			}
			var position = new Vector2(Screen.width * (left ? 0.25f : 0.75f), Screen.height * 0.25f);
			Input.BeginTouch(0, position);
			Input.PressMouse(0, position);
			Step();
			float seen = sound.Time;
			Input.EndTouch(0);
			Input.ReleaseMouse(0, position);
			Step(2);
			return seen;
		}

		// Loads a scene as a button that leads to it does: with no load parameter, or with the parameter class the button
		// makes (by name) built from the given values (numbers, booleans, enum value names, text), e.g.
		// "Friend FriendTopLoadParameter Friend".
		public static void LoadScene(string sceneName, string parameterClass = null, params string[] values)
		{
			ISceneLoadParameter parameter = null;
			if (parameterClass != null)
			{
				var type = game.GetType(parameterClass, true);
				var constructor = type.GetConstructors().First(c => c.GetParameters().Length >= values.Length
					&& c.GetParameters().Skip(values.Length).All(p => p.IsOptional));
				var arguments = constructor.GetParameters().Select((p, i) => i < values.Length ? convert(values[i], p.ParameterType) : p.DefaultValue).ToArray();
				parameter = (ISceneLoadParameter)constructor.Invoke(arguments);
			}
			SceneManager.Instance.LoadScene((Scene)Enum.Parse(typeof(Scene), sceneName), parameter);
		}

		static object convert(string value, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.Parse(type, value);
			}
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string CurrentScene => SceneManager.Instance.currentScene.ToString();

		// Taps the active button (or other click handler) on the object of that name or the first one inside it, else the
		// one whose label (a text in it, the nearest) reads so, as copies of one button stand under one name; an object
		// that takes no tap is tapped as the screen, which the engine's Input sees. Answers whether one was found.
		public static bool Tap(string objectName)
		{
			var buttons = ActiveObjects().Where(o => o.GetComponent<IPointerClickHandler>() != null).ToList();
			// The object's own button, else the first one inside it (a part that holds its button below it), else the one
			// labelled so.
			var target = Named(objectName, o => o.GetComponent<IPointerClickHandler>() != null).FirstOrDefault()
				?? Named(objectName).SelectMany(o => o.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<IPointerClickHandler>() != null)
				?? buttons.Where(o => o.GetComponentsInChildren<Text>().Any(t => t.text == objectName))
					.OrderBy(o => o.GetComponentsInChildren<Text>().Length).FirstOrDefault();
			if (target == null)
			{
				if (!Named(objectName).Any())
				{
					return false;
				}
				TapScreen();
				return true;
			}
			try
			{
				// As a finger does: the press, the release, then the click (a list's card takes its tap on release).
				var finger = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(target, finger, ExecuteEvents.pointerDownHandler);
				ExecuteEvents.Execute(target, finger, ExecuteEvents.pointerUpHandler);
				ExecuteEvents.Execute(target, finger, ExecuteEvents.pointerClickHandler);
			}
			catch (Exception e)
			{
				// As the engine does with an exception in an event handler: logged, and play goes on.
				UnityEngine.Debug.LogException(e);
			}
			return true;
		}

		// A tap on the screen away from any button (a scene that reads the touch itself: a skip, "tap to go on").
		public static void TapScreen()
		{
			var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Input.PressMouse(0, middle);
			Input.ReleaseMouse(0, middle);
		}

		// Puts a finger down on the object of that name (down: true) or lifts it (false), as a held button feels it;
		// answers whether the object takes it.
		public static bool Press(string objectName, bool down)
		{
			var target = Named(objectName).FirstOrDefault(o => o.GetComponent<IPointerDownHandler>() != null);
			var data = new PointerEventData(EventSystem.current);
			if (target != null)
			{
				pointer(() => down ? ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler) : ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler));
			}
			return target != null;
		}

		// Drags a finger across the object of that name by (dx, dy) in one frame and lifts it: a flick or a swipe.
		public static bool Drag(string objectName, float dx, float dy)
		{
			var target = Named(objectName).FirstOrDefault(o => o.GetComponent<IDragHandler>() != null);
			if (target != null)
			{
				var data = new PointerEventData(EventSystem.current);
				pointer(() => ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler));
				data.delta = new Vector2(dx, dy);
				pointer(() => ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler));
				data.delta = Vector2.zero;
				pointer(() => ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler));
			}
			return target != null;
		}

		// As the engine does with an exception in an event handler: logged, and play goes on.
		static void pointer(Func<bool> send)
		{
			try
			{
				send();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		// The texts on screen: each active Text with something in it, as "object: text", then the lines of the page that
		// the device's web view shows over it, as "webview: line".
		public static List<string> Texts()
		{
			return ActiveObjects()
				.SelectMany(o => o.GetComponents<Text>())
				.Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
				.Select(t => t.gameObject.name + ": " + t.text)
				.Concat((WebView.Instance.Text ?? string.Empty).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => "webview: " + l))
				.ToList();
		}

		// The active objects whose names start with the prefix, as "parent/name": what images on screen show.
		public static List<string> Objects(string prefix)
		{
			return ActiveObjects().Where(o => o.name.StartsWith(prefix)).Select(o => (o.transform.parent == null ? string.Empty : o.transform.parent.name + "/") + o.name).ToList();
		}

		// Names of the active objects that take a tap.
		public static List<string> Buttons()
		{
			return ActiveObjects().Where(o => o.GetComponent<IPointerClickHandler>() != null).Select(o => o.name).Distinct().ToList();
		}

		// The active objects of that name (those that `which` takes); "A/B" names a B below an object named A (as two
		// objects of one name, the buttons of two panels say, are told apart); "NAME#N" the Nth of them (a group's third
		// command button).
		static IEnumerable<GameObject> Named(string name, Func<GameObject, bool> which = null)
		{
			int nth = 0;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			{
				name = name.Substring(0, hash);
			}
			var parts = name.Split('/');
			var found = ActiveObjects().Where(o => o.name == parts[parts.Length - 1] && below(o.transform.parent, parts, parts.Length - 2) && (which == null || which(o)));
			return nth > 0 ? found.Skip(nth - 1).Take(1) : found;
		}

		static bool below(Transform t, string[] parts, int i)
		{
			for (; i >= 0 && t != null; t = t.parent)
			{
				if (t.name == parts[i])
				{
					i--;
				}
			}
			return i < 0;
		}

		static IEnumerable<GameObject> ActiveObjects()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(o => o.activeInHierarchy);
		}
	}
}
