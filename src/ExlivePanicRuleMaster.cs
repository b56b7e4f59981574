/*
 * Holds one panic rule row with up to two rule id and parameter pairs, plus image file names built
 * from the row Id. GetByPK returns the first row with a matching Id, or null if none match.
 * PanicTunes builds its array on first read and returns the same array afterward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary> ExlivePanicRule.csv </summary>
public class ExlivePanicRuleMaster : MasterBase<ExlivePanicRuleMaster>
{
  NetworkModel.PanicTune[] panicTunes;

  public int Id { get; private set; }
  public string Name { get; private set; }
  public int RuleId1 { get; private set; }
  public float Param1 { get; private set; }
  public int RuleId2 { get; private set; }
  public float Param2 { get; private set; }

  public static ExlivePanicRuleMaster GetByPK(long id)
  {
    return Load().FirstOrDefault(d => d.Id == id);
  }

  /// <summary> サウンドを作成するのに渡しているnetworkModelとの兼ね合いで作ったプロパティ </summary>
  public NetworkModel.PanicTune[] PanicTunes
  {
    get
    {
      if (panicTunes == null)
      {
        var list = new List<NetworkModel.PanicTune>();
        list.Add(new NetworkModel.PanicTune(RuleId1, Param1));
        // A RuleId2 of 0 means there is no second rule, so the array then has one entry; the first
        // pair is always included.
        if (RuleId2 != 0)
        {
          list.Add(new NetworkModel.PanicTune(RuleId2, Param2));
        }
        panicTunes = list.ToArray();
      }
      return panicTunes;
    }
  }

  public string BgPath { get { return getImagePath("bg"); } }
  public string TopNodePath { get { return getImagePath("node"); } }
  public string TopNamePath { get { return getImagePath("name"); } }
  public string ResultNamePath { get { return getImagePath("name_big"); } }
  public string ButtonPath { get { return getImagePath("button"); } }
  /// <summary>
  /// Replace inserts _active before every dot, so panic_place_button_7.png becomes
  /// panic_place_button_7_active.png.
  /// </summary>
  public string ButtonPathActive { get { return ButtonPath.Replace(".", "_active."); } }

  string getImagePath(string kind)
  {
    // Only bg uses .jpg; for Id 7 and kind name_big this gives panic_place_name_big_7.png.
    return "panic_place_" + kind + "_" + Id + (kind == "bg" ? ".jpg" : ".png");
  }
}
