/*
 * A plain data model holding four read-only counts and times, which ResJackBattleUserPreparation
 * exposes through its boost property.
 */
using Donuts;
using Donuts.Datas;

namespace NetworkModel
{
	public class Boost
	{
		[Donuts.Datas.JsonField] public long currentNum { get; private set; }
		[Donuts.Datas.JsonField] public long maxNum { get; private set; }
		[Donuts.Datas.JsonField] public long recoveryTime { get; private set; }
		[Donuts.Datas.JsonField] public long recoverySecond { get; private set; }
	}
}
