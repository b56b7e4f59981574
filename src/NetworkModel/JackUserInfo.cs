/*
 * Data holders for the event's user record, its change condition and a unit's battle summary; the
 * JSON reader fills each [JsonField] property, and other code can only read them. JackUnitInfo can
 * also be built on the client from a UserUnit.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class JackUserInfo
	{
		[JsonField]
		public long winCount { get; private set; }

		[JsonField]
		public long loseCount { get; private set; }

		[JsonField]
		public ChangeCondition changeCondition { get; private set; }
	}

	//------------------------------

	public class ChangeCondition
	{
		[JsonField]
		public long needMoney { get; private set; }

		[JsonField]
		public long remainNum { get; private set; }
	}

	//------------------------------

	public class JackUnitInfo
	{
		[JsonField]
		public long hp { get; private set; }

		[JsonField]
		public long atk { get; private set; }

		[JsonField]
		public string name { get; private set; }

		[JsonField]
		public long cardId { get; private set; }

		[JsonField]
		public long teamId { get; private set; }

		/// <summary>
		/// Fills hp and atk from the unit's totals, and cardId from the leader card's master
		/// record. The name comes from the signed-in player's status, not from the unit.
		/// </summary>
		public static JackUnitInfo CreateFromUserUnit(UserUnit unit)
		{
			JackUnitInfo info = new JackUnitInfo();
			info.hp = unit.GetTotalHP();
			info.atk = unit.GetTotalAtk();
			info.name = Player.Instance.UserStatus.userName;
			info.cardId = unit.GetLeader().Master.CardId;
			return info;
		}
	}
}
