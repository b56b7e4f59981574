/*
 * Links the signed-in Firebase user to a Facebook account. Awake initializes the Facebook SDK or,
 * if it is already initialized, records an app activation. SyncFackBook shows a confirmation popup
 * and stores an optional callback. Confirming logs out and then logs in with read permissions.
 * SyncFBCallback turns the access token into a Firebase credential, links it, and on success runs
 * the stored callback back on the main thread.
 */
using System;
using System.Collections.Generic;
using Firebase.Auth;
using Facebook.Unity;
using UnityEngine;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class FacebookManager : MonoBehaviour
{
  /// <summary>
  /// Set by SyncFackBook and kept until replaced; a null argument leaves any earlier callback in
  /// place.
  /// </summary>
  private Action fbCallBack;
  ApiClient api = SingletonBase<ApiClient>.Instance;

  private void Awake()
  {
    if (!Facebook.Unity.FB.IsInitialized)
    {
      // Initialize the Facebook SDK
      Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
    }
    else
    {
      // Already initialized, signal an app activation App Event
      Facebook.Unity.FB.ActivateApp();
    }
  }

  private void InitCallback()
  {
    if (Facebook.Unity.FB.IsInitialized)
    {
      // Signal an app activation App Event
      Facebook.Unity.FB.ActivateApp();
    }
    else
    {
      Debug.Log("Failed to Initialize the Facebook SDK");
    }
  }

  private void OnHideUnity(bool isGameShown)
  {
    if (!isGameShown)
    {
      // Pause the game - we want to stop the game when Unity doesn't have focus
      Time.timeScale = 0;
    }
    else
    {
      // Resume the game - we're getting focus again
      Time.timeScale = 1;
    }
  }

  public Credential GetFacebookToken()
  {
    Credential fbCredential = null;

    Logout();

    return fbCredential;

  }

  public void SyncFackBook(Action firebaseCallback = null)
  {
    BasePopUp<SimplePopup>.CreateInstance(popup => {
      popup.AddTitle();
      popup.AddTopInformation("ยืนยันการซิงค์ข้อมูล Facebook อีกครั้ง", 24, HelpHintID.None, true);
      popup.AddBottomInformation("ถ้าบัญชี Facebook นี้เคยผูกกับบัญชีอื่นอยู่แล้ว\n จะไม่สามารถผูกร่วมกับบัญชีอื่นอีกได้");
      popup.AddButton(MessageID.ButtonLabelYes, () => {
        Logout();
        Login();

      }, MessageID.ButtonLabelNo);
    });

    // Stored for SyncFBCallback, which runs it only after a successful link.
    if (firebaseCallback != null)
      fbCallBack = firebaseCallback;
  }

  public void Login()
  {
    List<string> permissions = new List<string>();
    permissions.Add("public_profile");
    permissions.Add("user_friends");
    // Skipped when already logged in, so no login callback fires in that case.
    if (!FB.IsLoggedIn)
    {
      FB.LogInWithReadPermissions(permissions, SyncFBCallback);
    }
  }

  public void Logout()
  {
    // Only a logged-in session is logged out and then polled.
    if (FB.IsLoggedIn)
    {
      FB.LogOut();
      StartCoroutine(CheckForSuccussfulLogout());
    }
  }

  public void Share()
  {
    FB.ShareLink(
            new Uri("http://share.example/"),
            "Test Tokyo Seven Sisters Share",
            "Share Link OK",
            new Uri("http://share.example/img/appstore/screen1_3.5.jpg"));
  }

  /// <summary>
  /// While the SDK still reports a login, it waits 0.1 seconds and starts a fresh copy of itself;
  /// it ends once no login is reported.
  /// </summary>
  System.Collections.IEnumerator CheckForSuccussfulLogout()
  {
    if (FB.IsLoggedIn)
    {
      yield return new WaitForSeconds(.1f);

      StartCoroutine(CheckForSuccussfulLogout());
    }

  }


  /// <summary>
  /// Returns an empty string when not logged in.
  /// </summary>
  public static string GetFBUserID()
  {

    if (FB.IsLoggedIn)
    {
      AccessToken aToken = AccessToken.CurrentAccessToken;
      Debug.Log(aToken.UserId);
      return aToken.UserId;
    }
    else
    {
      return string.Empty;
    }

  }

  void SyncFBCallback(ILoginResult result)
  {
    // An SDK error shows an OK-only popup; a result with no error and no login does nothing.
    if (result.Error != null)
    {
      Debug.Log(result.Error);
      BasePopUp<SimplePopup>.CreateInstance(popup => {
        popup.AddTitle();
        popup.AddTopInformation("การล็อกอินเฟสบุ๊คเกิดความผิดพลาด", 24, HelpHintID.None, true);
        popup.AddButton(MessageID.ButtonLabelOK, () => {

        });
      });
    }
    else
    {
      if (FB.IsLoggedIn)
      {
        // Input stays blocked until the link task finishes; the release comes first in the
        // continuation, so it also happens on failure.
        InputBlocker.Instance.Block();
        AccessToken aToken = AccessToken.CurrentAccessToken;

        Debug.Log(aToken.UserId);

        Credential fbCredential = FacebookAuthProvider.GetCredential(aToken.TokenString);

        // ContinueWith can run on a worker thread, so the result is handed back through the
        // Firebase manager before it touches UI or callbacks.
        FirebaseAuth.DefaultInstance.CurrentUser.LinkWithCredentialAsync(fbCredential).ContinueWith(task => SingletonMonoBehaviour<FirebaseManager>.Instance.RunOnMainThread(() => {
          InputBlocker.Instance.Release();
          // A cancelled or faulted link is only logged, and the stored callback is skipped.
          if (task.IsCanceled || task.IsFaulted)
          {
            Debug.Log(task.Exception);
            return;
          }
          if (fbCallBack != null)
            fbCallBack();
        }));
      }
    }
  }

  void LoginGamebyFBCallback(ILoginResult result)
  {
    if (FB.IsLoggedIn)
    {
      AccessToken aToken = AccessToken.CurrentAccessToken;

      InputBlocker.Instance.Block();
      var req = api.MakeRequest<ResLoginResult>(new StringParam<string>("facebook_id", GetFBUserID()));
      req.OnSuccess += (res) => {

        if (res.result)
        {
          var req2 = api.MakeRequest<ResInheritingComp>(new StringParam<long>("tpid", res.pid), new StringParam<long>("requestId", res.requestId));
          StartCoroutine(req2.Connect());
        }
        else
        {

          BasePopUp<SimplePopup>.CreateInstance(popup => {
            popup.AddTitle();
            popup.AddTopInformation("การล็อกอินเกิดความผิดพลาด", 24, HelpHintID.None, true);
            popup.AddBottomInformation("คุณต้องการล็อกอินใหม่หรือไม่ ?");
            popup.AddButton(MessageID.ButtonLabelYes, () => {
            }, MessageID.ButtonLabelNo);
          });
        }

      };



      StartCoroutine(req.Connect());
    }
    else
    {

      BasePopUp<SimplePopup>.CreateInstance(popup => {
        popup.AddTitle();
        popup.AddTopInformation("คุณยังไม่ได้ล็อกอิน Facebook", 24, HelpHintID.None, true);
        popup.AddButton(MessageID.ButtonLabelOK, () => {

        });
      });
    }
  }
}
