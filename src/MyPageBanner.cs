/*
 * One page of the my-page banner carousel. SetData queues the page's image load, clones the dot
 * template into a page indicator and makes a tap open the banner's scene. When no scene name is
 * set, a tap opens a web view of the banner's url instead. Pickup and RemovePickup swap the dot
 * sprite as the carousel selects or leaves this page.
 */
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyPageBanner : CarouselNode
{
	[SerializeField]
	private RawImage img;

	[SerializeField]
	private Image dotBase;

	[SerializeField]
	private Sprite dotNormal;

	[SerializeField]
	private Sprite dotPickup;

	private Image dot;

	public void SetData(Banner data, TaskQueue task)
	{
		base.gameObject.SetActive(value: true);
		task.EnqueueLoadTexture(data.imgPath, delegate(Texture2D tex)
		{
			this.img.texture = tex;
		});
		// The dot is created in SetData, so Pickup and RemovePickup need SetData to have run
		// first.
		this.dot = UnityEngine.Object.Instantiate(this.dotBase);
		this.dot.transform.SetParent(this.dotBase.transform.parent);
		this.dot.gameObject.SetActive(value: true);
		base.Button.onClick.AddListener(delegate
		{
			if (!string.IsNullOrEmpty(data.sceneName))
			{
				ServerCallbackAnalyzer.LoadScene(data.sceneName);
			}
			else
			{
				SingletonMonoBehaviour<WebViewManager>.Instance.Open(data.url, string.Empty);
			}
		});
		// The button object is renamed to the image path.
		base.Button.name = data.imgPath;
	}

	public override void Pickup()
	{
		this.dot.sprite = this.dotPickup;
	}

	public override void RemovePickup()
	{
		this.dot.sprite = this.dotNormal;
	}
}
