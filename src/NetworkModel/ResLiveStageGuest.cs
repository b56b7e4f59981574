/*
 * Models the guest list reply: a message and each guest's user and unit names, level, type, friend
 * points and group leader ids.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveStageGuest : BaseResponse
	{
		public static string ApiName = "live/guest";

		[JsonField]
		public string message { get; private set; }

		[JsonField]
		public Guest[] guestList { get; private set; }
	}

	//------------------------------

	public class Guest
	{
		[JsonField]
		public long userId { get; private set; }

		[JsonField]
		public string userName { get; private set; }

		[JsonField]
		public string unitName { get; private set; }

		[JsonField]
		public long level { get; private set; }

		[JsonField]
		public long guestType { get; private set; }

		[JsonField]
		public long friendPoint { get; private set; }

		[JsonField]
		public long[] groupLeaderList { get; private set; }



		/// <summary>
		/// Any guestType above zero counts as a friend; zero and negative values do not.
		/// </summary>
		public bool IsFriend { get { return guestType > 0L; } }
	}
}
