/*
 * Data row for a live reward with music, difficulty, achieve type, rank, border, reward type and
 * reward amount fields, and no lookup logic of its own.
 */
using UnityEngine;
using Donuts;
using Donuts.Network;

/// <summary> LiveReward.csv </summary>
public class LiveRewardMaster : MasterBase<LiveRewardMaster>
{
  public int MusicId { get; private set; }
  public int Difficulty { get; private set; }
  public int AchieveType { get; private set; }
  public int Rank { get; private set; }
  public int Border { get; private set; }
  public int RewardType { get; private set; }
  public int RewardNum { get; private set; }
}
