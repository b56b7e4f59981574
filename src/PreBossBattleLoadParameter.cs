using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System;

public class PreBossBattleLoadParameter : ISceneLoadParameter
{
	public BattleManager.Type Type { get; protected set; }

	/// <summary>
	/// Supplies the request parameters lazily, so values read inside the getter are taken when the
	/// request is built, not when this object is made.
	/// </summary>
	protected Func<StringParam<long>[]> parametersGetter;

	public RewardData[] RewardDatas { get; protected set; }

	public PreBossBattleLoadParameter()
	{
	}
}
