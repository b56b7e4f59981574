/*
 * Checks whether a unit's active cards meet the participation limits stored as condition rows with
 * Category 9. Both public IsMatch overloads lead to isMatch, which groups those rows by Type and
 * requires every group to pass. getId maps each card to the id that a group compares against.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary> ExliveMusicLimitConditionリソースに格納されている参加制約の条件データ </summary>
public class ExliveLimitConditionMaster : MasterBase<ExliveLimitConditionMaster>
{
  public enum LimitType
  {
    Character = 1,
    Card,
    Type,
    Rarity,
    Count,
  }

  public int Category { get; private set; }
  public int Type { get; private set; }
  public int Param { get; private set; }

  /// <summary> eLiveに出撃可能かチェックする(通常楽曲） </summary>
  public static bool IsMatch(NetworkModel.UserUnit unit)
  {
    // Only cards in ActiveList are checked, each through its Master data.
    return isMatch(unit.ActiveList.Select(c => c.Master).ToArray());
  }

  /// <summary>
  /// eLiveに出撃可能かチェックする(category指定）
  /// ※サバイバルはLiveと待機中の制約が同じなのでそのままで行けるはず。
  /// </summary>
  public static bool IsMatch(ChartCategory category, NetworkModel.UserUnit unit)
  {
    switch (category)
    {
      // Only the CardLimited category applies limits; every other category passes without looking
      // at the unit.
      case ChartCategory.CardLimited: return IsMatch(unit);
      default: return true;
    }
  }

  static bool isMatch(CardMaster[] unit)
  {
    if (!unit.Any()) { return false; }
    // If no Category 9 rows exist, All over zero groups is true, so any non-empty unit passes.
    var conditions = FindAll(m => m.Category == 9);
    //参加条件はand
    return conditions.GroupBy(m => (LimitType) m.Type).All(g =>
    {
      var values = g.Select(m => m.Param);
      if (g.Key == LimitType.Count)
      {
        // Count rows list the allowed unit sizes: rows with Param 3 and 5 admit units of 3 or 5
        // cards.
        return values.Contains(unit.Length);
      }
      else
      {
        // Every card must match some Param in the group, e.g. Rarity rows with Param 4 and 5
        // reject a unit holding a rarity 3 card.
        return unit.Select(m => getId(g.Key, m)).All(id => values.Contains(id));
      }
    });
    //↑TypeでGroupingしてるので、ここでswitchでやるのは避けた
  }

  static int getId(LimitType type, CardMaster master)
  {
    switch (type)
    {
      case LimitType.Character: return master.CharacterId;
      case LimitType.Card: return master.CardId;
      case LimitType.Type: return master.CardTypeId;
      case LimitType.Rarity: return master.RarityId;
      default: return 0;
    }
  }
}
