/*
 * Shows a remaining time as day, hour and minute image strings; seconds are dropped.
 */
using System;
using UnityEngine;

// PVP上位報酬、グランドロット、ランキング、以上集計までの時間表示
public class EventDeadlineTimer : MonoBehaviour
{
    private enum Type
    {
        Day,
        Hour,
        Minute,
    }

    [SerializeField] private ImageString[] timeArray;

    public void Initialize(ImageString.Type type = ImageString.Type.PvpTopTimer)
    {
        timeArray.ForEach(time => time.Initialize(type));
    }

    public void UpdateImageString(long leftTime)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(leftTime);
        // timeArray is indexed by Type, so slot 0 is days, 1 hours and 2 minutes; 90061 seconds
        // shows 1, 1, 1.
        timeArray[(int)Type.Day].SetText(timeSpan.Days);
        timeArray[(int)Type.Hour].SetText(timeSpan.Hours);
        timeArray[(int)Type.Minute].SetText(timeSpan.Minutes);
    }
}
