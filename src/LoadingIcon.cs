using Donuts.Common;
using UnityEngine;

/// <summary>
/// Loading indicator shown while something downloads; Show and Hide can be called from anywhere.
/// </summary>
public class LoadingIcon : SingletonMonoBehaviour<LoadingIcon>
{
	[SerializeField] private GameObject icon;

	public static bool IsShowing { get; private set; }

	void Awake()
	{
		// Created from code there is no icon object yet, so a child stands for it.
		if (icon == null)
		{
			icon = new GameObject("Icon");
			icon.transform.SetParent(transform, false);
		}
		icon.SetActive(IsShowing);
	}

	public static void Show()
	{
		IsShowing = true;
		Instance.icon.SetActive(true);
	}

	public static void Hide()
	{
		IsShowing = false;
		// Hiding before anything was shown needs no instance.
		if (instance != null)
		{
			instance.icon.SetActive(false);
		}
	}
}
