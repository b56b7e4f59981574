/*
 * Adds confirmation to an auto-sell toggle. Taps on button index 2 first show a red warning popup,
 * and the value changes only on Yes. Taps on the other buttons apply at once. After each applied
 * change, the Callback event is raised. ShowAll and ShowActiveOnly switch between showing every
 * choice and showing only the selected one.
 */
using System;
using UnityEngine;

public class OptionAutoSellButton : OptionItemToggleButton
{
    public event Action Callback;

    protected override void initialize()
    {
        // The base class wires taps straight to Value, so those handlers are cleared here and
        // replaced with confirming ones.
        base.initialize();
        for(int i = 0; i < buttons.Length; i++)
        {
            // Copied so that each lambda captures its own index rather than the shared loop
            // variable.
            var index = i;
            buttons[i].ClearCallback();
            buttons[i].ButtonTapped += () =>
            {
                confirmAutoSetting(index, () =>
                {
                    Value = index;
                });
            };
        }
    }

    private void confirmAutoSetting(int btnIndex, Action onConfirm)
    {
        //完全破棄を設定しようとしているなら
        if(btnIndex == 2)
        {
            BasePopUp<SimplePopup>.CreateInstance(popup => 
            {
                var message = MessageManager.GetMessage(MessageID.OptionChangeAutoSellConfirm);
                message = message.ToRed(RedType.OnlyFirst);
                popup.AddTopInformation(message, 24);
                popup.AddButton(MessageID.ButtonLabelYes, () =>
                {
                    onConfirm();
                    if (Callback != null)
                    {
                        Callback();
                    }
                }, MessageID.ButtonLabelNo);
            });
        }
        else
        {
            onConfirm();
            if (Callback != null)
            {
                Callback();
            }
        }
    }

    public void ShowAll()
    {
        buttons.ForEach(b => b.gameObject.SetActive(true));
    }

    public void ShowActiveOnly()
    {
        // Hides every button and then re-shows the one at the current Value index.
        buttons.ForEach(b => b.gameObject.SetActive(false));
        buttons[Value].gameObject.SetActive(true);
    }
}
