using UnityEngine;

/// <summary>
/// Value is a set of actions, each applied to the button at the same index, so the array needs at
/// least as many entries as there are buttons.
/// </summary>
public class OptionItemSimpleButtons : OptionItem<System.Action<CanvasButton>[]>
{
    [SerializeField]
    CanvasButton[] buttons;

    public override System.Action<CanvasButton>[] Value
    {
        set
        {
            for (int i = 0; i < buttons.Length; ++i)
            {
                value[i](buttons[i]);
            }
        }
    }
}
