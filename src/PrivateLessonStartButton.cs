/*
 * Start button wrapper: Initialize adds the tap handler with a tap sound. In selfish mode it also
 * shows the free-lesson marker and starts its hover. IsInteractable forwards to the button.
 */
using System;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using Donuts;

public class PrivateLessonStartButton : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private GameObject freeLesson;
	[SerializeField] private Hoverer freeAttention;


	public bool IsInteractable { get { return this.button.interactable; } set { this.button.interactable = value; } }

	public void Initialize(Action onTap, bool isSelfish)
	{
		button.AddTapSE().onClick.AddListener(() => onTap());
		if (isSelfish)
		{
			this.freeLesson.SetActive(true);
			this.freeAttention.StartHover();
		}
	}

}
