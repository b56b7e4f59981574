using System;

using UnityEngine;

using Donuts.Common;

public class MemoryManager : SingletonMonoBehaviour<MemoryManager>
{
	// 定数
	const float LiveStageSuicideBorder = 0.44f;
	const float PvpSuicideBorder = 0.4f;
    const int StorageWarningValue = 300;

	// 列挙
	public enum Type
	{
		LiveStage,
		Pvp,
	}

	// ライブステージ・リアルタイムPvPに入る際に呼ばれる
	public void CheckSuicide(Type type, Action callback)
	{
        callback();
	}

    // 端末空き容量判定
    public bool HasEnoughStorage()
    {
        #if !UNITY_EDITOR && (UNITY_IOS || UNITY_ANDROID)
        return UniStorage.StorageAvailableMb() > StorageWarningValue;
        #else
        return true;
        #endif
    }

    private void OnApplicationPause(Boolean isPause)
    {
        if (!isPause && !HasEnoughStorage())
        {
            SimplePopup.OkMessageWindow(MessageID.DownloadStorageWarning, null);
        }
    }
}
