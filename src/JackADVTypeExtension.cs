/// <summary>
/// Plays the ADV script for a JackADVType. The file name is "jack", then the enum name run through
/// CamelToSnake, then ".txt". AdvPlayer also gets a callback that fills placeholders in the script
/// text, and onFinish is subscribed to Finish before playback starts.
/// </summary>
public static class JackADVTypeExtension
{
    /// <summary>
    /// ADVの再生
    /// </summary>
    public static void Play(this JackADVType type, System.Action onFinish, long roundId = 0, long[] teamRankIdList = null)
    {
        var fixADVTextCallback = new System.Func<string, string>(text =>
        {
            text = text.Replace("{ROUND}", roundId.ToString());
            if (teamRankIdList != null)
            {
                for (var rank = 0; rank < teamRankIdList.Length; ++rank)
                {
                    var team = JackTeamMaster.GetByPK(teamRankIdList[rank]);
                    // Ranks in the text start at 1. With teamRankIdList {3, 1}, "{RANK:1}" becomes
                    // team 3's name and "{RANK:2}" becomes team 1's.
                    text = text.Replace("{RANK:" + (rank + 1) + "}", team.Name);
                }
            }
            return text;
        });
        AdvPlayer.CreateInstance(
            "jack" + type.ToString().CamelToSnake() + ".txt",
            player =>
            {
                player.Finish += onFinish;
                player.FixBaseImageAlphaForFirstView();
                // Named for another version of AdvPlayer.Play; played as the first-view scripts are.
                player.Play(true, true, true, AdvPlayer.SkipType.Normal);
            },
            null,
            fixADVTextCallback
        );
    }
}
