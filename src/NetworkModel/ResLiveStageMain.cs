/*
 * Models the stage list reply and gives each Chart client logic over master data. A chart looks up
 * its chart master by chartId, then its music master by that master's MusicId. From these it
 * derives category, type, unlock state, asset names and reward lists. PlayBGM loads the sound data
 * once and then plays from the cache. ExistsAchieved compares new scores with the next reward
 * border for each achievement type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Donuts.Common;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveStageMain : BaseResponse
	{
		public static string ApiName = "live/main";

		[JsonField]
		public string message { get; private set; }

		[JsonField]
		public Chart[] chartList { get; private set; }

		[JsonField]
		public UserStatusForPointChange userStatus { get; private set; }

		[JsonField]
		public EventInfo eventInfo { get; private set; }

		[JsonField]
		public UserEventStatusForNextNumberLive userEventStatus { get; private set; }

		[JsonField]
		public PanicTuneInfo panicTuneInfo { get; private set; }
	}

	//------------------------------

	public class EventInfo : EventInfoBase
	{
		public enum Type
		{
			Standby,
			FirstHalf,
			SecondHalf,
			End
		}

		[JsonField]
		public long eventType { get; private set; }

		[JsonField]
		public long eventStartTime { get; private set; }

		[JsonField]
		public long eventEndTime { get; private set; }

		[JsonField]
		public long eventCpRecoverySecond { get; private set; }

		[JsonField]
		public long[] eventCpConsumeRateList { get; private set; }

		[JsonField]
		public long[] livePointConsumeRateList { get; private set; }
	}

	//------------------------------

	public class Chart
	{
		[JsonField]
		public long chartId { get; private set; }

		[JsonField]
		public UserAchieve[] userAchieveList { get; private set; }

		[JsonField]
		public bool isPlayablePanicTune { get; private set; }

		[JsonField]
		public string jacketName { get; private set; }

		[JsonField]
		public long jacketCover { get; private set; }

        [JsonField]
        public bool[] multiPanicClearStatus {
            get; private set;
        }

        private LiveChartNewMaster master;
		public LiveChartNewMaster Master {
			get {
				if (master == null) {
					master = LiveChartNewMaster.GetByPK(chartId);
				}
				return master;
			}
		}

		/// <summary>
		/// Depends on Master, because the music id comes from the chart master.
		/// </summary>
		private LiveMusicMaster musicMaster;
		public LiveMusicMaster MusicMaster {
			get {
				if (musicMaster == null) {
					musicMaster = LiveMusicMaster.GetByPK(Master.MusicId);
				}
				return musicMaster;
			}
		}

		/// <summary>
		/// Selectable when the player has reached the open level or the chart's CampaignId is 6. A
		/// MultiPanic chart also needs a nonzero high value in its last achievement, and an empty
		/// list throws there. Example: a level 10 player, open level 20 and another campaign gives
		/// false.
		/// </summary>
		public bool IsSelectable {
			get {
				if (!IsOverOpenLevel && !IsLevelLimitBreak) {
					return false;
				}
				if (Category == ChartCategory.MultiPanic && userAchieveList.Last().highValue == 0L) {
					return false;
				}
				return true;
			}
		}

		public bool IsOverOpenLevel {
			get { return Player.Instance.UserStatus.level >= Master.OpenLevel; }
		}

		public bool IsLevelLimitBreak {
			get { return Master.CampaignId == 6; }
		}

		/// <summary>
		/// New means selectable with every high value still zero; an empty achievement list also
		/// counts as new.
		/// </summary>
		public bool IsNew {
			get { return IsSelectable && userAchieveList.All(a => a.highValue == 0L); }
		}

		public bool IsNextNumberLive {
			get { return Category == ChartCategory.Macaroon || Category == ChartCategory.NewSong; }
		}

		public ChartCategory Category {
			get { return (ChartCategory)Master.Category; }
		}

		public ChartType Type {
			get { return (ChartType)MusicMaster.Type; }
		}

		private ChartJson json;

		/// <summary>
		/// Example: MusicId 7 gives "bg0_music_0007.jpg".
		/// </summary>
		public string GetBGName ()
		{
			return string.Format("bg0_music_{0:D4}.jpg", Master.MusicId);
		}

		public string GetJacketName ()
		{
			// A jacketName sent by the server wins; otherwise the name is built from the music id,
			// e.g. 12 gives "music_0012_01_l.jpg".
			return jacketName ?? string.Format("music_{0:D4}_01_l.jpg", Master.MusicId);
		}

		/// <summary>
		/// The first call loads the data named M plus the two-digit music id (e.g. M05), caches it
		/// and calls itself again to play. Later calls play straight from the cache. Calls made
		/// before a load finishes each start a load of their own.
		/// </summary>
		public void PlayBGM ()
		{
			if (json != null) {
				SoundManager.Instance.PlayBGM(json.acb, true, json.StartTime);
			} else {
				ResourceManager.Instance.LoadJson<ChartJson>("M" + Master.MusicId.ToString("00"), data => {
					json = data;
					PlayBGM();
				});
			}
		}

		/// <summary>
		/// newValues is indexed like userAchieveList and must be at least as long. For each type,
		/// the target is the reward one rank above highRank. Example: highRank 1 with four rewards
		/// checks rewards[2], and a new value of 500 against a border of 400 returns true. Types
		/// already at the last rank are skipped.
		/// </summary>
		public bool ExistsAchieved (long[] newValues)
		{
			for (int i = 0; i < userAchieveList.Length; ++i) {
				var rewards = GetAchieveRewardList(i);
				var rank = (int)userAchieveList[i].highRank + 1;
				if (rank < rewards.Count && newValues[i] >= rewards[rank].Border) {
					return true;
				}
			}
			return false;
		}

		public List<LiveRewardMaster> GetAchieveRewardList (int achieveType)
		{
			// Rewards for this chart's music and difficulty at the given achievement type, in the
			// order FindAll returns them; ExistsAchieved indexes this list by rank.
			return LiveRewardMaster.FindAll(m => m.MusicId == Master.MusicId && m.Difficulty == Master.Difficulty && m.AchieveType == achieveType);
		}
	}
}
