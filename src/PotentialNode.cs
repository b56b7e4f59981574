/*
 * Shows one potential entry in a scroll list: leader skill texts, sprites chosen by CardTypeId, a
 * gauge scaled by FillAmount and a type-change button. ChangeData fills all visuals and rebinds
 * the button to the entry's callback. UpdateData refreshes only the button's enabled state and the
 * current-type mark.
 */
using Logic.EnumHelper;
using UnityEngine;
using UnityEngine.UI;

public class PotentialNode : ListNodeBase<PotentialListData, PotentialListManager, PotentialScrollList>
{
    [SerializeField]
    private Image potentialMark;

    [SerializeField]
    private Image potentialType;

    [SerializeField]
    private Sprite[] potentialTypeTexts;

    [SerializeField]
    private Image gaugeFrame;

    [SerializeField]
    private Image gauge;

    [SerializeField]
    private Image gaugePointSkillGet;

    [SerializeField]
    private Image gaugePointTypeChage;

    [SerializeField]
    private Sprite[] gaugeFrameSprites;

    [SerializeField]
    private Sprite[] gaugeSprites;

    [SerializeField]
    private Sprite[] gaugePointSkillGetSprites;

    [SerializeField]
    private Sprite[] gaugePointTypeChageSprites;

    [SerializeField]
    private Text leaderSkillName;

    [SerializeField]
    private Text leaderSkillDescription;

    [SerializeField]
    private CanvasButton typeChangeButton;

    public override void ChangeData(int dataId, IListData listData)
    {
        // Nodes of this list never take selection.
        IsSelectable = false;
        if (Data != null)
        {
            typeChangeButton.ButtonTapped -= Data.TypeChangeCallback;
        }
        Data = (PotentialListData)listData;
        leaderSkillName.text = Data.LeaderSkillName;
        leaderSkillDescription.text = Data.LeaderSkillDescription;
        // CardTypeId indexes every sprite array below, so each array needs an element for every
        // type id in use.
        potentialType.sprite = potentialTypeTexts[Data.CardTypeId];
        potentialType.SetNativeSize();
        gaugeFrame.sprite = gaugeFrameSprites[Data.CardTypeId];
        gauge.sprite = gaugeSprites[Data.CardTypeId];
        // The gauge fill is shown through the X scale of the gauge transform; a FillAmount of 0.5
        // gives half width.
        gauge.transform.SetLocalScaleX(Data.FillAmount);
        // The type-change marker sprite is only replaced when the entry has a type change;
        // otherwise it keeps whatever sprite it had before.
        if (Data.HasTypeChange)
        {
            gaugePointTypeChage.sprite = gaugePointTypeChageSprites[Data.CardTypeId];
            gaugePointTypeChage.SetNativeSize();
        }
        gaugePointSkillGet.sprite = gaugePointSkillGetSprites[Data.CardTypeId];
        UpdateData();
        typeChangeButton.SetType(MessageID.ButtonLabelTypeChange);
        // The previous data's handler is removed above, so a reused node keeps only the current
        // entry's callback.
        typeChangeButton.ButtonTapped += Data.TypeChangeCallback;
    }

    public override void UpdateData()
    {
        if (Data != null)
        {
            // The button is usable only when a change is allowed and the entry is not already the
            // active type.
            typeChangeButton.IsEnabled = Data.CanTypeChange && !Data.IsCurrentType;
            potentialMark.gameObject.SetActive(Data.IsCurrentType);
        }
    }
}
