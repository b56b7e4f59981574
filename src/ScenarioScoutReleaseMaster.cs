/*
 * Scenario release that requires a scout. It shows no condition text, names the city and area
 * taken from the story row for ContentId, and its popup button opens the normal map.
 */
using System;

using UnityEngine;

public class ScenarioScoutReleaseMaster : ScenarioReleaseMaster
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
        var id = MessageID.ScenarioReleaseConfirmScout;
        var master = StoryMaster.GetByPK(this.ContentId);
        // The story row's CityId selects the map icon row that supplies the city name; a missing
        // row for either one throws on member access.
        var city = MapIconMaster.GetByPK(master.CityId);
        return MessageManager.GetMessage(id, city.CityName, master.AreaName);
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(this.getMessage(data.Title), 24);

                popup.AddButton(
                    MessageID.ButtonLabelScout,
                    () =>
                    {
                        var param = new MapLoadParameter(MapType.Normal);
                        SceneManager.Instance.LoadScene(Scene.Map, param);
                    });
            },
            PopUpAlphaType.Light);
    }
}
