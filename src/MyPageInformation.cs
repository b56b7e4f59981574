/*
 * Fills the my-page information block: badge counts for notices and presents, a full-present
 * marker, the message bar text and a carousel of banners. Initialize wires the buttons once.
 * SetData then writes the response values and builds the banner nodes. It defers the carousel
 * start to the task queue behind whatever the nodes enqueue.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System.Collections.Generic;
using System.Linq;
using UI.Component;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// マイページのお知らせ情報コンポーネント
/// </summary>
public class MyPageInformation : MonoBehaviour
{
	[SerializeField]
	private MessageBar messageBar = null;

	[SerializeField]
	private Button news = null;

	[SerializeField]
	private Button info = null;

	[SerializeField]
	private RectTransform infoNotify = null;

	[SerializeField]
	private ImageString infoText = null;

	[SerializeField]
	private Button present = null;

	[SerializeField]
	private RectTransform presentNotify = null;

	[SerializeField]
	private ImageString presentText = null;

	[SerializeField]
	private Image presentFull = null;

	[SerializeField]
	private Carousel carousel = null;

	[SerializeField]
	private MyPageBanner nodeBase = null;

	[SerializeField]
	private Button leftArrow;

	[SerializeField]
	private Button rightArrow;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="manager">親クラスのマネージャ</param>
	public void Initialize(MyPageManager manager)
	{
		news.AddTapSE();
		news.onClick.AddListener(() => WebViewManager.Instance.Open(WebViewID.News));
		info.AddTapSE();
		info.onClick.AddListener(() => BasePopUp<NewInformationPopup>.CreateInstance());
		this.infoText.Initialize(ImageString.Type.MyPageInformation);
		this.presentText.Initialize(ImageString.Type.MyPageInformation);

		leftArrow.onClick.AddListener(() => carousel.MovePickup(Carousel.MoveDir.Left));
		rightArrow.onClick.AddListener(() => carousel.MovePickup(Carousel.MoveDir.Right));
	}

	/// <summary>
	/// お知らせ情報表示
	/// </summary>
	/// <param name="model">サーバーから受け取ったパース済の情報</param>
	public void SetData(NetworkModel.ResMyPage model, TaskQueue task)
	{
        this.showNumberNotify(this.infoNotify, this.infoText, model.informationNum);
		this.showNumberNotify(this.presentNotify, this.presentText, model.present.presentNum);
		// The full marker appears only when the present count exactly equals the server's maximum.
		this.presentFull.gameObject.SetActive(model.present.presentNum == ServerConstKey.MaxPresentNum.GetValue());

		this.messageBar.UpdateText(model.message);

		var banners = model.banner.ToList();
		// With no banners, both arrows are hidden and the carousel is never initialized.
		if (banners.Count == 0)
		{
			this.leftArrow.gameObject.SetActive(false);
			this.rightArrow.gameObject.SetActive(false);
			return;
		}

		// The whole banner list is appended again until there are at least three: 1 banner gives 3
		// entries, 2 give 4.
		while (banners.Count < 3)
		{
			banners.AddRange(model.banner);
		}

		MyPageBanner[] banner = banners.Select(b =>
		{
			var node = Object.Instantiate<MyPageBanner>(this.nodeBase);
			node.SetData(b, task);
			return node;
		} ).ToArray();

		// This is queued after every node.SetData call, so on this queue it runs after anything
		// those calls enqueued.
		task.Enqueue(delegate
		{
			this.carousel.Initialize(banner, 0, true, Carousel.MoveDir.Right);
			task.Next();
		});
	}

	/// <summary>
	/// マイページ通知欄の数の表示・非表示
	/// </summary>
	/// <param name="notify">マイページ通知欄</param>
	/// <param name="num">数</param>
	private void showNumberNotify(RectTransform notify, ImageString text, long num)
	{
		// A count of 0 hides the badge, but the text is still set.
		notify.gameObject.SetActive(num > 0);
		text.SetText(num);

		// 二桁以上の時のみ大きさ変更
		if (num >= 10)
		{
			notify.AddSizeDeltaX(text.Width);
		}
	}
}
