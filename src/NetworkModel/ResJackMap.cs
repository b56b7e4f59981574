/*
 * Models the event map reply: sites, teams, boost, round timing and the player's team. SiteInfo
 * adds client logic. It looks up its master record on demand and keeps a list of linked sites.
 * IsJacked and CanAttack read only that list and the site's own owner, so other code must fill the
 * list first.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResJackMap : JackBaseResponse
	{
		public static string ApiName = "jack/map";

		[JsonField]
		public SiteInfo[] siteInfoList { get; private set; }

		[JsonField]
		public JackTeamInfo[] teamInfoList { get; private set; }

		[JsonField]
		public Boost boost { get; private set; }

		[JsonField]
		public JackEventInfo eventInfo { get; private set; }

		[JsonField]
		public long teamId { get; private set; }
	}

	//------------------------------

	public class JackEventInfo : JackEventInfoBase
	{
		[JsonField]
		public long maxRoundId { get; private set; }

		[JsonField]
		public long bossStartTime { get; private set; }

		[JsonField]
		public long bossEndTime { get; private set; }

		[JsonField]
		public long mapUpdateTime { get; private set; }

		[JsonField]
		public long roundEndTime { get; private set; }

		[JsonField]
		public MessageInfo messageInfo { get; private set; }
	}

	//------------------------------

	public class MessageInfo
	{
		[JsonField]
		public string fileName { get; private set; }

		[JsonField]
		public string text { get; private set; }

		[JsonField]
		public long time { get; private set; }
	}

	//------------------------------

	public class JackTeamInfo
	{
		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public long siteNum { get; private set; }

		[JsonField]
		public long bossPoint { get; private set; }
	}

	//------------------------------

	public class SiteInfo
	{
		[JsonField]
		public long siteId { get; private set; }

		[JsonField]
		public long nowTeam { get; private set; }

		[JsonField]
		public long prevTeam { get; private set; }

		[JsonField]
		public bool isHeat { get; private set; }

		/// <summary>
		/// Cached after the first read of Master. A null lookup result is not kept, so the lookup
		/// runs again on the next read.
		/// </summary>
		private JackSiteMaster master;
		public JackSiteMaster Master {
			get {
				if (master == null) {
					master = JackSiteMaster.GetByPK(siteId);
				}
				return master;
			}
		}

		private List<SiteInfo> linkedSiteInfoList;
		/// <summary>
		/// Created empty on first read and never filled here; callers add the linked sites to the
		/// returned list.
		/// </summary>
		public List<SiteInfo> LinkedSiteInfoList {
			get {
				if (linkedSiteInfoList == null) {
					linkedSiteInfoList = new List<SiteInfo>();
				}
				return linkedSiteInfoList;
			}
		}



		/// <summary>
		/// True when every linked site belongs to this site's team or to no team (0). All returns
		/// true on an empty list, so a site with no links counts as jacked.
		/// </summary>
		public bool IsJacked {
			get { return LinkedSiteInfoList.All (s => s.nowTeam == nowTeam || s.nowTeam == 0L); }
		}

		/// <summary>
		/// Example: this site is owned by team 2, its links by teams 2 and 3, and teamId is 3. The
		/// site is not jacked because 3 differs, and team 3 owns a link, so the result is true.
		/// </summary>
		public bool CanAttack (long teamId)
		{
			return !IsJacked && (nowTeam == teamId || LinkedSiteInfoList.Any (s => s.nowTeam == teamId));
		}
	}
}
