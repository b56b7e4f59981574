/*
 * Two-button on/off option, where the chosen button is the one shown disabled.
 */
using UnityEngine;

public class OptionItemOnOff : OptionItem<bool>
{
    [SerializeField]
    CanvasButton buttonOn;
    [SerializeField]
    CanvasButton buttonOff;
    
    public override bool Value
    {
        get
        {
            // The value is true exactly when the off button is enabled, meaning the on button is
            // the disabled, selected one.
            return buttonOff.IsEnabled;
        }
        set
        {
            buttonOn.IsEnabled = !value;
            buttonOff.IsEnabled = value;
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    protected override void initialize()
    {
        buttonOn.SetType(MessageID.ButtonLabelOn);
        buttonOff.SetType(MessageID.ButtonLabelOff);

        buttonOn.ButtonTapped += () => Value = true;
        buttonOff.ButtonTapped += () => Value = false;
    }
}
