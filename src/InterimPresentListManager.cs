/*
 * Keeps the interim receive box list: after the base class applies removals and additions, it
 * drops every present whose deadline is at or before the current Unix time.
 */
using Donuts.Common;
/// <summary>
/// 一時受取BOXのリストマネージャークラス
/// </summary>
public class InterimPresentListManager : PresentListManagerBase
{
    public override void UpdatePresentData(long[] removeUserPresentIds, params NetworkModel.UserPresent[][] additionalPresents)
    {
        base.UpdatePresentData(removeUserPresentIds, additionalPresents);
        //デッドライン
        long currentTime = Utility.GetUnixTime();
        //受け取り期限が過ぎているプレゼントは除外する
        userPresents.RemoveAll(d => d.Deadline - currentTime <= 0);
    }
}
