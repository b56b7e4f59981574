/*
 * Counts down a PvP time limit on an ImageString and keeps the last shown value in CurrentTime.
 */
using System;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

/// <summary>
/// PvPの残り時間を表示する
/// </summary>
public class PvpTimer : MonoBehaviour
{
    [SerializeField]
    ImageString timerString;

    int remainingTime;

    Coroutine timer;

    public int CurrentTime
    {
        get { return remainingTime;  }
    }
    
    public void Initialize()
    {
        timerString.Initialize(ImageString.Type.PvpLimitTime);
    }

    /// <summary>
    /// A running countdown is stopped first, so only one coroutine writes the display.
    /// </summary>
    public void StartTimer(int t, Action callback = null)
    {
        if (timer != null)
        {
            StopTimer();
        }
        timer = StartCoroutine(GameUtility.UpdateTimer(t, time =>
        {
            timerString.SetText(time);
            // Each tick updates both the text and CurrentTime; before the first tick CurrentTime
            // is 0.
            remainingTime = (int)time;
        }, callback));

    }

    public void StopTimer()
    {
        StopCoroutine(timer);
    }
}
