/*
 * Button for one team type. A tap on an entry whose isEntry is true opens a yes/no confirmation
 * naming the card type, and Yes calls the callback with the team id. Otherwise a message that the
 * team is full is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using NetworkModel;

public class PerforMatchTeamTypeButton : MonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Button button;

    private long teamType;

    public void Initialize(TaskQueue task, TeamBattleEntryTeam data,System.Action<long> callback)
    {
        // teamType is captured here and read later, when the tap happens.
        teamType = data.team;
        button.AddTapSE();
        button.onClick.AddListener(() =>
        {
            if (data.isEntry)
            {
                BasePopUp<SimplePopup>.CreateInstance(popup =>
                {
                    var card = CardTypeMaster.GetByPK(teamType);
                    popup.AddTopInformation(MessageID.PerforMatchTeamSelectConfirm, card.TypeName);
                    popup.AddButton(MessageID.ButtonLabelYes, ()=> callback(teamType),
                        MessageID.ButtonLabelNo, null);
                }, PopUpAlphaType.Light);
            }
            else
            {
                SimplePopup.OkMessageWindow(MessageID.PerforMatchTeamSelectFull, null);
            }
        });
    }
}
