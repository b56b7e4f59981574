using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using UnityEngine;

/// <summary>
/// The game's scene navigator. Each scene is loaded additively through the engine, so the scene on
/// screen stays until the new one reports LoadComplete (SceneBase's reveal step); then every other
/// loaded scene is unloaded and input blocked through the change is released. If the new scene fails to prepare (SceneBase.onLoadError), AbortLoadScene
/// puts the history back as it was and raises OnAbortLoad, and the old scene carries on.
/// The history is a stack of the scenes left, each with the parameter it is loaded with on return.
/// Animation scenes (battles, lives, mini-games, result animations: SceneBase.IsAnimationScene) play
/// once and are not recorded. MyPage is the root: loading it empties the history, and Back with an
/// empty history goes to it.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
	class Entry
	{
		public readonly Scene scene;
		// What the scene was loaded with.
		public readonly ISceneLoadParameter parameter;
		// What it is loaded with when it is returned to (ChangeBackParameter).
		public ISceneLoadParameter backParameter;

		public Entry(Scene scene, ISceneLoadParameter parameter)
		{
			this.scene = scene;
			this.parameter = parameter;
			backParameter = parameter;
		}
	}

	readonly Stack<Entry> stack = new Stack<Entry>();
	// The scene on screen; Scene.System until the first load completes.
	Entry current = new Entry(Scene.System, null);
	// The scene being loaded, null when none.
	Entry loading;
	// The stack as it was before the pending load began, for AbortLoadScene.
	Entry[] stackBeforeLoad;
	Coroutine intervalRoutine;
	// The root component of the scene on screen, null before the first load completes.
	SceneBase currentObject;

	public bool IsReady { get; private set; }

	/// <summary> The scene whose load last completed (Scene.System before any). </summary>
	public Scene currentScene { get { return current.scene; } }

	/// <summary>
	/// The scene last asked for: the one loading, else the one loaded last. After an abort it still
	/// names the scene that failed, so a retry can load it again.
	/// </summary>
	public Scene LoadingScene { get; private set; } = Scene.System;

	/// <summary> The parameter the scene being loaded (else the one on screen) was loaded with. </summary>
	public ISceneLoadParameter LoadParameter { get { return (loading ?? current).parameter; } }

	/// <summary> The parameter Back would load the previous scene with. </summary>
	public ISceneLoadParameter BackParameter { get { return stack.Count > 0 ? stack.Peek().backParameter : null; } }

	/// <summary> The scenes Back returns through, most recent first. </summary>
	public IEnumerable<Scene> backLocation { get { return stack.Select(e => e.scene); } }

	/// <summary>
	/// Raised once if the pending load is aborted; the handlers are dropped when a load completes or
	/// after they are raised.
	/// </summary>
	public event Action OnAbortLoad;

	void Start()
	{
		// A scene loaded becomes the active one: what it makes while it loads (a scenario player, a popup) belongs to it,
		// not to the scene on screen that LoadComplete unloads.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
		IsReady = true;
	}

	/// <summary>
	/// Loads scene with parameter, recording the scene on screen (or the one still loading) for Back.
	/// hasInterval: the engine is asked one frame later, so the tapping frame ends first.
	/// forceReload: the scene left is not recorded, the new one takes its place (a reload, or another
	/// go from a result), and a request for the scene already loading goes ahead; without it such a
	/// second request is ignored.
	/// </summary>
	public void LoadScene(Scene scene, ISceneLoadParameter parameter = null, bool hasInterval = true, bool forceReload = false)
	{
		if (loading != null && loading.scene == scene && !forceReload)
		{
			UnityEngine.Debug.Log("SceneManager: " + scene + " is already loading");
			return;
		}
		beginLoad();
		var from = loading ?? current;
		bool leavingAnimation = loading == null && currentObject != null && currentObject.IsAnimationScene;
		if (!forceReload && !leavingAnimation && from.scene != Scene.System && from.scene != Scene.None)
		{
			stack.Push(new Entry(from.scene, from.backParameter));
		}
		startLoad(scene, parameter, hasInterval);
	}

	/// <summary>
	/// Loads scene in place of the one loading (or on screen), which is not recorded for Back. Used by
	/// a scene that decides while loading that another one should be shown.
	/// </summary>
	public void Redirect(Scene scene, ISceneLoadParameter parameter = null)
	{
		beginLoad();
		startLoad(scene, parameter, false);
	}

	/// <summary> Returns to the previous scene with the parameter it was stored with. </summary>
	public void Back()
	{
		back(stack.Count > 0 ? stack.Peek().backParameter : null);
	}

	/// <summary> Returns to the previous scene, loading it with parameter instead. </summary>
	public void Back(ISceneLoadParameter parameter)
	{
		back(parameter);
	}

	void back(ISceneLoadParameter parameter)
	{
		// A scene that is left may ask to go back more than once (a save's own step and the caller's); the first stands.
		if (loading != null)
		{
			UnityEngine.Debug.Log("SceneManager: already leaving for " + loading.scene);
			return;
		}
		if (stack.Count == 0 && (loading ?? current).scene == Scene.MyPage)
		{
			UnityEngine.Debug.Log("SceneManager: no scene to go back to from MyPage");
			return;
		}
		beginLoad();
		var scene = stack.Count > 0 ? stack.Pop().scene : Scene.MyPage;
		startLoad(scene, parameter, true);
	}

	/// <summary>
	/// Returns to the latest visit of scene, dropping the scenes after it from the history; it is
	/// loaded with parameter, or when that is null with the parameter it was stored with. A scene not
	/// in the history is loaded with the history emptied.
	/// </summary>
	public void BackTo(Scene scene, ISceneLoadParameter parameter = null)
	{
		beginLoad();
		Entry found = null;
		while (stack.Count > 0 && found == null)
		{
			var entry = stack.Pop();
			if (entry.scene == scene)
			{
				found = entry;
			}
		}
		startLoad(scene, parameter ?? (found != null ? found.backParameter : null), true);
	}

	/// <summary>
	/// Sets the parameter the scene loading (else the one on screen) gets when it is returned to.
	/// </summary>
	public void ChangeBackParameter(ISceneLoadParameter parameter)
	{
		(loading ?? current).backParameter = parameter;
	}

	public void ClearStack()
	{
		stack.Clear();
	}

	/// <summary>
	/// Called by the new scene once it is ready and shown: it becomes the current scene and every
	/// other loaded scene is unloaded.
	/// </summary>
	public void LoadComplete()
	{
		if (loading == null)
		{
			return;
		}
		current = loading;
		loading = null;
		stackBeforeLoad = null;
		OnAbortLoad = null;
		// The scene that reported: the one that has finished loading and is not the old one.
		SceneBase shown = null;
		foreach (var scene in FindObjectsOfType<SceneBase>())
		{
			if (scene.DidFinishLoad && scene != currentObject)
			{
				shown = scene;
			}
		}
		currentObject = shown;
		// The new scene takes input: what blocked it through the change (a fade out, a redirect) is let go.
		InputBlocker.Instance.ForceRelease();
		int count = UnityEngine.SceneManagement.SceneManager.sceneCount;
		// The newest scene is the one that completed; the scenes before it are let go.
		for (int i = count - 2; i >= 0; i--)
		{
			UnityEngine.SceneManagement.SceneManager.UnloadScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i));
		}
		UnityEngine.Debug.Log("SceneManager: " + current.scene + " loaded");
	}

	/// <summary>
	/// Called when the scene being loaded cannot be prepared (it destroys itself): the history is put
	/// back as it was before the load and OnAbortLoad is raised.
	/// </summary>
	public void AbortLoadScene()
	{
		if (loading == null)
		{
			return;
		}
		UnityEngine.Debug.Log("SceneManager: loading " + loading.scene + " aborted");
		if (intervalRoutine != null)
		{
			StopCoroutine(intervalRoutine);
			intervalRoutine = null;
		}
		stack.Clear();
		for (int i = stackBeforeLoad.Length - 1; i >= 0; i--)
		{
			stack.Push(stackBeforeLoad[i]);
		}
		stackBeforeLoad = null;
		loading = null;
		// Handlers added while these run belong to the next attempt.
		var handlers = OnAbortLoad;
		OnAbortLoad = null;
		if (handlers != null)
		{
			handlers();
		}
	}

	void beginLoad()
	{
		if (loading == null)
		{
			// Stack enumerates from the top; kept in that order.
			stackBeforeLoad = stack.ToArray();
		}
	}

	void startLoad(Scene scene, ISceneLoadParameter parameter, bool hasInterval)
	{
		loading = new Entry(scene, parameter);
		LoadingScene = scene;
		// The scene left takes the handlers it gave the back button (the map's) with it: the next one's back is Back.
		Returner.Instance.ResetBackAction();
		if (scene == Scene.MyPage)
		{
			stack.Clear();
		}
		if (intervalRoutine != null)
		{
			// A newer load replaces one still waiting for its interval.
			StopCoroutine(intervalRoutine);
			intervalRoutine = null;
		}
		UnityEngine.Debug.Log("SceneManager: loading " + scene);
		if (hasInterval)
		{
			intervalRoutine = StartCoroutine(loadAfterInterval(scene));
		}
		else
		{
			loadEngineScene(scene);
		}
	}

	IEnumerator loadAfterInterval(Scene scene)
	{
		yield return null;
		intervalRoutine = null;
		loadEngineScene(scene);
	}

	void loadEngineScene(Scene scene)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString(), UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}
}
