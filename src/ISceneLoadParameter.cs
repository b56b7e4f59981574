/*
 * Immutable parameter objects for the PerforMatch scenes. Each value is set once in its
 * constructor and read through a private-set property: a rival id, battle card ids, a
 * PerforMatchTopMenu panel type and a flag for the unit scene.
 */
using UnityEngine;
using Donuts;


public class PerforMatchPreBattleLoadParameters : ISceneLoadParameter
{
    public long RivalId { get; private set; }

    public PerforMatchPreBattleLoadParameters(long rivalId)
    {
        RivalId = rivalId;
    }
}


public class PerforMatchBattleAnimationLoadParameter : ISceneLoadParameter
{
    /// <summary>
    /// The caller's array reference is stored as is, so later changes to that array show up here.
    /// </summary>
    public long[] BattleCardIds { get; private set; }

    public PerforMatchBattleAnimationLoadParameter(long[] battleCards)
    {
        BattleCardIds = battleCards;
    }
}

public class PerforMatchShopBackLoadParameters : ISceneLoadParameter
{
    public PerforMatchTopMenu.PanelType panelType { get; private set; }

    public PerforMatchShopBackLoadParameters(PerforMatchTopMenu.PanelType ty)
    {
        panelType = ty;
    }
}



public class PerforMatchUnitLoadParameters : ISceneLoadParameter
{
    public bool IsFirst { get; private set; }

    public PerforMatchUnitLoadParameters(bool isFirst)
    {
        IsFirst = isFirst;
    }
}

/// <summary>
/// Marks what a scene is loaded with (SceneManager.LoadScene); each scene casts it to its own class.
/// </summary>
public interface ISceneLoadParameter
{
}
