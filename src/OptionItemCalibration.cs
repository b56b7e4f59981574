/*
 * Integer option stepped by minus and plus buttons and kept within -99 to 99.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionItemCalibration : OptionItem<int>
{
    public const int Limit = 99;
    [SerializeField]
    CanvasButton minus;
    [SerializeField]
    CanvasButton plus;
    [SerializeField]
    Text valueText;

    int v;
    public override int Value {
        get
        {
            return v;
        }
        set
        {
            // Out-of-range input is clamped, for example 100 becomes 99. The format then shows
            // "+05", "-12" or "00".
            v = Mathf.Clamp(value, -Limit, Limit);
            valueText.text =  v.ToString("+00;-00;00");
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    protected override void initialize()
    {
        minus.SetType(MessageID.ButtonLabelMinus);
        plus.SetType(MessageID.ButtonLabelPlus);

        minus.ButtonTapped += () => Value -= 1;
        plus.ButtonTapped += () => Value += 1;
    }
}
