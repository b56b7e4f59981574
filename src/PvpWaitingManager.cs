using System;
using System.Collections;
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

    /// <summary>
    /// Shows the waiting display and sends the request built by paramCreator until the server
    /// answers with Success (raised through OnSuccess). Each answer's timeLimit is shown on the
    /// timer; Connect asks again after nextConnectionFrame frames, None ends the waiting without a
    /// notice. A PvP error code (ErrorCodes), or MaxConnectionFaildCount failed connections before
    /// the first answer, lead back to PvpTop. onResponse, when given, gets every answer first.
    /// </summary>
    public void Connect<T>(Func<DefaultParam> paramCreator, Action<T> onResponse = null) where T : BaseResponse, IResPvpBase {
        gameObject.SetActive(true);
        background.gameObject.SetActive(true);
        waitingImage.gameObject.SetActive(true);
        timer.gameObject.SetActive(true);
        trial = TrialPhase.First;
        failedCount = 0;
        StartCoroutine(connect<T>(paramCreator, onResponse));
    }

    IEnumerator connect<T>(Func<DefaultParam> paramCreator, Action<T> onResponse) where T : BaseResponse, IResPvpBase {
        while (true) {
            T res = null;
            Error error = null;
            var request = ApiClient.Instance.MakeRequest<T>(paramCreator());
            request.OnError -= request.DefaultError;
            // Once the server has answered, the match is under way: a lost connection asks the
            // player and sends again instead of counting towards giving up.
            request.DoRetry = trial == TrialPhase.AfterConnecting;
            request.OnSuccess += r => res = r;
            request.OnError += e => error = e;
            yield return StartCoroutine(request.Connect());

            if (error != null) {
                if (Array.IndexOf(ErrorCodes, (long)error.errorCode) >= 0) {
                    failedConnecting();
                    yield break;
                }
                if (error.errorCode != 0) {
                    request.DefaultError(error);
                    yield break;
                }
                // Not reached before the first answer.
                if (++failedCount >= MaxConnectionFaildCount) {
                    failedConnecting();
                    yield break;
                }
                continue;
            }

            trial = TrialPhase.AfterConnecting;
            failedCount = 0;
            if (onResponse != null) {
                onResponse(res);
            }
            timer.StartTimer((int)res.timeLimit);
            switch ((NextAction)res.userNextAction) {
                case NextAction.Success:
                    if (onSuccess != null) {
                        onSuccess(res);
                    }
                    yield break;
                case NextAction.Connect:
                    for (long frame = 0; frame < res.nextConnectionFrame; frame++) {
                        yield return null;
                    }
                    break;
                default:
                    yield break;
            }
        }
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
