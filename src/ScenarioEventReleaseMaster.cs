/*
 * Scenario release condition that points the player to an event instead of spending anything. It
 * shows no condition text and picks its message by casting ContentId to OpenEventType. The Yes
 * button in its confirm popup loads the matching event scene.
 */
using UnityEngine;
using System;

public class ScenarioEventReleaseMaster : ScenarioReleaseMaster
{
    public override string ReleaseConditionText
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Only PvP, PerforMatch and NextNumberLive have messages; other types, including Live, return
    /// an empty string, and episodeName is not used.
    /// </summary>
    protected override string getMessage(string episodeName)
    {
        switch ((OpenEventType)this.ContentId)
        {
            case OpenEventType.PvP:
                return MessageManager.GetMessage(MessageID.ScenarioReleaseEventPvp);
            case OpenEventType.PerforMatch:
                return MessageManager.GetMessage(MessageID.ScenarioReleaseEventPerforMatch);
            case OpenEventType.NextNumberLive:
                return MessageManager.GetMessage(MessageID.ScenarioReleaseEventNnLive);
        }

        return string.Empty;
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                var message = this.getMessage(data.Title);
                // A full-width space before Chapter becomes a line break, so the chapter part
                // starts on its own line in the popup.
                message = message.Replace("　Chapter", "\nChapter");
                popup.AddTopInformation(message, 24);

                popup.AddButton(MessageID.ButtonLabelYes, () =>
                    {
                        // Types without a case keep Scene.None, which is passed to LoadScene as
                        // is; Live has a scene here but no message above.
                        Scene scene = Scene.None;
                        switch ((OpenEventType)this.ContentId)
                        {
                            case OpenEventType.PvP:
                                scene = Scene.PvpTop;
                                break;
                            case OpenEventType.Live:
                                scene = Scene.SongSelect;
                                break;
                            case OpenEventType.PerforMatch:
                                scene = Scene.PerforMatchTop;
                                break;
                            case OpenEventType.NextNumberLive:
                                scene = Scene.NextNumberLiveTop;
                                break;
                        }

                        SceneManager.Instance.LoadScene(scene);
                    },
                    MessageID.ButtonLabelNo);
            },
            PopUpAlphaType.Light);
    }
}
