using System;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PvpWaitingManager : MonoBehaviour {

    [SerializeField]
    Image background;

    [SerializeField]
    PvpTimer timer;

    [SerializeField]
    Transform waitingImage;

    enum NextAction {
        None = 0, // 再通信しない状態
        Connect, // 再通信する
        Success, // 成功を通知する
    }

    /// <summary>
    /// These codes are stored here but no shown member of the class reads them.
    /// </summary>
    readonly long[] ErrorCodes = new long[] {
        3401,
        3403,
        3404,
        3410,
        3411,
        3414,
        3415,
        3416,
        3417,
    };



    enum TrialPhase {
        First = 1, //connect前
        AfterConnecting = 2, //connect後
    }

    // 通信が失敗した回数による処理の変更のためのフェーズ
    TrialPhase trial = TrialPhase.First;

    // 失敗回数
    int failedCount;

    // success通知
    Action<IResPvpBase> onSuccess;
    
    /// <summary>
    /// Unused in the shown members: a countdown length and a limit on failed connection attempts.
    /// </summary>
    const int ReadyCompTimer = 3;
    const int MaxConnectionFaildCount = 3;

    public event Action<IResPvpBase> OnSuccess {
        add {
            onSuccess += value;
        }
        remove {
            onSuccess -= value;
        }
    }

    public void Initialize() {
        timer.Initialize();
    }

    // 失敗回数が上限を超えた時の処理
    void failedConnecting() {
        // Ticker is turned back on before leaving for PvpTop.
        Ticker.IsEnabled = true;
        // The handler passes itself on, so a later waiting failure also returns to PvpTop.
        var param = new PvpTopLoadParameter(failedConnecting);
        SceneManager.Instance.LoadScene(Scene.PvpTop, param);
    }

    // Waitingの表示を隠す
    public void HideWaitingInfo() {
        // The timer is stopped before it is hidden, so no coroutine keeps updating a hidden
        // display.
        timer.StopTimer();
        timer.gameObject.SetActive(false);
        waitingImage.gameObject.SetActive(false);
    }
}
