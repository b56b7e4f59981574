using UnityEngine;
using Donuts;

/// <summary>
/// Tells the top menu which panel to reopen on return from the shop.
/// </summary>
public class PerforMatchShopBackLoadParameters : ISceneLoadParameter
{
    public PerforMatchTopMenu.PanelType panelType { get; private set; }

    public PerforMatchShopBackLoadParameters(PerforMatchTopMenu.PanelType ty)
    {
        panelType = ty;
    }
}
