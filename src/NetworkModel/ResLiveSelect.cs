/*
 * Models the live event list; each entry gives a banner path, a scene name and whether it is open.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveSelect : BaseResponse
	{
		public static string ApiName = "exlive/select";

		[JsonField]
		public LiveEvent[] liveEventList { get; private set; }
	}

	//------------------------------

	public class LiveEvent
	{
		[JsonField]
		public string bannerPath { get; private set; }

		[JsonField]
		public string sceneName { get; private set; }

		[JsonField]
		public bool isOpen { get; private set; }
	}
}
