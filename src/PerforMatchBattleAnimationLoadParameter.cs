using UnityEngine;
using Donuts;

/// <summary>
/// Card ids handed to the battle animation scene; the array is stored as given.
/// </summary>
public class PerforMatchBattleAnimationLoadParameter : ISceneLoadParameter
{
    public long[] BattleCardIds { get; private set; }

    public PerforMatchBattleAnimationLoadParameter(long[] battleCards)
    {
        BattleCardIds = battleCards;
    }
}
