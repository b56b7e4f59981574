/*
 * Load parameter for a legend boss whose only request parameter is legendId.
 */
using Donuts.Common;
using Donuts.Network;
public class LegendPreBossBattleLoadParameter : PreBossBattleLoadParameter
{
	public LegendPreBossBattleLoadParameter(long legendId)
	{
		Type = BattleManager.Type.Legend;
		parametersGetter = () => new StringParam<long>[] {
			new StringParam<long>("legendId", legendId)
		};
	}
}
