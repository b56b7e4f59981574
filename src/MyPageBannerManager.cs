/*
 * Sets up the my-page event banner and the pickup banner carousel from the my-page response.
 * Texture loads and the carousel setup go onto the caller's task queue.
 */
using Donuts.Common;
using NetworkModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyPageBannerManager : MonoBehaviour
{
	[SerializeField]
	private GameObject eventBanner;

	[SerializeField]
	private Button eventButton;

	[SerializeField]
	private Text eventEndTime;

	[SerializeField]
	private GameObject pickupBanner;

	[SerializeField]
	private Carousel pickupCarousel;

	[SerializeField]
	private MyPageBanner nodeBase;

	public void SetData(ResMyPage res, TaskQueue task)
	{
		EventInfoForMyPage eventInfo = res.eventInfo;
		// Without event info the event banner is left untouched.
		if (eventInfo != null)
		{
			this.eventBanner.SetActive(value: true);
			task.EnqueueLoadTexture(res.eventInfo.imgPath, delegate(Texture2D tex)
			{
				this.eventButton.image.sprite = tex.ToSprite();
			});
			ButtonExtension.AddTapSE(this.eventButton);
			this.eventButton.onClick.AddListener(eventInfo.LoadScene);
			// The end time is taken as a Unix time cast to int and shown as year/month/day and
			// hour:minute.
			this.eventEndTime.text = GameUtility.UnixTimetoDateString((int)res.eventInfo.endTime, "yyyy/MM/dd　HH:mm");
		}
		List<Banner> bannerList = res.banner.ToList();
		// An empty banner list leaves the pickup banner section untouched.
		if (bannerList.Count > 0)
		{
			this.pickupBanner.SetActive(value: true);
			// The whole banner list is appended repeatedly until there are at least three entries:
			// one banner becomes three copies, and two banners become four.
			while (bannerList.Count < 3)
			{
				bannerList.AddRange(res.banner);
			}
			MyPageBanner[] banners = bannerList.Select(delegate(Banner b)
			{
				MyPageBanner node = UnityEngine.Object.Instantiate(this.nodeBase);
				node.SetData(b, task);
				return node;
			}).ToArray();
			// Carousel setup is queued after every node's texture load, so it runs once those
			// queued loads have been processed, starting at page 0.
			task.Enqueue(delegate
			{
				this.pickupCarousel.Initialize(banners, 0, true, Carousel.MoveDir.Right);
				task.Next();
			});
		}
	}
}
