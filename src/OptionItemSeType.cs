using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound-effect choice that wraps around a server-defined count, with test buttons that play tap
/// sounds.
/// </summary>
public class OptionItemSeType : OptionItem<int>
{
    [SerializeField]
    Button minus;
    [SerializeField]
    Button plus;
    [SerializeField]
    Text valueText;

    [SerializeField]
    HighlightHoldStateButton[] singleTestButtons;
    [SerializeField]
    HighlightHoldStateButton[] longTestButtons;

    [SerializeField]
    Button resetButton;

    int maxSeNum;

    int v;
    public override int Value
    {
        get
        {
            return v;
        }
        set
        {
            // Wraps one step around in both directions: with 4 sound effects, -1 becomes 3 (shown
            // "SE 4") and 4 becomes 0. This is enough for the ±1 steps and the reset.
            v = (value + maxSeNum) % maxSeNum;
            valueText.text = "SE " + (v + 1);
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    protected override void initialize()
    {
        // Read here because the base Initialize calls this before assigning Value, whose modulo
        // needs this count.
        maxSeNum = ServerConstKey.MaxLiveStageSeNum.GetValue();
        minus.onClick.AddListener(() => Value -= 1);
        minus.AddTapSE();
        plus.onClick.AddListener(() => Value += 1);
        plus.AddTapSE();

        for(int i = 0; i < 3; i++)
        {
            // Test buttons 0 to 2 map to Evaluation values 3 to 5. Long buttons play the plain
            // sound on press and the "TraceEnd_" variant on release.
            var eval = i + 3;
            singleTestButtons[i].OnDown += () => playLiveTapSE((Evaluation)eval);
            longTestButtons[i].OnDown += () => playLiveTapSE((Evaluation)eval, false);
            longTestButtons[i].OnUp += () => playLiveTapSE((Evaluation)eval, true);
        }

        resetButton.onClick.AddListener(() => Value = 0);
        resetButton.AddTapSE();
    }

    void playLiveTapSE(Evaluation eval, bool isLong = false)
    {
        var endString = isLong ? "TraceEnd_" : string.Empty;
        // Built as "TapSE_" + current index + "_" + optional "TraceEnd_" + the Evaluation name.
        var soundName = "TapSE_" + Value + "_" + endString  + eval;
        SoundManager.Instance.PlayLiveTapSE(soundName);
    }
}
