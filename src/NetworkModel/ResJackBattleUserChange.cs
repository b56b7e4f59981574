/*
 * The jack/battle/user/change response model returns new enemy info and the user's money.
 */
using Donuts.Datas;
using Donuts.Network;
using UnityEngine;

namespace NetworkModel
{
	public class ResJackBattleUserChange : BaseResponse
	{
		public static new string ApiName = "jack/battle/user/change";

		[Donuts.Datas.JsonField] public JackEnemyInfo enemyInfo { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForJackUserChange userStatus { get; private set; }
	}
	public class UserStatusForJackUserChange
	{
		[Donuts.Datas.JsonField] public long money { get; private set; }
	}
}
