/*
 * Runs the title screen. Start restores any saved identity into the API client, applies title art
 * that is live right now, and wires the SNS buttons. Pressing start checks required resources,
 * then either runs first-time setup or logs in. New setup, ID/password transfer and SNS transfer
 * share one pattern: clear the UUID, call a first endpoint, install the UUID decrypted from its
 * reply, confirm with a second request, then persist through saveID, which starts login. Login
 * either calls OnLoginComplete directly or activates startAnime; OnLoginComplete signs into
 * Firebase and hands off to my page or the tutorial. Failed transfer requests call setUUID to put
 * the saved identity back.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Facebook.Unity;
using Firebase.Auth;
using System.Linq;


public class TitleManager : SceneBase
{

    /// <summary>
    /// Error code the login endpoint returns when it wants local revision keys dropped and a fresh
    /// account set up; connectLogin intercepts it before default error handling.
    /// </summary>
    private const int DeleteSaveDataErrorCode = 999999999;
    private const float MoveTime = 0.5f;

    protected override bool isOldDesign
    {
        get { return false; }
    }

    protected override bool isAnimationScene
    {
        get { return true; }
    }

    protected override BgmID bgm
    {
        get { return BgmID.Title; }
    }

    protected override string bgmByName
    {
        // Uses the Bgm of the title replacement that Start found, or the base scene's default
        // while master is null.
        get { return master == null ? base.bgmByName : master.Bgm; }
    }

    /// <summary>
    /// Starts true in Start and turns false only when setUUID finds a stored identity; StartGame
    /// and TitleMenu.SetButton both branch on it.
    /// </summary>
    public bool IsNew { get; private set; }

    [SerializeField]
    private RawImage background;
    [SerializeField]
    private RawImage logo;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button menuButton;
    [SerializeField]
    private UIFader fill;
    [SerializeField]
    private Text versionText;
    [SerializeField]
    private GameObject startAnime;
    [SerializeField]
    private TitleMenu menu;
    [SerializeField]
    private CanvasRenderer tapToStart;

    private ApiClient api = SingletonBase<ApiClient>.Instance;
    private SaveData saveData;
    private TitleReplaceMaster master;

    [SerializeField]
    private MenuBase SNSMenu;
    [SerializeField]
    private SocialNetworkManager snsManager;
    /// <summary>
    /// Sent as provider_type when an SNS transfer completes; stays -1 until a Facebook-based
    /// Firebase sign-in succeeds and sets it to 0.
    /// </summary>
    private int providerType = -1;

    /// <summary>
    /// With MoveTime, OnFadeComplete slides the menu button 428 units left over half a second.
    /// </summary>
    private readonly Vector3 ButtonMove = 428.0f * Vector3.right;


    private void Start()
    {
        IsNew = true;

        var url = "prj7th@http://api.game.example//";
        Debug.LogWarning(url);
        // saveData must exist before setUUID runs just below, because setUUID reads the stored
        // UUID and user ID from it.
        saveData = new SaveData(url);

        versionText.text = "Ver." + Utility.GetVersionString();
        fill.StartFade();

        // セーブされていたら引き継ぎ
        setUUID();

        if (TitleReplaceMaster.HasTable())
        {
            var now = Utility.GetUnixTime();
            // Matches only when now lies strictly inside the window: with StartTime 100 and
            // EndTime 200, now 150 matches, but 100 or 200 does not. With no match, master stays
            // null and the default art and BGM remain.
            master = TitleReplaceMaster.Find(m => m.StartTime < now && m.EndTime > now);
            if (master != null)
            {
                // The textures are queued on initTask and assigned in the callbacks when each load
                // finishes, not immediately.
                initTask.EnqueueLoadTexture(master.Image, tex => background.texture = tex);
                if (!string.IsNullOrEmpty(master.Logo))
                {
                    initTask.EnqueueLoadTexture(master.Logo, tex =>
                    {
                        logo.texture = tex;
                        // SetNativeSize resizes the logo to the loaded texture's pixel size.
                        logo.SetNativeSize();
                    });
                }
            }
        }

        startTask(InitialSNSButton);
    }

    /// <summary>
    /// Needs both a non-empty UUID and a nonzero user ID; otherwise it changes nothing. The
    /// transfer paths also call it after a failure, to restore the identity that RemoveUUID
    /// cleared.
    /// </summary>
    private void setUUID()
    {
        if (!string.IsNullOrEmpty(saveData.UUID) && saveData.UserID != 0)
        {
            api.SetUUID(saveData.UUID);
            api.UserId = saveData.UserID;
            IsNew = false;
        }
    }

    /// <summary>
    /// Listeners are added rather than replaced, so every call attaches another set to the start
    /// and menu buttons.
    /// </summary>
    public void OnFadeComplete()
    {
        TouchSwipeEffect.Instance.Show();

        startButton.AddTapSE();
        startButton.onClick.AddListener(() =>
        {
            toggleTapToStart(false);
            StartGame();
        });

        // MoveAdd moves relative to the current position, so the slide lands 428 units left of
        // wherever the button starts.
        iTween.MoveAdd(menuButton.gameObject, -ButtonMove, MoveTime);
        menuButton.onClick.AddListener(menu.Show);
        menuButton.AddTapSE();

        menu.SetButton();
    }

    /// <summary>
    /// Removing the start listeners keeps a second tap from starting another load. If the scene
    /// load is aborted, OnAbortLoad adds a retry listener and shows tap-to-start again.
    /// </summary>
    public void GoMypage()
    {
        startButton.onClick.RemoveAllListeners();
        SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += () =>
        {
            startButton.onClick.AddListener(() =>
            {
                GoMypage();
                toggleTapToStart(false);
            });
            toggleTapToStart(true);
        };

        // A running tutorial takes the tutorial path instead of loading my page.
        if (SingletonBase<TutorialManager>.Instance.InTutorial)
        {
            SingletonBase<TutorialManager>.Instance.StartTutorial();
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage, hasInterval: false, forceReload: false);
        }
    }

    public void StartGame()
    {
        var resource = SingletonMonoBehaviour<ResourceManager>.Instance;
        string[] CheckFiles =
        {
            "bg_01.jpg",
            "bgm_003.acb",
            "SE.acb",
        };
        // Runs only when Revision > 0, and one missing file is enough. After OK, Revision becomes
        // 0, so the recursive StartGame skips this check and continues.
        if (resource.Revision > 0 && CheckFiles.Any<string>(file => !resource.FileExists(file)))
        {
            // 1つでも存在しなければ強制アセットバンドル更新
            SimplePopup.OkMessageWindow(MessageID.RepairResources, () => {
                resource.Revision = 0;
                StartGame();
            });
            return;
        }

        if (IsNew)
        {
            // 新規セットアップ
            ConnectNew();
        }
        else
        {
            // Existing users pass through the purchase check, with connectLogin given as the
            // continuation.
            SingletonMonoBehaviour<PurchaseCheckManager>.Instance.CheckTransacation(connectLogin, null);
        }
    }

    private void toggleTapToStart(bool isAvailable)
    {
        const float FlashDuration = 0.5f;
        // Enabling stops every coroutine on this component before forcing full alpha, so a fade in
        // progress cannot keep lowering it.
        if (isAvailable)
        {
            StopAllCoroutines();
            tapToStart.SetAlpha(1.0f);
        }
        else
        {
            // Fades from the current alpha rather than from 1, so a label that is already partly
            // faded continues smoothly to 0.
            var param = new CanvasRendererFadeConfig(tapToStart.GetAlpha(), 0.0f, FlashDuration, this);
            tapToStart.FadeAlpha(param);
        }
    }


    private void connectLogin()
    {
        menu.Hide();
        SNSMenu.Hide();

        // Until inspection has been checked, login defers by handing itself to InspectionCheck and
        // returns without blocking input.
        if (!api.InspectionChecked)
        {
            api.InspectionCheck(connectLogin);
            return;
        }

        InputBlocker.Instance.Block();

        // Random.Range with int arguments excludes the maximum, so the default is vo_mt_001
        // through vo_mt_019. A replacement's Voice overrides it: "a,b" picks a or b.
        string voiceFile = "vo_mt_" + UnityEngine.Random.Range(1, 20).ToString("000");
        if (master != null)
        {
            string[] splitTxt = master.Voice.Split(',');
            voiceFile = splitTxt[UnityEngine.Random.Range(0, splitTxt.Length)];
        }

        var req = api.MakeRequest<NetworkModel.ResLogin>();
        // The connecting indicator stays up while the voice plays. Afterwards, an already active
        // startAnime goes straight to OnLoginComplete; otherwise startAnime is only activated
        // here.
        req.OnSuccess += (res) =>
        {
            SingletonMonoBehaviour<ConnectingManager>.Instance.Activate();

            SoundManager.Instance.PlayVoice(voiceFile, () =>
            {
                SingletonMonoBehaviour<ConnectingManager>.Instance.Deactivate();
                if (startAnime.activeSelf)
                {
                    OnLoginComplete();
                }
                else
                {
                    startAnime.SetActive(true);
                }
            });
        };
        // The default handler is detached so the delete-request code can be caught; every other
        // error still gets it, and tap-to-start comes back.
        req.OnError -= req.DefaultError;
        req.OnError += e =>
        {
            // The server asked for local data to be dropped: both revision keys are removed and
            // first-time setup runs in place of login.
            if (e.errorCode == DeleteSaveDataErrorCode)
            {
                // APIからのデータ削除要求
                SaveManager.DeleteKey(SaveKey.rev);
                SaveManager.DeleteKey(SaveKey.tutorialrev);
                ConnectNew();
            }
            else
            {
                req.DefaultError(e);
                toggleTapToStart(true);
            }
        };
        req.OnFinish += res =>
        {
            // A null response means nothing is built. Otherwise the player is created from the
            // response and saveData, and analytics and notifications are registered.
            if (res != null)
            {
                SingletonBase<Player>.Instance.Create(res, saveData);
                Analytics.SetUserId(res.userStatus.userId.ToString());
                SingletonMonoBehaviour<NotificationManager>.Instance.RegisterToken();
            }
        };

        StartCoroutine(req.Connect());
    }

    /// <summary>
    /// Requests a custom token and signs into Firebase with it. Only after that sign-in are input
    /// released, the SE cue sheet loaded and GoMypage queued. Errors get an empty handler, so a
    /// failed token request leaves input blocked.
    /// </summary>
    public void OnLoginComplete()
    {
        var req = makeSceneRequest<NetworkModel.ResSNSGetCustomToken>();
        req.OnSuccess += res =>
        {
            SingletonMonoBehaviour<FirebaseManager>.Instance.SignInFirebaseWithCustomTokenCB(res.customToken, () => {
                InputBlocker.Instance.Release();
                SoundManager.Instance.LoadCue(CueSheet.SE);
                var handler = new TitleResumeManager();
                handler.Enqueue(GoMypage);
                handler.Start();
            });
        };

        // エラーはハンドリングしない。
        req.OnError += (res) =>
        {
        };
        StartCoroutine(req.Connect());

        // tutorialCharacterを初期化 //
        if (PlayerPrefs.GetInt("tutorialCharacter") == 0)
        {
            PlayerPrefs.SetInt("tutorialCharacter", 40);
        }
    }

    public void ConnectNew()
    {
        if (!api.InspectionChecked)
        {
            api.InspectionCheck(ConnectNew);
            return;
        }

        InputBlocker.Instance.Block();
        // The UUID is cleared first, so the setup request goes out without the old identity.
        api.RemoveUUID();

        // uuidを仮登録した状態でアクセス
        var req = api.MakeRequest<NetworkModel.ResFirstSetup>();
        req.OnSuccess += res =>
        {
            // 正式なuuidを登録
            api.SetUUID(saveData.DecryptUUID(res.eud, res.ivs));

            // 正式uuidを登録した状態で完了応答通知を送信
            var req2 = api.MakeRequest<NetworkModel.ResSetupComp>(new StringParam<long>("tpid", res.tpid));
            // Only a confirmed setup wipes local save data, persists the new ID and marks the
            // tutorial value; saveID then starts login.
            req2.OnSuccess += compRes =>
            {
                SaveManager.ClearForNewData();
                saveID(res.tpid, res.eud, res.ivs);
                PlayerPrefs.SetInt("tutorialCharacter", 40);
            };
            StartCoroutine(req2.Connect());
        };
        // If the first request fails, setUUID puts back the saved identity that RemoveUUID
        // cleared.
        req.OnError += e => setUUID();
        StartCoroutine(req.Connect());
    }


    public void ConnectInherit(string id, string password)
    {
        if (!api.InspectionChecked)
        {
            // The retry lambda captures id and password, so the deferred call resends the same
            // credentials.
            api.InspectionCheck(() => ConnectInherit(id, password));
            return;
        }

        InputBlocker.Instance.Block();
        api.RemoveUUID();

        // uuidを仮登録した状態でアクセス
        var req = api.MakeRequest<NetworkModel.ResFirstInheriting>(new StringParam<string>("id", id),
                                                                   new StringParam<string>("password", password));
        req.OnSuccess += res =>
        {
            // 正式なuuidを登録
            api.SetUUID(saveData.DecryptUUID(res.eud, res.ivs));

            // 正式uuidを登録した状態で完了応答通知を送信
            var req2 = api.MakeRequest<NetworkModel.ResInheritingComp>(
                new StringParam<long>("tpid", res.pid),
                new StringParam<long>("requestId", res.requestId));
            // The server returns pid, sent under the tpid key, plus a requestId that both go into
            // the completion request.
            req2.OnSuccess += compRes =>
            {
                saveID(res.pid, res.eud, res.ivs);

                // 進行中ステージの復帰状態を解除
                SaveManager.DeleteKey(SaveKey.liveStageStatus);
            };
            req2.OnError += e => setUUID();
            StartCoroutine(req2.Connect());
        };
        req.OnError += e => setUUID();
        StartCoroutine(req.Connect());
    }

    /// <summary>
    /// Persists the identity and sets the API user ID before connectLogin runs, because login uses
    /// both.
    /// </summary>
    private void saveID(long pid, string uuid, string iv)
    {
        saveData.Save((int)pid, uuid, iv);
        api.UserId = pid;
        connectLogin();
        InputBlocker.Instance.Release();
    }


    #region SNS_Method

    private void InitialSNSButton()
    {
        // Facebook starts the Facebook-to-Firebase chain; cancel just hides the SNS menu.
        snsManager.FacebookBtn.onClick.AddListener(connectLoginFB);
        snsManager.CancelButton.onClick.AddListener(SNSMenu.Hide);
    }

    // <------FB引継ぎ------> //
    public void connectLoginFB()
    {
        // Logs out first and starts a poll that re-checks every 0.1 s while FB.IsLoggedIn. Login
        // is only requested if the session already reads as logged out at this moment.
        FB.LogOut();
        StartCoroutine(CheckForSuccussfulLogout());

        var perms = new List<string>() { "public_profile", "user_friends" };
        if (!FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(perms, this.LoginGamebyFBCallback);
        }
    }

    private void LoginGamebyFBCallback(ILoginResult result)
    {
        // A login error shows a fixed message with an OK button and returns before the input
        // release at the end.
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            BasePopUp<SimplePopup>.CreateInstance((popup) =>
            {
                popup.AddTitle(null);
                popup.AddTopInformation("การล็อกอิน Facebook เกิดความผิดพลาด", 24);
                popup.AddButton(MessageID.ButtonLabelOK, () =>
                {
                });
            }, PopUpAlphaType.Light);
            return;
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;

                // An unchecked inspection restarts the whole Facebook flow through connectLoginFB
                // once it is checked.
                if (!api.InspectionChecked)
                {
                    api.InspectionCheck(connectLoginFB);
                    return;
                }
                
                var credential = FacebookAuthProvider.GetCredential(accessToken.TokenString);
                // CheckUserID and providerType run only after the Facebook credential signs into
                // Firebase.
                SingletonMonoBehaviour<FirebaseManager>.Instance.SignInFirebaseWithCredentialCB(credential,
                    () =>
                    {
                        CheckUserID();
                        providerType = 0;
                    });
            }
            else
            {
                BasePopUp<SimplePopup>.CreateInstance((popup) =>
                {
                    popup.AddTitle(null);
                    popup.AddTopInformation("คุณยังไม่ได้ล็อกอิน Facebook", 24);
                    popup.AddButton(MessageID.ButtonLabelOK, () =>
                    {
                    });
                }, PopUpAlphaType.Light);
            }
        }
        InputBlocker.Instance.Release();
    }

    private void showReLoginFbPopUp()
    {
        // Yes restarts connectLoginFB from the logout step; No only closes the popup.
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation("การล็อกอินเกิดความผิดพลาด", 24);
            popup.AddBottomInformation("คุณต้องการล็อกอินใหม่หรือไม่ ?", TextAnchor.MiddleLeft, 0.8f);
            popup.AddButton(MessageID.ButtonLabelYes, () =>
            {
                connectLoginFB();
            }, MessageID.ButtonLabelNo, null);

        }, PopUpAlphaType.Light);
    }

    /// <summary>
    /// Keeps rescheduling itself every 0.1 s until FB.IsLoggedIn turns false.
    /// </summary>
    private IEnumerator CheckForSuccussfulLogout()
    {
        if (FB.IsLoggedIn)
        {
            yield return new WaitForSeconds(.1f);
            StartCoroutine(CheckForSuccussfulLogout());
        }
    }

    /// <summary>
    /// Forces a token refresh, clears the UUID and asks the server whether an account exists for
    /// the token. A match shows the user and wires OK to ConnectSNS; otherwise an alert shows and
    /// OK is disabled. Every outcome that reaches the server calls setUUID to restore the saved
    /// identity.
    /// </summary>
    public void CheckUserID()
    {
        SingletonMonoBehaviour<FirebaseManager>.Instance.StartConnection();
        string token = String.Empty;
        // Passing true forces a token refresh. The continuation hands its work back to the main thread.
        SingletonMonoBehaviour<FirebaseManager>.Instance.GetCurrentUser().TokenAsync(true).ContinueWith(task => SingletonMonoBehaviour<FirebaseManager>.Instance.RunOnMainThread(() => {
            if (task.IsCanceled)
            {
                Debug.LogError("GetToken was successed.");
                SingletonMonoBehaviour<FirebaseManager>.Instance.FinishConnection();
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError("GetToken encountered an error: " + task.Exception);
                SingletonMonoBehaviour<FirebaseManager>.Instance.FinishConnection();
                return;
            }

            token = task.Result;

            api.RemoveUUID();
            var req = api.MakeRequest<NetworkModel.ResSNSGetUser>(new StringParam<string>("id_token", token));
            // FinishConnection runs once the request is built, before it is sent.
            SingletonMonoBehaviour<FirebaseManager>.Instance.FinishConnection();
            req.OnSuccess += (res) =>
            {
                // 入力されたトークン情報からpidが返ってきた場合
                if (res.result == true)
                {
                    snsManager.SetUserInfo(res.userCode, res.userName);
                    snsManager.OKButton.interactable = true;
                    // Old OK listeners are removed each time, so repeated checks never stack
                    // ConnectSNS calls.
                    snsManager.OKButton.onClick.RemoveAllListeners();
                    snsManager.OKButton.onClick.AddListener(ConnectSNS);
                    setUUID();
                }
                else
                {
                    snsManager.ShowAlertText();
                    snsManager.OKButton.interactable = false;
                    snsManager.OKButton.onClick.RemoveAllListeners();
                    setUUID();
                }
            };
            req.OnError += (e) =>
            {
                setUUID();
            };
            StartCoroutine(req.Connect());
        }));
    }

    public void ConnectSNS()
    {
        // 起動時にインスペクションをチェックをしていない場合は通す
        if (!api.InspectionChecked)
        {
            api.InspectionCheck(()=>ConnectSNS());
            return;
        }

        // Input stays blocked until saveID releases it; failures only call setUUID.
        InputBlocker.Instance.Block();
        api.RemoveUUID();

        SingletonMonoBehaviour<FirebaseManager>.Instance.StartConnection();
        string token = String.Empty;
        SingletonMonoBehaviour<FirebaseManager>.Instance.GetCurrentUser().TokenAsync(true).ContinueWith(task => SingletonMonoBehaviour<FirebaseManager>.Instance.RunOnMainThread(() => {
            if (task.IsCanceled)
            {
                Debug.LogError("GetToken was successed.");
                SingletonMonoBehaviour<FirebaseManager>.Instance.FinishConnection();
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError("GetToken encountered an error: " + task.Exception);
                SingletonMonoBehaviour<FirebaseManager>.Instance.FinishConnection();
                return;
            }

            token = task.Result;

            var req = api.MakeRequest<NetworkModel.ResSNSTransferSetup>(new StringParam<string>("id_token", token));
            req.OnSuccess += (res) =>
            {
                api.SetUUID(saveData.DecryptUUID(res.eud, res.ivs));
                // providerType is whatever the Facebook callback set: 0 after a successful
                // sign-in, otherwise still -1.
                var req2 = api.MakeRequest<NetworkModel.ResSNSTransferComplete>(new StringParam<long>("user_id", res.pid),
                                                                                new StringParam<int>("provider_type", providerType));
                req2.OnSuccess += compRes =>
                {
                    saveID(res.pid, res.eud, res.ivs);

                    // 進行中ステージの復帰状態を解除
                    SaveManager.DeleteKey(SaveKey.liveStageStatus);
                };
                req2.OnError += (e) =>
                {
                    setUUID();
                };
                StartCoroutine(req2.Connect());
            };
            req.OnError += (e) =>
            {
                setUUID();
            };
            StartCoroutine(req.Connect());
        }));
    }
    #endregion //SNS_Method
}
