using UnityEngine;

/// <summary>
/// Choice among several buttons, where the selected index is the one disabled button.
/// </summary>
public class OptionItemToggleButton : OptionItem<int>
{
    [SerializeField]
    protected CanvasButton[] buttons;

    public override int Value
    {
        get
        {
            // Returns the first disabled button's index.
            return buttons.FirstIndexOf(b => !b.IsEnabled);
        }
        set
        {
            // Enables every button and then disables the chosen one, so exactly one stays
            // disabled.
            buttons.ForEach(b => b.Enable());
            buttons[value].Disable();
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    protected override void initialize()
    {
        for (int i = 0; i < buttons.Length; ++i)
        {
            int index = i;
            buttons[i].ButtonTapped += () =>
            {
                Value = index;
            };
        }
    }
}
