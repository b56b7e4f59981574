/*
 * Holds the data for one row of a city's story list, built from either normal or daily master
 * data. The normal constructor derives Status from the story id compared with the next story.
 * Outside the tutorial it also takes the name and screenshot from the before-scenario. The daily
 * constructor always sets BattleFlg, builds the banner name from the weekday, and leaves Status
 * and the scenario ids at their defaults. ChangeStatus lets a holder override Status later.
 */
using UnityEngine;

/// <summary>
/// ストーリーごとのデータ
/// </summary>
public class StoryData
{
    public int StoryId { get; private set; }
    public int CityId { get; private set; }
    public string StoryName { get; private set; }
    public string AreaName { get; private set; }
    public int BeforeScenarioId { get; private set; }
    public int AfterScenarioId { get; private set; }
    public string BgImageName { get; private set; }
    public string SsImageName { get; private set; }
    public bool BattleFlg { get; private set; }
    public StoryStatus Status { get; private set; }

    /// <summary>
    /// Null during the tutorial and for daily stories, because only the non-tutorial normal path
    /// sets it.
    /// </summary>
    public ScenarioMaster BeforeScenario { get; private set; }

    /// <summary>航海用の初期化</summary>
    public StoryData(StoryMaster master, long nextStoryId)
    {
        StoryId = master.StoryId;
        CityId = master.CityId;
        AreaName = master.AreaName;
        BeforeScenarioId = master.BeforeScenarioId;
        AfterScenarioId = master.AfterScenarioId;
        BgImageName = master.BgImageName;

        BattleFlg = (master.BattleFlg > 0);
        // For example, with a next story of 12: story 13 is Disable, story 11 is Clear, and story
        // 12 is New.
        if (master.StoryId > nextStoryId)
        {
            Status = StoryStatus.Disable;
        }
        else if (master.StoryId < nextStoryId)
        {
            Status = StoryStatus.Clear;
        }
        else
        {
            Status = StoryStatus.New;
        }

        // The tutorial uses a fixed name and image, so no scenario lookup happens for it.
        if (Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
        {
            StoryName = "แบทเทิลโหมดฝึกเล่น";
            SsImageName = "ss_tutorial.jpg";
        }
        else
        {
            BeforeScenario = ScenarioMaster.GetByPK(master.BeforeScenarioId);
            StoryName = BeforeScenario.Subtitle + " " + BeforeScenario.Title;
            SsImageName = BeforeScenario.ImgPath;
        }
    }

    /// <summary>捜査用の初期化</summary>
    public StoryData(DailyStoryMaster master)
    {
        StoryId = master.StoryId;
        CityId = master.CityId;
        StoryName = master.StoryName;
        AreaName = master.AreaName;
        BgImageName = master.BgImageName;
        // The weekday is padded to two digits, so Week 3 gives "scout_daily_banner_ss_03.png".
        SsImageName = "scout_daily_banner_ss_" + master.Week.ToString("00") + ".png";
        BattleFlg = true;
    }

    public void ChangeStatus(StoryStatus status)
    {
        this.Status = status;
    }
}
