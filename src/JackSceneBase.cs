/*
 * Tracks event progress in save data. A change in the event end time clears the first-show
 * progress and the saved event info. IsFirstShow stores and reports a step only when it is beyond
 * the stored one. ShouldRedirectForEndAnimation checks that GetPoint is stored and the event has
 * ended.
 */
using UnityEngine;
using Donuts.Common;

public class JackSceneBase : SceneBase
{
    public enum FirstShowType
    {
        OpenRule = 1,
        CharacterSelect = 2,
        GetPoint = 3,
        EventEnd = 4
    }

    protected override bool isOldDesign { get { return false; } }
    protected override bool hasTriangles { get { return false; } }

    public static void UpdateEndTime(long endTime)
    {
        if (SaveManager.GetInt(SaveKey.JackEventEndTime) != endTime)
        {
            SaveManager.SetInt(SaveKey.JackEventEndTime, (int)endTime);
            SaveManager.DeleteKey(SaveKey.JackEventFisrtShow);
            SaveManager.DeleteKey(SaveKey.JackEventInfo);
        }
    }

    public static bool IsFirstShow(FirstShowType type)
    {
        // Progress only rises. Once GetPoint (3) is stored, IsFirstShow(OpenRule) returns false,
        // and EventEnd (4) returns true once.
        if (SaveManager.GetInt(SaveKey.JackEventFisrtShow) < (int)type)
        {
            SaveManager.SetInt(SaveKey.JackEventFisrtShow, (int)type);
            return true;
        }
        return false;
    }

    public static bool ShouldRedirectForEndAnimation()
    {
        return SaveManager.GetInt(SaveKey.JackEventFisrtShow) == (int)FirstShowType.GetPoint
            && SaveManager.GetInt(SaveKey.JackEventEndTime) < Utility.GetUnixTime();
    }
}
