using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Volume option from 0 to 1 on a slider, with a percentage label.
/// </summary>
public class OptionItemVolume : OptionItem<float>
{
    [SerializeField]
    Image iconSmall;
    [SerializeField]
    Image iconBig;
    [SerializeField]
    Slider slider;
    [SerializeField]
    Image sliderBack;
    [SerializeField]
    Image sliderBar;
    [SerializeField]
    Text volume;

    public override float Value
    {
        get
        {
            return slider.value;
        }
        set
        {
            // 0.75 is shown as "75".
            volume.text = (value * 100f).ToString("00");
            slider.value = value;
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    public UnityEngine.Events.UnityAction<float> OnValueChange
    {
        set
        {
            slider.onValueChanged.AddListener(value);
        }
    }

    /// <summary>
    /// The slider listener is added only after the first value is set, so that assignment does not
    /// loop back through it. Later slider moves go through Value, updating the label and raising
    /// OnItemValueChange.
    /// </summary>
    public void Initialize(float value)
    {
        base.Initialize(value);

        slider.onValueChanged.AddListener(val =>
        {
            Value = val;
        });
    }
}
