/*
 * Models the map detail reply. JackEventInfoBase compares the current round and period with the
 * last state saved on the device. Load must run first to restore that state through SaveManager.
 * Until some state exists, IsFirst is true and neither flag fires. UpdateLastState saves the
 * current info and makes it the new baseline, which is shared by all instances, including
 * JackEventInfo.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResJackMapDetail : BaseResponse
	{
		public static string ApiName = "jack/map/detail";

		[JsonField]
		public JackPopular[] popularList { get; private set; }

		[JsonField]
		public JackBossInfo[] battleList { get; private set; }

		[JsonField]
		public JackEventInfoBase eventInfo { get; private set; }

		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public long useCharisma { get; private set; }
	}

	//------------------------------

	public class JackEventInfoBase
	{
		[JsonField]
		public long roundId { get; private set; }

		[JsonField]
		public long period { get; private set; }

		private static JackEventInfoBase lastState;
		public bool IsFirst { get { return lastState == null; } }

		// 演出が必要な場合true
		public bool ShouldPlayAnimation {
			// Example: the saved state is round 3, period 1. Now at round 3, period 2, the
			// animation plays. At round 4 it does not play, but IsMapUpdated is true.
			get { return !IsFirst && lastState.roundId == roundId && lastState.period != period; }
		}

		// マップ更新が起こる場合true
		public bool IsMapUpdated {
			get { return !IsFirst && (lastState.roundId != roundId || lastState.period != period); }
		}



		public static void Load ()
		{
			// Only the first successful Load reads storage. Later calls keep the in-memory state,
			// even if storage has changed since.
			if (lastState == null) {
				var json = SaveManager.GetString(SaveKey.JackEventInfo, string.Empty);
				if (!string.IsNullOrEmpty(json)) {
					lastState = Json.Parse<JackEventInfoBase>(json);
				}
			}
		}

		public void UpdateLastState ()
		{
			SaveManager.SetString(SaveKey.JackEventInfo, Json.Stringify(this));
			lastState = this;
		}
	}

	//------------------------------

	public class JackPopular
	{
		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public long value { get; private set; }
	}
}
