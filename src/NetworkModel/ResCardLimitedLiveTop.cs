/*
 * Response model for the request named by ApiName; the JSON reader fills each [JsonField]
 * property, and other code can only read them.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResCardLimitedLiveTop : BaseResponse
	{
		public static string ApiName = "exlive/limit/top";

		[JsonField]
		public long previousScore { get; private set; }

		[JsonField]
		public string rankingUrl { get; private set; }

		[JsonField]
		public string rewardUrl { get; private set; }

		[JsonField]
		public long numRule { get; private set; }
	}
}
