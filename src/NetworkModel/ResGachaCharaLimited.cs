/*
 * The gacha/charalimited/main response model and the Gacha type that ResGachaMain, ResGachaReset
 * and ResGachaResult also use. Gacha maps its JSON paths onto the GachaLikeItem overrides and
 * builds the attention text from menuAttention, or from endTime when menuAttention is empty.
 * UpdateEndTime and UpdateReleaseType let the client change a deserialized Gacha in place.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResGachaCharaLimited : BaseResponse
	{
		/// <summary>
		/// The field is static and marked new, so it hides the base ApiName: the value that is read
		/// depends on the static type used to reach it, not on the type of the object.
		/// </summary>
		public static new string ApiName = "gacha/charalimited/main";

		[Donuts.Datas.JsonField] public Gacha[] gachaList { get; private set; }
	}

	public class Gacha : GachaLikeItem
	{
		[Donuts.Datas.JsonField] public long releaseType { get; private set; }
		[Donuts.Datas.JsonField] public long releaseItemId { get; private set; }
		[Donuts.Datas.JsonField] public long releaseItemNum { get; private set; }
		[Donuts.Datas.JsonField] public string releaseItemFileName { get; private set; }
		[Donuts.Datas.JsonField] public long category { get; private set; }
		[Donuts.Datas.JsonField] public bool chanceAffectedFlg { get; private set; }
		[Donuts.Datas.JsonField] public string bannerPath { get; private set; }
		[Donuts.Datas.JsonField] public EventBoxDetail eventBoxDetail { get; private set; }
		[Donuts.Datas.JsonField] public GachaDetail[] gachaDetails { get; private set; }
		[Donuts.Datas.JsonField] public string menuBannerPath_normal { get; private set; }
		[Donuts.Datas.JsonField] public string menuAttention { get; private set; }
		[Donuts.Datas.JsonField] public long endTime { get; private set; }

		[Donuts.Datas.JsonField] public long endTimeType { get; private set; }

		[Donuts.Datas.JsonField] public long countdownPositionX { get; private set; }
		[Donuts.Datas.JsonField] public long countdownPositionY { get; private set; }
		[Donuts.Datas.JsonField] public ConditionalGachaInfo conditionalGachaInfo { get; private set; }

		public override string MenuPath
		{
			get { return menuBannerPath_normal; }
		}

		public override string BannerPath
		{
			get { return bannerPath; }
		}

		public override string WebViewButtonPath
		{
			// The button path depends only on whether eventBoxDetail is present. The contents of
			// eventBoxDetail are not checked.
			get { return eventBoxDetail == null ? "gacha_content_info" : "gacha_button_event_link"; }
		}

		public string GetAttention()
		{
			// 個別コメントがあればそちらを表示、無ければ終了時間をだす
			if (string.IsNullOrEmpty(menuAttention) == false)
			{
				return menuAttention;
			}
			// An end time is shown only when endTime and endTimeType are both positive. If either
			// one is zero, the method returns an empty string.
			if (endTime > 0 && endTimeType > 0)
			{
				// endTime is cast to int before it is formatted as a month/day, weekday and time
				// string.
				return GameUtility.UnixTimetoDateString((int)endTime, "M/d(ddd)HH:mmまで");
			}
			return string.Empty;
		}

		/// <summary>
		/// This changes the end time on the client only, with no server call. The release response
		/// model carries a new endTime that can be passed in here.
		/// </summary>
		public void UpdateEndTime(long endTime)
		{
			this.endTime = endTime;
		}

		/// <summary>
		/// The enum is cast to int and stored in the long releaseType field.
		/// </summary>
		public void UpdateReleaseType(GachaReleaseType releaseType)
		{
			this.releaseType = (int)releaseType;
		}
	}
}
