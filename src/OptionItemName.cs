/*
 * Name option whose value lives in its Text label. The change button opens an input popup limited
 * to 12 characters. Decide opens a confirmation popup showing the entered name. Yes there commits
 * the name, and No reopens the input popup with the entered text.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionItemName : OptionItem<string>
{
    const int MaxLength = 12;

    public override string Value
    {
        get
        {
            // The label itself is the stored value, so there is no separate backing field.
            return text.text;
        }
        set
        {
            text.text = value;
            if (OnItemValueChange != null)
            {
                OnItemValueChange();
            }
        }
    }

    [SerializeField]
    Text text;

    [SerializeField]
    CanvasButton button;

    [SerializeField]
    Sprite popupTitle;

    protected override void initialize()
    {
        button.SetType(MessageID.ButtonLabelChange);
        button.ButtonTapped += () => createChangePopup(Value);
    }

    void createChangePopup(string name)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle(popupTitle);
            popup.AddTopInformation(MessageID.OptionChangeName);
            popup.AddInputField(name, true, MaxLength);
            popup.AddBottomInformation(MessageID.OptionChangeNameWarning, TextAnchor.MiddleCenter);
            popup.AddButton(MessageID.ButtonLabelDecide, () => {
                createConfirmPopup(popup.InputTexts[0]);
            }, MessageID.ButtonLabelCancel);
        });
    }

    void createConfirmPopup(string name)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(MessageID.OptionChangeNameConfirm);
            popup.AddInputField(name, false, MaxLength);
            popup.AddBottomInformation(MessageID.OptionChangeNameWarning, TextAnchor.MiddleCenter);

            // Only Yes assigns Value; cancelling the first popup leaves the name unchanged.
            popup.AddButton(MessageID.ButtonLabelYes, () => {
                Value = popup.InputTexts[0];
            }, MessageID.ButtonLabelNo, () => {
                createChangePopup(popup.InputTexts[0]);
            }, false);
        });
    }
}
