/*
 * Paged rule viewer for a private lesson. SetData queues loads of ruleNum images on the shared
 * TaskQueue, followed by a step that shows the first page. The arrows, firstOutside and a
 * horizontal swipe all move pages through shiftRule. When there are several pages and isForceNext
 * is set, close stays hidden until the user moves past the first page, and firstOutside advances
 * instead.
 */
using System.Collections.Generic;
using Donuts.Common;
using Donuts.Network;
using Belrerel;
using Belrerel.ClassExtensions;
using NetworkModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrivateLessonRule : MonoBehaviour, IDragHandler, IEndDragHandler
{
	[SerializeField] private Button firstOutside;
	[SerializeField] private Button closeButton;
	[SerializeField] private RawImage ruleImage;
	[SerializeField] private Button arrowLeftButton;
	[SerializeField] private Button arrowRightButton;

	private List<Texture2D> ruleImages = new List<Texture2D>();
	private int currentIndex = 0;

	public void SetData(long trainingId, long ruleNum, bool isForceNext, TaskQueue task, PrivateLessonRulePopup popup)
	{
		firstOutside.onClick.AddListener(() => this.shiftRule(Carousel.MoveDir.Right));
		firstOutside.AddTapSE();
		arrowLeftButton.AddTapSE();
		arrowRightButton.AddTapSE();

		for(int i = 1; i <= ruleNum; i++)
		{
			// Two-digit names, e.g. trainingId 3 and page 1 give private_lesson_03_rule_01.png.
			string fileName = string.Format("private_lesson_{0:D2}_rule_{1:D2}.png", trainingId, i);
			task.EnqueueLoadTexture(fileName, t => this.ruleImages.Add(t));
		}
		// Queued after the loads so the list is filled before the first display; Next continues
		// the queue.
		task.Enqueue(() =>
		{
			this.shiftRule(Carousel.MoveDir.None);
			task.Next();
		});

		this.arrowLeftButton.onClick.AddListener(() => this.shiftRule(Carousel.MoveDir.Left));
		this.arrowRightButton.onClick.AddListener(() => this.shiftRule(Carousel.MoveDir.Right));

		this.closeButton.AddCancelSE().onClick.AddListener(popup.Hide);

		// 複数ページ存在するならば
		if (ruleNum > 1)
		{
			this.closeButton.gameObject.SetActive(!isForceNext);
			this.firstOutside.gameObject.SetActive(isForceNext);
		}
	}

	private void shiftRule(Carousel.MoveDir direction)
	{
		// Adds the direction's integer value to the index and clamps it to the loaded pages.
		this.currentIndex = Mathf.Clamp(this.currentIndex + (int)direction, 0, this.ruleImages.Count - 1);
		this.ruleImage.texture = this.ruleImages[this.currentIndex];

		this.arrowLeftButton.gameObject.SetActive(this.currentIndex != 0);
		this.arrowRightButton.gameObject.SetActive(this.currentIndex != ruleImages.Count - 1);
		// Once past the first page, close stays available and firstOutside is hidden for good.
		if (this.currentIndex > 0)
		{
			this.closeButton.gameObject.SetActive(true);
			this.firstOutside.gameObject.SetActive(false);
		}
	}

    public void OnDrag(PointerEventData eventData) {  }


    public void OnEndDrag(PointerEventData eventData) 
	{
		var vec = eventData.pressPosition;
		float dragDistX = vec.x - eventData.position.x;
		
		// Swiping left (release left of press) moves Right; zero distance counts as Left.
		var dir = dragDistX > 0.0f ? Carousel.MoveDir.Right : Carousel.MoveDir.Left;
		this.shiftRule(dir);
	}
}
