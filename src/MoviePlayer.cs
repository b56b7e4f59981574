using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using CriMana;
using Donuts.Common;
using UniDeviceInfo;

public class MoviePlayer : MonoBehaviour
{
    public static bool IsSupported
    {
        get
        {
            #if !UNITY_EDITOR && (UNITY_IOS || UNITY_ANDROID) 
            Version requiredOSVersion = new Version(4, 1);
            try
            {
                // ipod touchだとエラー出るのでそのときはサポートしていないということにする
		        return new Version(DeviceInfo.OSVersion) >= requiredOSVersion;
            }
            catch (Exception)
            {
                return false;
            }
            #else
            return true;
            #endif
        }
    }
    
    const float ShowSkipTime = 0.2f;
    [SerializeField]
    private CriManaMovieControllerForUI controller;
    [SerializeField]
    private Button cover;
    [SerializeField]
    private Button skip;

    private bool isShowSkip;

    public static void Play(string fileName, Action onFinish = null)
    {
        SingletonMonoBehaviour<ResourceManager>.Instance.InstantiatePrefab<MoviePlayer>(
            "MoviePlayer", (player) => player.initialize(fileName, onFinish));
    }

    private void initialize(string fileName, Action onFinish)
    {
        SoundManager.Instance.Pause();
        onFinish += () =>
        {
            SoundManager.Instance.Unpause();
            Destroy(this.gameObject);
        };

        if(SceneManager.Instance.LoadingScene == Scene.MyPage)
        {
            var chara = FindObjectOfType<MyPageChara>();
            if(chara != null)
            {
                chara.Pause();
                onFinish += chara.Unpause;
            }
        }

        controller.moviePath = ResourceManager.Instance.GetFilePath(fileName);
        controller.enabled = true;
        skip.onClick.AddListener(() =>
        {
            StopAllCoroutines();
            onFinish();
        });
        skip.AddTapSE();
        StartCoroutine(this.statusChecker(onFinish));
    }

    private IEnumerator statusChecker(Action onFinish)
    {
        yield return new WaitUntil(() => controller.player.status == CriMana.Player.Status.Playing);

        var info = controller.player.movieInfo;
        var width = ScreenManager.CurrentResolution.x;
        var height = width / (float)info.dispWidth * (float)info.dispHeight;
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        var skipRect = skip.GetComponent<RectTransform>();
        cover.onClick.AddListener(() =>
        {
            InputBlocker.Instance.Block();
            StartCoroutine(GameUtility.Easing(ShowSkipTime, r =>
            {
                var x = Mathf.Lerp(0, skipRect.sizeDelta.x, isShowSkip ? r : 1 - r);
                skipRect.anchoredPosition = new Vector2(x, 0);
            }, () =>
            {
                isShowSkip = !isShowSkip;
                InputBlocker.Instance.Release();
            }));
        });

        yield return new WaitUntil(() => controller.player.status == CriMana.Player.Status.PlayEnd);
        onFinish();
    }
}
