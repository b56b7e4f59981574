/*
 * Scenario release that requires beating a legend boss. It shows no condition text, builds a
 * message naming the boss from LegendMaster, and its popup button opens the legend map.
 */
using System;

using UnityEngine;

public class ScenarioLegendBossReleaseMaster : ScenarioReleaseMaster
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
        var id = MessageID.ScenarioReleaseConfirmLegendBoss;
        var master = LegendMaster.GetByPK(this.ContentId);
        var bossname = master.LegendName;
        // The boss name is appended after a space only when present, so an empty BossName leaves
        // just the legend name.
        if (!string.IsNullOrEmpty(master.BossName))
        {
            bossname += " " + master.BossName;
        }
        // Num is passed as the second format argument, after the combined name.
        return MessageManager.GetMessage(id, bossname, this.Num);
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(this.getMessage(data.Title), 24);

                popup.AddButton(
                    MessageID.ButtonLabelLegendBoss,
                    () =>
                    {
                        var param = new MapLoadParameter(MapType.Legend);
                        SceneManager.Instance.LoadScene(Scene.Map, param);
                    });
            },
            PopUpAlphaType.Light);
    }
}
