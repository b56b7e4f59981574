/*
 * Catches Unity error and exception logs, sends error reports through ApiClient, and shows popups.
 * HandleLog routes each error either to ShowRedirectError, which reports and quits when its popup
 * closes, or to the ShowErrorPopup coroutine. That coroutine waits while input stays blocked, then
 * either recovers a NullReferenceException by returning to MyPage or reports and shows a popup
 * that quits on close. While the System scene is current and input is free, it starts
 * ShowLongBootPopup instead. The isError and isLongBoot flags stop overlapping popups, and the
 * public json_log and request_log fields are attached to reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class ErrorManager : MonoBehaviour
{
    private bool isError;
    private bool isLongBoot;
    /// <summary>
    /// HandleLog passes this to IsJson to choose the error path, and reports send it cut to 200
    /// characters; an empty string does not count as JSON.
    /// </summary>
    public string json_log = string.Empty;
    public string request_log = string.Empty;

    /// <summary> Singleton instance. </summary>
    private static ErrorManager instance;
    /// <summary>
    /// Falls back to a scene search until Start assigns the running instance.
    /// </summary>
    public static ErrorManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ErrorManager>();
            }
            return instance;
        }
    }

    private Coroutine WarningCoroutine;

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Builds space-separated fields with a trailing space: version, model, name, type, OS, then
    /// "CPU: &lt;processor&gt;" and "RAM: &lt;megabytes&gt;".
    /// </summary>
    string GetDeviceInfo()
    {
        string inf = string.Empty;
        inf += "V." + Utility.GetVersionString() + " ";
        inf += SystemInfo.deviceModel + " ";
        inf += SystemInfo.deviceName + " ";
        inf += SystemInfo.deviceType + " ";
        inf += SystemInfo.operatingSystem + " ";
        inf += "CPU: " + SystemInfo.processorType + " ";
        inf += "RAM: " + SystemInfo.systemMemorySize + " ";
        return inf;
    }

    /// <summary>
    /// Each back location is prepended, so if backLocation enumerates A then B, the result is
    /// "B/A/" followed by the current scene name.
    /// </summary>
    public string GetSceneInfo()
    {
        if (null == SceneManager.Instance)
        {
            return "No Scene";
        }

        string inf = string.Empty;

        if (SceneManager.Instance.backLocation != null)
        {
            foreach (Scene scene in SceneManager.Instance.backLocation)
            {
                inf =  Enum.GetName(typeof(Scene), scene) + "/" + inf;
            }
        }

        inf += Enum.GetName(typeof(Scene), SceneManager.Instance.currentScene);
        return inf;
    }

    public void OnEnable()
    {
        // Subscribes on each enable, so every logged message raised on the main thread reaches
        // HandleLog.
        Application.logMessageReceived += this.HandleLog;
    }

    /// <summary>
    /// Checks only the first and last non-whitespace characters, so "{x}" passes and "[1" fails;
    /// the content is not parsed. A null input throws at Trim.
    /// </summary>
    public static bool IsJson(string input)
    {
        input = input.Trim();
        return (input.StartsWith("{") && input.EndsWith("}")) || //For object
            (input.StartsWith("[") && input.EndsWith("]")); //For array
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        if ((logString.Contains("CRIWARE")) || logString.Contains("'Carousel' is inactive!"))
        {
            return;
        }

        if ((type == LogType.Exception) || (type == LogType.Error))
        {
            // A log that does not look like JSON, raised outside the System scene, goes straight
            // to the quitting popup; otherwise the coroutine decides after waiting.
            if(!IsJson(json_log) && SceneManager.Instance.currentScene != Scene.System)
            {
                ShowRedirectError(logString, stackTrace);
            }
            else
            {
                StartCoroutine(ShowErrorPopup(logString, stackTrace));
            }
        }
    }

    private void ShowRedirectError(string logString, string stackTrace)
    {
        Donuts.Common.SingletonMonoBehaviour<InputBlocker>.Instance.ForceRelease();

        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTopInformation("พบปัญหาการเชื่อมต่ออินเทอร์เน็ต\nกรุณาตรวจสอบสัญญาณไวไฟหรือเครือข่ายผู้ให้บริการ\nเมื่อปิดหน้าต่างนี้ เกมจะถูกปิดโดยอัตโนมัติ", 24);
            popup.OnClose += () =>
            {
                // A failed report is swallowed, and finally still quits the game.
                try
                {
                    AnonymousReport(logString, stackTrace);
                }
                catch(System.Exception)
                {
                    // ignored
                }
                finally
                {
                    Application.Quit();
                }
            };
        }, PopUpAlphaType.Light);
    }

    public void AnonymousReport(string logString, string stackTrace)
    {
        // Sends the report and returns without waiting; logError gets a prefix and jsonLog is cut
        // to its first 200 characters.
        var req = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<ResErrorReport>(
            new StringParam<string>("deviceID", SystemInfo.deviceUniqueIdentifier),
            new StringParam<string>("deviceInfo", GetDeviceInfo()),
            new StringParam<string>("sceneInfo", GetSceneInfo()),
            new StringParam<string>("logError", "[ANONYMOUS] " + logString),
            new StringParam<string>("stackTrace", stackTrace),
            new StringParam<string>("requestLog", this.request_log),
            new StringParam<string>("jsonLog", this.json_log.Length > 200 ? this.json_log.Substring(0, 200) : this.json_log)
        );

        // Detaches DefaultError, and no other handler is added, so a failed report has no handler
        // here.
        req.OnError -= req.DefaultError;

        StartCoroutine(req.Connect());
    }

    public IEnumerator ShowErrorPopup(string logString, string stackTrace)
    {
        // isError stays set after a reported error, so later errors end here without a second
        // popup.
        if (this.isError)
            yield break;

        // Polls 28 times at 0.25 s, about 7 s. The coroutine ends as soon as input is not blocked,
        // and in the System scene it first reports and starts the long-boot check. Only an input
        // block that lasts the whole wait reaches the code below.
        for (int i = 0; i < 7 * 4; i++)
        {
            yield return new WaitForSeconds(0.25f);
            if (InputBlocker.Instance.IsBlocking == false)
            {
                if (Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.currentScene == Scene.System)
                {
                    AnonymousReport(logString, stackTrace);
                    StartCoroutine(ShowLongBootPopup(logString, stackTrace));
                }

                yield break;
            }
        }

        if (this.isError)
            yield break;

        // Set right after the wait, so other runs of this coroutine that are still waiting stop at
        // the check above.
        this.isError = true;

        // Null references outside System and Title are recovered instead of quitting: the code
        // reports, clears the connecting and input blocks, loads MyPage, clears the back stack and
        // unloads the other Unity scenes.
        if (logString.Contains("NullReferenceException") && SceneManager.Instance.currentScene != Scene.System && SceneManager.Instance.currentScene != Scene.Title)
        {
            bool isMyPage = SceneManager.Instance.currentScene == Scene.MyPage;

            AnonymousReport("[Go to MyPage]" + logString, stackTrace);
            ConnectingManager.Instance.ForceDeactivate();
            InputBlocker.Instance.ForceRelease();
            SceneManager.Instance.LoadScene(Scene.MyPage, null, false, false);
            SceneManager.Instance.ClearStack();
            // After each unload, i and numScene drop by one, so the same index is checked again
            // against a shorter count; with scenes [A, MyPage], A is unloaded at index 0, then
            // index 0 is checked again with count 1.
            for (int numScene = UnityEngine.SceneManagement.SceneManager.sceneCount, i = 0; i < numScene; i++)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name != "MyPage")
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i));
                    i--;
                    numScene--;
                }
            }

            // The OK message is shown only when the error happened on MyPage itself.
            if (isMyPage)
            {
                SimplePopup.OkMessageWindow("พบข้อผิดพลาดบางประการ กรุณาลองอีกครั้งหรือเริ่มเกมใหม่\nหากยังพบปัญหาโปรดติดต่อทีมงาน");
            }

            this.isError = false;
            yield break;
        }

        // For file I/O errors, the local resource path is appended to the reported text.
        if (stackTrace.Contains("System.IO"))
        {
            logString += " LocalFilePath: " + ResourceManager.Instance.LocalFilePath;
        }

        var req = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<ResErrorReport>(
            new StringParam<string>("deviceID", SystemInfo.deviceUniqueIdentifier),
            new StringParam<string>("deviceInfo", GetDeviceInfo()),
            new StringParam<string>("sceneInfo", GetSceneInfo()),
            new StringParam<string>("logError", logString),
            new StringParam<string>("stackTrace", stackTrace),
            new StringParam<string>("requestLog", this.request_log),
            new StringParam<string>("jsonLog", this.json_log.Length > 200 ? this.json_log.Substring(0, 200) : this.json_log)
        );

        // When the report fails, a popup shows the request's error message and quits on close.
        req.OnError -= req.DefaultError;
        req.OnError += (res) =>
        {
            Donuts.Common.SingletonMonoBehaviour<InputBlocker>.Instance.ForceRelease();

            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation("ขาดการเชื่อมต่อระหว่างอินเทอร์เน็ต\nเมื่อปิดหน้าต่างนี้\nเกมจะถูกปิดโดยอัตโนมัติ", 24);
                popup.AddBottomInformation("หมายเลขปัญหา: ไม่ทราบ\n(" + res.errorMessage + ")", TextAnchor.MiddleCenter, 0.8f);
                popup.OnClose += () =>
                {
                    Application.Quit();
                };
            }, PopUpAlphaType.Light);
        };

        req.OnSuccess += (NetworkModel.ResErrorReport res) =>
        {
            Donuts.Common.SingletonMonoBehaviour<InputBlocker>.Instance.ForceRelease();

            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation("พบปัญหาที่เกิดจากตัวเกม\nเมื่อปิดหน้าต่างนี้\nเกมจะรายงานถึงทีมงานและปิดเกมโดยอัตโนมัติ\nหากต้องการติดต่อทีมงานกรุณาแจ้งหมายเลขปัญหา", 24);

                // Stays -1 when the response is null, and that value is then shown and copied.
                long issueID = -1;
                if (res != null)
                {
                    issueID = res.issueID;
                }

                popup.AddBottomInformation("หมายเลขปัญหา: " + issueID, TextAnchor.MiddleCenter, 0.8f);
                // Copies the same issue text shown in the popup and confirms with a second popup;
                // closing the first popup quits.
                popup.AddOneButton("คัดลอกไปยังคลิปบอร์ด", () =>
                {
                    UniClipboard.SetText("หมายเลขปัญหา: " + issueID);

                    BasePopUp<SimplePopup>.CreateInstance(confirmCopyPopup =>
                    {
                        confirmCopyPopup.AddTopInformation("คัดลอกเรียบร้อย\nคุณสามารถส่งหมายเลขปัญหาให้ทีมงานได้");
                        confirmCopyPopup.AddOneButton("ตกลง", confirmCopyPopup.Hide);
                    }, PopUpAlphaType.Light);
                });
                popup.OnClose += () =>
                {
                    Application.Quit();
                };
            }, PopUpAlphaType.Light);
        };

        StartCoroutine(req.Connect());
    }

    public IEnumerator ShowLongBootPopup(string logString, string stackTrace)
    {
        // Skipped while isError is set or a long-boot popup is pending.
        if (this.isError || this.isLongBoot)
            yield break;

        // Waits 40 times 0.25 s, about 10 s, and gives up if input becomes blocked, isError is set
        // or the System scene is left.
        for (int i = 0; i < 10 * 4; i++)
        {
            yield return new WaitForSeconds(0.25f);
            if (InputBlocker.Instance.IsBlocking || this.isError || Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.currentScene != Scene.System)
            {
                yield break;
            }
        }

        if (this.isLongBoot)
            yield break;

        this.isLongBoot = true;

        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTopInformation("การเชื่อมต่อของคุณนานเกินไป\nคุณต้องการจะรายงานปัญหาและปิดเกมหรือไม่", 24);
            popup.AddOneButton("รายงานปัญหาและปิดเกม", () =>
            {
                // This report omits requestLog and jsonLog and prefixes logError; success quits at
                // once, and failure shows a popup that quits on close.
                var req = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<ResErrorReport>(
                    new StringParam<string>("deviceID", SystemInfo.deviceUniqueIdentifier),
                    new StringParam<string>("deviceInfo", GetDeviceInfo()),
                    new StringParam<string>("sceneInfo", GetSceneInfo()),
                    new StringParam<string>("logError", "[LONG BOOT] " + logString),
                    new StringParam<string>("stackTrace", stackTrace)
                );

                req.OnError -= req.DefaultError;
                req.OnError += (res) =>
                {
                    BasePopUp<SimplePopup>.CreateInstance(popup2 =>
                    {
                        popup2.AddTopInformation("รายงานไม่สำเร็จ\nเมื่อปิดหน้าต่างนี้\nเกมจะถูกปิดโดยอัตโนมัติ", 24);
                        popup2.OnClose += () =>
                        {
                            Application.Quit();
                        };
                    }, PopUpAlphaType.Light);
                };

                req.OnSuccess += (NetworkModel.ResErrorReport res) =>
                {
                    Application.Quit();
                };

                StartCoroutine(req.Connect());
            });
            // Closing the popup clears the flag and restarts the check, so the popup returns after
            // another 10 s while the System scene stays current and input is free.
            popup.OnClose += () =>
            {
                this.isLongBoot = false;
                StartCoroutine(ShowLongBootPopup(logString, stackTrace));
            };
        }, PopUpAlphaType.Light);
    }
}
