/*
 * Switches the screen sleep timeout between never sleeping and the system setting, which is
 * restored through a coroutine after a zero-second wait.
 */
using Donuts.Common;
using UnityEngine;

/// <summary>
/// プロジェクトにアクセスしてすぐ電源落としたら画面スリープを有効にしない不具合の対応
/// </summary>
public class SleepTimeManager : SingletonMonoBehaviour<SleepTimeManager>
{
	/// <summary>
	/// スリープにしないようにする
	/// </summary>
    public void NeverSleep()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void SystemSetting()
    {
        StartCoroutine(GameUtility.WaitSeconds(() => {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }, 0.0f));
    }
}
