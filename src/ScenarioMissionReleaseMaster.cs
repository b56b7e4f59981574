/*
 * Scenario release that requires a mission. It shows no condition text, and its popup button opens
 * the mission scene, passing ContentId to MissionLoadParameter.
 */
using System;

using UnityEngine;

public class ScenarioMissionReleaseMaster : ScenarioReleaseMaster
{
    public override string ReleaseConditionText
    {
        get
        {
            return string.Empty;
        }
    }

    protected override string getMessage(string episodeName)
    {
        // episodeName is ignored, so every mission release shows the same text.
        return MessageManager.GetMessage(MessageID.ScenarioReleaseMission);
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(this.getMessage(data.Title), 24);

                popup.AddButton(
                    MessageID.ButtonLabelMission,
                    () =>
                    {
                        var param = new MissionLoadParameter(this.ContentId);
                        SceneManager.Instance.LoadScene(Scene.Mission, param);
                    });
            },
            PopUpAlphaType.Light);
    }
}
