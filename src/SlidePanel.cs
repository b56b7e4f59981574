using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel that shows one entry of a range at a time and slides to the previous or next entry.
/// Subclasses set the range (startIndex..endIndex) and load the entry at currentIndex in load().
/// </summary>
public abstract class SlidePanel : MonoBehaviour
{
	[SerializeField] protected Button prevButton;
	[SerializeField] protected Button nextButton;

	protected int currentIndex;
	protected int startIndex;
	protected int endIndex;

	public int CurrentIndex { get { return currentIndex; } }

	protected virtual void Awake()
	{
		if (prevButton != null)
		{
			prevButton.AddTapSE();
			prevButton.onClick.AddListener(() => SetData(currentIndex - 1));
		}
		if (nextButton != null)
		{
			nextButton.AddTapSE();
			nextButton.onClick.AddListener(() => SetData(currentIndex + 1));
		}
	}

	/// <summary>
	/// Moves to the entry at index (kept inside the range), loads it, then runs the callback.
	/// </summary>
	public virtual void SetData(int index, Action callback = null)
	{
		currentIndex = Mathf.Clamp(index, startIndex, endIndex);
		updateButtons();
		if (!gameObject.activeInHierarchy)
		{
			// A hidden panel runs no coroutine; the entry is loaded when it is next shown.
			if (callback != null) callback();
			return;
		}
		StopAllCoroutines();
		StartCoroutine(loadAndNotify(callback));
	}

	IEnumerator loadAndNotify(Action callback)
	{
		yield return StartCoroutine(load());
		if (callback != null)
		{
			callback();
		}
	}

	void updateButtons()
	{
		if (prevButton != null) prevButton.gameObject.SetActive(currentIndex > startIndex);
		if (nextButton != null) nextButton.gameObject.SetActive(currentIndex < endIndex);
	}

	protected abstract IEnumerator load();
}
