/*
 * Links and unlinks third-party sign-in providers on the current Firebase user and reports each
 * change to the game server. Start asks the server for a custom token and signs into Firebase with
 * it. Initialize then refreshes the provider list and wires the Facebook buttons. Syncing goes
 * from a confirmation popup to Facebook login, a Facebook credential, LinkWithCredentialAsync and
 * SuccessfulSync, which posts the provider type and user ID. Unsyncing goes from UnlinkAsync to
 * SuccessfulUnSync, which posts the provider type. Firebase continuations are handed to the main
 * thread through FirebaseManager before they touch the scene, and StartConnection/FinishConnection
 * bracket the link and unlink calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Donuts.View;
using Donuts.Network;
using Donuts.Scene;
using Facebook.Unity;
using Firebase;
using Firebase.Auth;


public class SNSSyncManager : SceneBase
{
    /// <summary>
    /// Firebase provider IDs as IUserInfo.ProviderId reports them. They key providerData, are
    /// passed to UnlinkAsync, and are turned into server numbers by GetSNSID.
    /// </summary>
    const string FacebookId = "facebook.com";
    const string TwitterId = "twitter.com";



    [Header("-----Facebook-----")]
    public HighlightButton FacebookBtn;
    public HighlightButton FacebookUnSyncBtn;
    public Text facebookText;

    [Header("-----Twitter-----")]
    public HighlightButton TwitterBtn;
    public HighlightButton TwitterUnSyncBtn;
    public Text twitterText;

    [Header("-----LINE-----")]
    public HighlightButton LINEBtn;

    [Header("-----SyncDetail-----")]
    public Image syncType;
    public Text syncText;
    public Text userName;

    /// <summary>
    /// The current user's linked providers, keyed by provider ID. SetSyncButton rebuilds it from
    /// scratch, and the per-provider UI setters and SuccessfulSync read it.
    /// </summary>
    Dictionary<string, IUserInfo> providerData = new Dictionary<string, IUserInfo>();

    protected override bool hasBackBtn { get { return false; } }

    protected override bool hasMyPageBtn { get { return false; } }

    protected override bool isOldDesign { get { return false; } }

    protected override bool hasTriangles { get { return false; } }


    // Use this for initialization
    public void Start()
    {
        // The rest of the screen waits for this token and a successful Firebase sign-in with it.
        // If the request errors or sign-in fails, Initialize never runs and the buttons get no
        // listeners.
        var req = makeSceneRequest<NetworkModel.ResSNSGetCustomToken>();
        req.OnSuccess += (res) =>
        {
            SignInFirebase(
                token: res.customToken,
                Callback: ()=> {
                    // Runs on the main thread, handed back from the sign-in task's continuation.
                    Initialize();
                    startTask();
                }
            );

        };
        req.OnError += (res) =>
        {
        };
        StartCoroutine(req.Connect());
    }

    /// <summary>
    /// Refreshes the button state before adding listeners. Listeners are added on every call, so a
    /// second call would make each click run its handler twice.
    /// </summary>
    void Initialize()
    {
        SetSyncButton();
        FacebookBtn.onClick.AddListener(() =>
        {
            SyncFackBook();
        });
        FacebookUnSyncBtn.onClick.AddListener(() =>
        {
            UnSyncSNS(FacebookId);
        });
    }

    /// <summary>
    /// Refreshes providerData first so that the newly linked provider is there when its UserId is
    /// read; without the refresh the indexer would throw KeyNotFoundException. The server request
    /// and the popup start together, so the popup does not wait for the reply. Example: FacebookId
    /// is sent as provider_type 0.
    /// </summary>
    void SuccessfulSync(string providerIdString)
    {
        SetSyncButton();

        int ID = GetSNSID(providerIdString);

        var request = makeSceneRequest<NetworkModel.ResSNSSync>(
            new StringParam<int>("provider_type", ID),
            new StringParam<string>("provider_id", providerData[providerIdString].UserId)
        );
        StartCoroutine(request.Connect());

        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation("ซิงค์ข้อมูลเรียบร้อย");
            popup.AddButton(MessageID.ButtonLabelOK, () => { });
        });
    }

    /// <summary>
    /// Refreshing first drops the unlinked provider, so the UI flips back to the unsynced text.
    /// Only provider_type is sent, for example 0 for Facebook, and the popup does not wait for the
    /// server.
    /// </summary>
    void SuccessfulUnSync(string providerIdString)
    {
        SetSyncButton();

        int ID = GetSNSID(providerIdString);

        var request = makeSceneRequest<NetworkModel.ResSNSDelete>(
            new StringParam<int>("provider_type", ID)
        );
        StartCoroutine(request.Connect());

        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation("ได้ยกเลิกการผูกไอดีแล้ว");
            popup.AddButton(MessageID.ButtonLabelOK, () => { });
        });
    }

    /// <summary>
    /// Maps a provider ID to the number the server requests carry: FacebookId gives 0 and TwitterId
    /// gives 2. Any other string, null included, falls through and returns -1.
    /// </summary>
    static int GetSNSID(string providerIdString)
    {
        int ID = -1;
        switch (providerIdString)
        {
            case (FacebookId):
                ID = 0;
                break;
            case (TwitterId):
                ID = 2;
                break;
        }
        return ID;
    }

    /// <summary>
    /// Only builds a yes/no confirmation popup; the actual unlinking goes through UnSyncSNS, which
    /// Initialize wires to the Facebook unsync button.
    /// </summary>
    public void UnSyncID()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation("ยกเลิกการผูกบัญชี");
            popup.AddBottomInformation("คุณต้องการยกเลิกการผูกบัญชีหรือไม่ \u200B\u200B\u200B?");
            popup.AddButton(MessageID.ButtonLabelYes, () => {  }, MessageID.ButtonLabelNo);
        });
    }

    /// <summary>
    /// Needs a signed-in Firebase user, because CurrentUser is used without a null check; its
    /// callers run only after sign-in, link or unlink has succeeded. Dictionary.Add throws if
    /// ProviderData lists the same ProviderId twice.
    /// </summary>
    void SetSyncButton()
    {
        providerData.Clear();
        var user = FirebaseAuth.DefaultInstance.CurrentUser;
        foreach (IUserInfo userInfo in user.ProviderData)
        {
            providerData.Add(userInfo.ProviderId, userInfo);
            Debug.Log(userInfo.ProviderId);
            Debug.Log(userInfo.DisplayName);
        }
        SetSyncFB(FacebookId);
        SetSyncTwitter(TwitterId);
    }

    /// <summary>
    /// Exactly one of the two Facebook buttons is active. When facebook.com is present, the unsync
    /// button shows along with that provider's DisplayName; otherwise the sync button shows with
    /// the not-connected text.
    /// </summary>
    void SetSyncFB(string socialName)
    {
        bool isSync = providerData.ContainsKey(socialName);
        FacebookBtn.gameObject.SetActive(!isSync);
        FacebookUnSyncBtn.gameObject.SetActive(isSync);
        facebookText.text = (!isSync) ? "ยังไม่ได้เชื่อมต่อไอดี" : providerData[socialName].DisplayName;
    }

    /// <summary>
    /// Same toggle as SetSyncFB, applied to the Twitter widgets and keyed by twitter.com.
    /// </summary>
    void SetSyncTwitter(string socialName)
    {
        bool isSync = providerData.ContainsKey(socialName);
        TwitterBtn.gameObject.SetActive(!isSync);
        TwitterUnSyncBtn.gameObject.SetActive(isSync);
        twitterText.text = (!isSync) ? "ยังไม่ได้เชื่อมต่อไอดี" : providerData[socialName].DisplayName;
    }

    /// <summary>
    /// Shows the connecting indicator and blocks input. FinishConnection undoes both, and every
    /// success and failure branch of the link and unlink continuations calls it.
    /// </summary>
    public void StartConnection()
    {
        ConnectingManager.Instance.Activate();
        InputBlocker.Instance.Block();
    }

    public void FinishConnection()
    {
        ConnectingManager.Instance.ForceDeactivate();
        InputBlocker.Instance.ForceRelease();
    }

    /// <summary>
    /// Popup with one message and an OK button whose handler does nothing; it serves the failure
    /// messages of the link and unlink paths.
    /// </summary>
    void CreatePopup(string message)
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(message);
            popup.AddButton(MessageID.ButtonLabelOK, () => { });
        });
    }



    /// <summary>
    /// Unlinks the given provider ID from the current Firebase user. With no user signed in, it
    /// fetches a fresh custom token, signs in and calls itself again, so the retry reaches the
    /// unlink branch only once sign-in has set CurrentUser.
    /// </summary>
    void UnSyncSNS(string provider)
    {
        var user = FirebaseAuth.DefaultInstance.CurrentUser;
        if (user != null)
        {
            StartConnection();
            // ContinueWith runs off the main thread; what it does with the screen is handed back to it.
            user.UnlinkAsync(provider).ContinueWith(task => FirebaseManager.Instance.RunOnMainThread(() => {
                // Canceled and faulted unlinks share one failure popup. FinishConnection runs here
                // as well, so the indicator and blocker come down on failure too.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("UnlinkAsync encountered an error: " + task.Exception);
                    CreatePopup("การเชื่อมต่อล้มเหลว");
                    FinishConnection();
                    return;
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
                Debug.LogFormat("Credentials successfully unlinked from user: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);
                SuccessfulUnSync(provider);
                FinishConnection();
            }));
        }
        else
        {
            var req = makeSceneRequest<NetworkModel.ResSNSGetCustomToken>();
            req.OnSuccess += (res) =>
            {
                SignInFirebase(
                    token: res.customToken,
                    Callback: ()=> { UnSyncSNS(provider); }
                );
            };
            req.OnError += (res) =>
            {
            };
            StartCoroutine(req.Connect());
        }
        
    }


    /// <summary>
    /// Signs into Firebase with a server-issued custom token and runs Callback on the main thread
    /// only on success, before FinishConnection. Cancel and fault are checked separately, but each
    /// one only logs and calls FinishConnection, so Callback never runs.
    /// </summary>
    void SignInFirebase(string token, System.Action Callback = null)
    {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;

        auth.SignInWithCustomTokenAsync(token).ContinueWith(task => FirebaseManager.Instance.RunOnMainThread(() => {
            if (task.IsCanceled)
            {
                Debug.LogError("SignInWithCustomAsync was canceled.");
                FinishConnection();
                return;
            }
            if (task.IsFaulted)
            {
                Debug.LogError("SignInWithCustomlAsync encountered an error: " + task.Exception);
                FinishConnection();
                return;
            }

            FirebaseUser user = task.Result;
            Debug.LogFormat("User signed in successfully: {0} ({1})",
                user.DisplayName, user.UserId);
            Debug.Log(user.UserId);
            if (Callback != null) { Callback(); }
            FinishConnection();
        }));

    }


    //-------- SYNC -----------

    public void SyncFackBook()
    {
        // Asks for confirmation first. On Yes it logs out of Facebook and, if the SDK then reports
        // no session, asks for the public_profile and user_friends permissions with SyncFBCallback
        // as the result handler.
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation("ยืนยันการซิงค์ข้อมูล Facebook อีกครั้ง");
            popup.AddBottomInformation("ถ้าบัญชี Facebook นี้เคยผูกกับบัญชีอื่นอยู่แล้ว\n จะไม่สามารถผูกร่วมกับบัญชีอื่นอีกได้");
            popup.AddButton(MessageID.ButtonLabelYes, () => {
                FB.LogOut();
                List<string> permissions = new List<string>() { "public_profile", "user_friends" };
                if (!FB.IsLoggedIn)
                {
                    FB.LogInWithReadPermissions(permissions, SyncFBCallback);
                }
            }, MessageID.ButtonLabelNo);
        });
    }

    /// <summary>
    /// A login error shows the Facebook login failure popup and stops there. Otherwise, only while
    /// the SDK reports a session, the current access token string becomes a Firebase Facebook
    /// credential that is passed on for linking. A login with no error and no session does nothing.
    /// </summary>
    private void SyncFBCallback(ILoginResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            BasePopUp<SimplePopup>.CreateInstance((popup) =>
            {
                popup.AddTitle(null);
                popup.AddTopInformation("การล็อกอินเฟสบุ๊คเกิดความผิดพลาด");
                popup.AddButton(MessageID.ButtonLabelOK, () => { });
            });
            return;
        }
        if (FB.IsLoggedIn)
        {
            InputBlocker.Instance.Block();
            // AccessToken class will have session details
            AccessToken aToken = AccessToken.CurrentAccessToken;
            Credential credential = FacebookAuthProvider.GetCredential(aToken.TokenString);
            LinkProviderFirebaseWithCredentialCB(credential);
            InputBlocker.Instance.Release();
        }
    }

    /// <summary>
    /// Links the credential to the current Firebase user. With no user present, it signs in through
    /// a server custom token and then retries with the same credential. On success it passes
    /// FacebookId to SuccessfulSync whatever provider the credential is for.
    /// </summary>
    void LinkProviderFirebaseWithCredentialCB(Credential credential)
    {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        if (auth.CurrentUser != null)
        {
            StartConnection();
            auth.CurrentUser.LinkWithCredentialAsync(credential).ContinueWith(task => FirebaseManager.Instance.RunOnMainThread(() => {
                if (task.IsCanceled)
                {

                    Debug.LogError("LinkWithCredentialAsync was canceled.");
                    CreatePopup("การเชื่อมต่อล้มเหลว");
                    FinishConnection();
                    return;
                }

                if (task.IsFaulted)
                {
                    Debug.LogError("LinkWithCredentialAsync encountered an error: " + task.Exception);
                    // The first inner exception picks the message: an ErrorCode equal to
                    // AuthError.Failure gets its own popup text, and any other code gets the
                    // generic connection failure popup.
                    var e = (FirebaseException)task.Exception.InnerExceptions[0];
                    if (e.ErrorCode == (int)AuthError.Failure)
                    {
                        CreatePopup("ไอดีนี้ได้ถูกซิงค์กับบัญชีอื่นแล้ว");
                    }
                    else
                    {
                        CreatePopup("การเชื่อมต่อล้มเหลว");
                    }
                    FinishConnection();
                    return;
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
                Debug.LogFormat("Credentials successfully linked to Firebase user: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);
                SuccessfulSync(FacebookId);
                FinishConnection();
            }));
        }
        else
        {
            // With no signed-in user, fetches a new token and signs in first, as UnSyncSNS does.
            var req = makeSceneRequest<NetworkModel.ResSNSGetCustomToken>();
            req.OnSuccess += (res) =>
            {
                SignInFirebase(
                    token: res.customToken,
                    Callback: () => { LinkProviderFirebaseWithCredentialCB(credential); }
                );
            };
            StartCoroutine(req.Connect());
        }
    }



}
