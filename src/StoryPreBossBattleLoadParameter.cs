/*
 * Load parameter for a story boss. It sends the story id along with the current auto-sell rarity
 * and removal setting, and the battle type is Scenario.
 */
using Donuts.Common;
using Donuts.Network;

public class StoryPreBossBattleLoadParameter : PreBossBattleLoadParameter
{
	public StoryPreBossBattleLoadParameter(long storyId, RewardData[] rewardDatas = null)
	{
		Type = BattleManager.Type.Scenario;
		RewardDatas = rewardDatas;
		// The options are read each time a request is built, so an auto-sell change made on the
		// reward panel is sent with the battle request.
		parametersGetter = () => new StringParam<long>[] {
			new StringParam<long>("storyId", storyId),
			new StringParam<long>("sellRarity", SingletonBase<Player>.Instance.Option.Game.AutoSellStoryBattle),
			new StringParam<long>("removeTarget", SingletonBase<Player>.Instance.Option.Game.AutoSellRemoveTarget)
		};
	}
}
