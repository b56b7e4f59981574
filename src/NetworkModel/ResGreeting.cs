/*
 * Response models for the greeting endpoints. The result and comment-delete responses add only an
 * ApiName, and the history response returns a list of History entries.
 */
using UnityEngine;

using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResGreeting : BaseResponse
	{
		public static new string ApiName = "greeting/result";
	}

	public class ResGreetingCommentDelete : BaseResponse
	{
		public static new string ApiName = "greeting/comment/delete";
	}

	public class ResGreetingHistory : BaseResponse
	{
		public static new string ApiName = "greeting/history";

		[Donuts.Datas.JsonField] public History[] historyList { get; private set; }
	}

	public class History
	{
		[Donuts.Datas.JsonField] public long userId { get; private set; }
		[Donuts.Datas.JsonField] public string userName { get; private set; }
		[Donuts.Datas.JsonField] public string comment { get; private set; }
		/// <summary>
		/// greetingDate is kept as a string, not a numeric time like the time fields in the other
		/// models.
		/// </summary>
		[Donuts.Datas.JsonField] public string greetingDate { get; private set; }
		[Donuts.Datas.JsonField] public long profileCardId { get; private set; }
		[Donuts.Datas.JsonField] public long greetingHistoryId { get; private set; }
	}
}
