/*
 * Holds one beginner mission row: its type, target count, reward, the scene to move to and an
 * optional scenario script. GetByPK returns the first row with the given MissionId, or null.
 */
using UnityEngine;
using System.Linq;

/// <summary> MissionBeginner.csv </summary>
public class MissionBeginnerMaster : MasterBase<MissionBeginnerMaster>
{
    public int MissionId { get; private set; }
    public int MissionType { get; private set; }
    public string Description { get; private set; }
    public int TargetNum { get; private set; }
    public int RewardType { get; private set; }
    public int RewardId { get; private set; }
    public int RewardNum { get; private set; }
    public string TargetScene { get; private set; }
    //↑画面遷移対象のシーン名。
    public string AdvScript { get; private set; }
    //↑ミッション内の特定のID進行中に発生させたいシナリオ指定が入るのでそのままでOK

    public static MissionBeginnerMaster GetByPK(long value)
    {
        return Load().FirstOrDefault(d => d.MissionId == value);

    }
}
