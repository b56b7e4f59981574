using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// News ticker running across the top of the screen. Messages wait in a queue and run one after
/// another through the message bar; while IsEnabled is false (during requests, lives, stories) the
/// bar is hidden and waiting messages stay queued.
/// </summary>
public class Ticker : MonoBehaviour
{
	class Entry
	{
		public string Message;
		public Texture2D Icon;
		public MessageBar.Config Config;
	}

	[SerializeField] private GameObject root;
	[SerializeField] private MessageBar messageBar;
	[SerializeField] private RawImage icon;

	static readonly Queue<Entry> entries = new Queue<Entry>();
	static Ticker instance;
	static bool isEnabled = true;

	bool isShowing;
	Entry current;

	public static bool IsEnabled
	{
		get { return isEnabled; }
		set
		{
			isEnabled = value;
			if (instance == null)
			{
				return;
			}
			if (value)
			{
				instance.showNext();
			}
			else
			{
				instance.hide();
			}
		}
	}

	/// <summary>
	/// Queues a message; an icon (a character's face, an item) is shown beside it when given. One
	/// pass is run unless the config says otherwise.
	/// </summary>
	public static void ShowMessage(string message, Texture2D icon = null, MessageBar.Config config = null)
	{
		entries.Enqueue(new Entry
		{
			Message = message,
			Icon = icon,
			Config = config ?? new MessageBar.Config(MessageBar.Mode.OneTime),
		});
		if (instance != null)
		{
			instance.showNext();
		}
	}

	void Awake()
	{
		instance = this;
		root.SetActive(false);
		messageBar.OnFinish += onPassFinished;
	}

	void Start()
	{
		showNext();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void showNext()
	{
		if (!isEnabled || isShowing || entries.Count == 0)
		{
			return;
		}

		var entry = current = entries.Dequeue();
		isShowing = true;
		root.SetActive(true);
		icon.texture = entry.Icon;
		icon.gameObject.SetActive(entry.Icon != null);
		messageBar.UpdateText(entry.Message, 0, entry.Config);
	}

	void hide()
	{
		isShowing = false;
		root.SetActive(false);
	}

	/// <summary>
	/// After each pass the next queued message takes over; a looping message keeps running only
	/// while nothing else waits.
	/// </summary>
	void onPassFinished()
	{
		if (entries.Count == 0 && current.Config.Mode == MessageBar.Mode.Loop)
		{
			return;
		}
		hide();
		showNext();
	}
}
