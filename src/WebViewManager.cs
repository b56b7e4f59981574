/*
 * Shows server web pages in an in-app web view while the game is paused and input is blocked, and
 * undoes that state when the page signals it is done. Awake prepares a local error page once. The
 * Open overloads turn a view id, help ids or a fixed path into a request path, and all of them end
 * in Open(url, appendParam). Messages from the page go to onRecieved, which either shows the local
 * error page or, when ServerCallbackAnalyzer accepts the message, calls close. close lifts the
 * pause and block, releases the view, destroys this object and raises OnClose.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UnityEngine;
using System;
using System.IO;

public class WebViewManager : SingletonMonoBehaviour<WebViewManager>
{
    public event Action OnClose;

    private WebView webview;
    private string loadErrorPath;

    /// <summary>
    /// Copies the bundled error page to persistent storage once so that a file URL for it can be
    /// loaded; loadErrorPath is set even when the copy fails.
    /// </summary>
    void Awake()
    {
        string fileName = "loadErrorPage.html";
        string streamingAssetsPath = Path.Combine(Application.streamingAssetsPath, fileName);
        //pubilc/documentsディレクトリのファイルにしないとファイルを読み込まない
        string destPath = Application.persistentDataPath + "/" + fileName;

        //Android上にコピーしたファイルのパス(キャッシュなのでなければ再取得します)
        loadErrorPath = ResourceManager.GetFileUrl() + destPath;
        //ファイルコピー済みの場合
        if (File.Exists(destPath)) { return; }

        var www = new WWW(streamingAssetsPath);
        // Spins until the read finishes, blocking the main thread.
        while (www.isDone == false) { }
        // On a read error nothing is written, so the next Awake tries again.
        if (string.IsNullOrEmpty(www.error))
        {
            File.WriteAllBytes(destPath, www.bytes);
        }
    }

    public void Open(string url, string appendParam = "")
    {
        // パスからURL取得
        string requestPath = ApiClient.Instance.MakeUrl(url);
        requestPath = requestPath + appendParam;

        // 入力禁止
        InputBlocker.Instance.Block();
        //gameの一時停止
        Time.timeScale = 0f;
        //タッチされないと機能しない問題対策オブジェクト生成直後はインスタンスがまだ同期されていない
        webview = WebView.Instance;
        webview.Initialize();

        //webview閉じる処理ワールド設定
        webview.callback += onRecieved;

        webview.UseCloseButton();
        webview.Open(requestPath);
    }

    /// <summary>
    /// The key "error" shows the local error page; any other message closes the view only when the
    /// analyzer returns true.
    /// </summary>
    private void onRecieved(string key, string value) 
    {
        if (key.Equals("error"))
        {
            webview.Open(loadErrorPath);
        }
        else if (ServerCallbackAnalyzer.Analyze(key, value)) 
        {
            close();
        }
    }

    private void close()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass keyboardExtension = new AndroidJavaClass("jp.ne.donuts.keyboardextension.KeyboardExtension");
            keyboardExtension.CallStatic("closeKeyboard",currentActivity);
        }
        // 入力可能
        InputBlocker.Instance.Release();
        //ゲームの一時停止開放
        Time.timeScale = 1f;
        webview.callback -= onRecieved;
        webview.Close();
        webview.Release();
        // Destroy is deferred to the end of the frame, so OnClose still runs.
        Destroy(this.gameObject);

        if (OnClose != null)
        {
            OnClose();
        }
    }


    public void Open(WebViewID id)
    {
        var url = "webview/" + idToPath(id);  // リクエストパスを用意
        Open(url);
    }

    public void OpenHelp(HelpHintID id)
    {
        var viewparam = "&viewHint=" + (int)id;
        Open("webview/help", viewparam);
    }
    public void OpenLocalPayment()
    {
        Open("webview/mol/");
    }

    // ヘルプ専用
    public void OpenHelp(HelpID id, HelpSubID subId = HelpSubID.None)
    {

        // Example: HelpID.Option with no subId gives "&viewId=3&viewSubId=0".
        var viewparam = string.Format("&viewId={0}&viewSubId={1}", (int)id, (int)subId);
        Open("webview/help", viewparam);
    }

    // 列挙子の文字列変換
    string idToPath(WebViewID id)
    {
        switch (id)
        {
            case WebViewID.Inherit: return "inheriting/oauth/set";
            case WebViewID.InheritUse: return "inheriting/oauth/use";
            case WebViewID.Invite: return "invite/main";
            case WebViewID.News: return "newsstatus";
            case WebViewID.NewInformation: return "newsstatus/whatsnew";
            case WebViewID.Ranking: return "ranking";
            case WebViewID.Help: return "help/top";
            case WebViewID.TemporaryPresent: return "interim";
            // Any id without a path here throws.
            default: throw new System.Exception();
        }
    }
}
