/*
 * Startup: waits for the inspection check, starts master-data caching and the old-data transfer,
 * sets the frame rate, then runs a coroutine that parents the shared managers under the persistent
 * DontDestroyObjects object. The coroutine waits for each manager to report ready, in a fixed
 * order, and then sets isReady. A tap or fade completion is accepted once, waits for isReady and
 * then loads the Title scene, so the scene never switches before startup ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class Boot : MonoBehaviour
{
    public const int DefaultFps = 30;

    [SerializeField] GameObject logo;
    [SerializeField] TextAsset messageJson;

    bool isReady;
    bool isTapped;

    void Awake()
    {
        // インスペクション確認
        if (!ApiClient.Instance.InspectionChecked) 
        {
            // Awake passes itself as the callback, so everything below runs only once
            // InspectionChecked is true.
            ApiClient.Instance.InspectionCheck(() => Awake());
            return;
        }
        // マスターデータキャッシュ
        MasterConnector.LoadAsync();
        // 旧データ移行
        OldDataFile.TransferFromOldApp();
        // FPS
        Application.targetFrameRate = DefaultFps;
        // start
        StartCoroutine(load());
        //iOSの場合は認証済みになっているかどうかをチェックし認証へ
        ApiClient.Instance.iOSBasicAuthentication();
    }

    IEnumerator load()
    {
        yield return null;
        logo.SetActive(true);
        var dontDestroy = GameObject.Find("DontDestroyObjects");
        // GameObject.Find must find this object, because every SetParent below uses it; marking
        // the root keeps all its children across scene loads.
        DontDestroyOnLoad(dontDestroy);

        // 通信待機部分
        var cMan = ConnectingManager.Instance;
        cMan.transform.SetParent(dontDestroy.transform);
        while (!cMan.IsReady)
        {
            yield return null;
        }

        // ここまで終われば処理中の引っかかりが無くなる
        // SEキャッシュ部分
        var sMan = SceneManager.Instance;
        sMan.transform.SetParent(dontDestroy.transform);
        while (!sMan.IsReady)
        {
            yield return null;
        }

        // 背景
        var bgMan = BackgroundManager.Instance;
        bgMan.transform.SetParent(dontDestroy.transform);
        while (!bgMan.IsReady)
        {
            yield return null;
        }

        // 見出し
        var tMan = TitleDisplayManager.Instance;
        tMan.transform.SetParent(dontDestroy.transform);
        while (!tMan.IsReady)
        {
            yield return null;
        }

        // リソース管理用アタッチ
        var rMan = ResourceManager.Instance;
        rMan.transform.SetParent(dontDestroy.transform);

        // MessageManager is set up from the serialized JSON text before its IsReady is polled.
        MessageManager.Initialize(messageJson.text);
        while (!MessageManager.IsReady)
        {
            yield return null;
        }

        // BGM再生とtitleなどからの引継ぎのため処理中の引っかかりが無くなった場合にキャッシュする
        // BGMキャッシュ部分
        var soMan = SoundManager.Instance;
        // SoundManager is not parented under dontDestroy here and is waited for last, after the
        // message data.
        while (!soMan.IsReady)
        {
            yield return null;
        }

        Returner.Instance.Initialize();

        // Set only after every wait above has finished; waitReady polls this flag.
        isReady = true;
    }

    public void OnTapOrFadeComplete()
    {
        // Repeated taps or a tap followed by fade completion start only one waitReady coroutine.
        if (!isTapped)
        {
            isTapped = true;
            StartCoroutine(waitReady());
        }
    }

    IEnumerator waitReady()
    {
        while (!isReady)
        {
            yield return null;
        }
        // この時にfadeoutしているのでタップした時に起動が終わってなかったときは完了してから切り替える処理を追加しないと切り替わってしまう。
        SceneManager.Instance.LoadScene(Scene.Title);
    }
}
