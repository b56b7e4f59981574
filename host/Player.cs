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
		// through every scene and that the game finds in its scene rather than creating them.
		static readonly Type[] bootSceneObjects =
		{
			typeof(ConnectingManager), typeof(InputBlocker), typeof(ErrorManager), typeof(BackgroundManager),
			typeof(TitleDisplayManager), typeof(ResourceManager), typeof(Returner), typeof(TutorialPointerManager),
			typeof(SoundManager),
		};

		// The boot scene holds Boot (with its logo and the message data) and the "DontDestroyObjects" object.
		static void OnSceneBuilt(UnityEngine.SceneManagement.Scene scene, GameObject root)
		{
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
		// game signs up (or logs in) against the server and loads MyPage. Answers whether MyPage was reached.
		public static bool PlayToMyPage()
		{
			StepUntil(() => UnityEngine.Object.FindObjectOfType<Boot>() != null, 10);
			FinishBootFade();
			StepUntil(() => SceneManager.Instance.currentScene == Scene.Title);
			Send("OnFadeComplete");
			Tap("startButton");
			StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LoginBonus || SceneManager.Instance.currentScene == Scene.MyPage, 600);
			if (SceneManager.Instance.LoadingScene == Scene.LoginBonus)
			{
				// The day's login bonus comes first: its reward popup is closed, then the screen is tapped on.
				StepUntil(() => UnityEngine.Object.FindObjectOfType<AchieveRewardPopup>() != null);
				Step(30);
				Tap("Background");
				Step(30);
				Tap("nextButton");
			}
			return StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 300);
		}

		// Calls a method of the scene's manager as an event that the scene wires to it (an animation's or a
		// fade's end, say) would; answers whether the manager has it.
		public static bool Send(string method)
		{
			// The manager of the scene last asked for (its load may not have finished), the newest if it stands twice.
			Type rootType;
			EngineScenes.SceneTable.TryGetValue(SceneManager.Instance.LoadingScene.ToString(), out rootType);
			var root = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(s => s.GetType() == rootType);
			var target = root == null ? null : root.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (target == null)
			{
				return false;
			}
			try
			{
				target.Invoke(root, null);
			}
			catch (TargetInvocationException e)
			{
				UnityEngine.Debug.LogException(e.InnerException);
			}
			return true;
		}

		// Calls a method of a component on the active object of that name, as an event wired to it in the scene (a
		// clip's event on a part, say) would; answers whether one has it.
		public static bool Send(string objectName, string method)
		{
			foreach (var part in ActiveObjects().Where(o => Named(o, objectName)).SelectMany(o => o.GetComponents<MonoBehaviour>()))
			{
				var target = part.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (target != null)
				{
					try
					{
						target.Invoke(part, null);
					}
					catch (TargetInvocationException e)
					{
						UnityEngine.Debug.LogException(e.InnerException);
					}
					return true;
				}
			}
			return false;
		}

		// Types text into the input field on the active object of that name as a player does, then ends the edit as
		// leaving the field does; answers whether there is one.
		public static bool TypeText(string objectName, string text)
		{
			var field = ActiveObjects().Where(o => Named(o, objectName)).SelectMany(o => o.GetComponents<InputField>()).FirstOrDefault();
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

		// Taps the active button (or other click handler) on the object of that name; an object that takes no click (a
		// "tap to go on" sign) is a tap on the screen there, which the game reads from Input. Answers whether one was found.
		public static bool Tap(string objectName)
		{
			var named = ActiveObjects().Where(o => Named(o, objectName)).ToList();
			var target = named.FirstOrDefault(o => o.GetComponent<IPointerClickHandler>() != null);
			if (target == null && named.Count > 0)
			{
				Input.PressMouse(0, Vector2.zero);
				Input.ReleaseMouse(0, Vector2.zero);
				return true;
			}
			if (target == null)
			{
				return false;
			}
			try
			{
				ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			}
			catch (Exception e)
			{
				// As the engine does with an exception in an event handler: logged, and play goes on.
				UnityEngine.Debug.LogException(e);
			}
			return true;
		}

		// The texts on screen: each active Text with something in it, as "object: text".
		public static List<string> Texts()
		{
			return ActiveObjects()
				.SelectMany(o => o.GetComponents<Text>())
				.Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
				.Select(t => t.gameObject.name + ": " + t.text)
				.ToList();
		}

		// Names of the active objects that take a tap.
		public static List<string> Buttons()
		{
			return ActiveObjects().Where(o => o.GetComponent<IPointerClickHandler>() != null).Select(o => o.name).Distinct().ToList();
		}

		// Whether the object has that name; "A/B/NAME" also names objects above it, in order (not only its parents),
		// where several objects share a name (a card's "button" in a group: "unitGroups[1]/UnitCards[0]/button").
		static bool Named(GameObject o, string path)
		{
			string[] names = path.Split('/');
			if (o.name != names[names.Length - 1])
			{
				return false;
			}
			Transform up = o.transform.parent;
			for (int i = names.Length - 2; i >= 0; i--)
			{
				while (up != null && up.name != names[i])
				{
					up = up.parent;
				}
				if (up == null)
				{
					return false;
				}
				up = up.parent;
			}
			return true;
		}

		static IEnumerable<GameObject> ActiveObjects()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(o => o.activeInHierarchy);
		}
	}
}
