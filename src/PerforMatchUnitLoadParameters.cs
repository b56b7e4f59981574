using UnityEngine;
using Donuts;

/// <summary>
/// Flags whether the unit scene is entered for the first time.
/// </summary>
public class PerforMatchUnitLoadParameters : ISceneLoadParameter
{
    public bool IsFirst { get; private set; }

    public PerforMatchUnitLoadParameters(bool isFirst)
    {
        IsFirst = isFirst;
    }
}
