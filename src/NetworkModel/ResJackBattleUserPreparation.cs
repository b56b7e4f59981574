/*
 * The jack/battle/user/preparation response model holds the boost, team id, enemy list and user
 * status, and lets the client swap in a new first enemy.
 */
using Donuts.Datas;
using Donuts.Network;
using UnityEngine;

namespace NetworkModel
{
	public class ResJackBattleUserPreparation : BaseResponse
	{
		public static new string ApiName = "jack/battle/user/preparation";

		[Donuts.Datas.JsonField] public Boost boost { get; private set; }
		[Donuts.Datas.JsonField] public long teamId { get; private set; }
		[Donuts.Datas.JsonField] public JackEnemyInfo[] enemyInfoList { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForUseItem userStatus { get; private set; }

		public void UpdateEnemyInfo(JackEnemyInfo info)
		{
			// This replaces only index 0, so enemyInfoList must be non-null and non-empty. The
			// ResJackBattleUserChange enemyInfo can be passed in here.
			enemyInfoList[0] = info;
		}
	}
}
