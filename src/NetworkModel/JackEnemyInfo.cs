/*
 * A data model that groups one opponent's unit, boss and user details.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class JackEnemyInfo
	{
		[Donuts.Datas.JsonField] public JackUnitInfo enemyUnitInfo { get; private set; }
		[Donuts.Datas.JsonField] public JackBossInfo bossInfo { get; private set; }
		[Donuts.Datas.JsonField] public JackUserInfo userInfo { get; private set; }
	}
}
