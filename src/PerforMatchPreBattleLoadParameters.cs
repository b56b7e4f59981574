using UnityEngine;
using Donuts;

/// <summary>
/// Carries the rival id into the pre-battle scene.
/// </summary>
public class PerforMatchPreBattleLoadParameters : ISceneLoadParameter
{
    public long RivalId { get; private set; }

    public PerforMatchPreBattleLoadParameters(long rivalId)
    {
        RivalId = rivalId;
    }
}
