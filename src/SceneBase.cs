/*
 * Base for scenes. Awake moves the scene far off-screen. startTask adds two steps to initTask
 * after anything a subclass has already queued, such as texture loads. The first step sets
 * triangles, return buttons, title, background and BGM from overridable properties. The second
 * runs when the background calls initTask.Next, and it marks the load finished, brings the scene
 * into view and starts its tweens. makeSceneRequest aborts the load on errors only while
 * DidFinishLoad is false.
 */
using System;
using Donuts.Common;
using Donuts.Network;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
    /// <summary>
    /// The scene stays at this height while it loads, and the final init step moves it back to 0.
    /// </summary>
    protected const float FarAway = 10000f;

    public bool DidFinishLoad { get; private set; }

    /// <summary> Animation scenes are not recorded in SceneManager's history. </summary>
    public bool IsAnimationScene { get { return isAnimationScene; } }

    protected TaskQueue initTask = new TaskQueue();

    protected virtual bool isOldDesign { get { return true; } }
    protected virtual bool isAnimationScene { get { return false; } }
    protected virtual BgmID bgm { get { return BgmID.MyPage; } }
    protected virtual string bgmByName { get { return null; } }
    protected virtual Background background { get { return isOldDesign ? Background.White : Background.Gray; } }
    protected virtual string backgroundByFileName { get { return null; } }
    protected virtual bool hasTriangles { get { return !isAnimationScene; } }
    protected virtual Title title { get { return Title.None; } }
    protected virtual int titleSubId { get { return 0; } }
    protected virtual bool titleHasCircle { get { return true; } }
    protected virtual Title firstViewId { get { return title; } }
    protected virtual bool hasBackBtn { get { return isOldDesign && !isAnimationScene; } }
    protected virtual bool hasMyPageBtn { get { return isOldDesign && !isAnimationScene; } }

    protected virtual void Awake ()
    {
        transform.SetPositionY(FarAway);
        // Every scene starts at normal speed, whatever the previous scene left.
        Time.timeScale = 1f;
    }

    protected void startTask(Action animationAction = null)
    {
        // This step does not call Next itself. SetBackground receives initTask.Next, so the next
        // step waits until the background is ready.
        initTask.Enqueue(() =>
        {
            if (hasTriangles)
            {
                BackgroundManager.Instance.ActivateTriangles();
            }
            else
            {
                BackgroundManager.Instance.DeactivateTriangles();
            }
            Returner.Instance.Deactivate();
            if (hasBackBtn)
            {
                Returner.Instance.ActivateBackButton();
            }
            if (hasMyPageBtn)
            {
                Returner.Instance.ActivateMyPageButton();
            }
            if (title != Title.None)
            {
                TitleDisplayManager.Instance.Activate(title, titleSubId, titleHasCircle);
            }
            else
            {
                TitleDisplayManager.Instance.Deactivate();
            }
            if (backgroundByFileName != null)
            {
                // A background file name takes precedence over the Background enum, just as a BGM
                // name does over BgmID below.
                BackgroundManager.Instance.SetBackground(backgroundByFileName, initTask.Next);
            }
            else
            {
                BackgroundManager.Instance.SetBackground(background, initTask.Next);
            }
            if (bgmByName != null)
            {
                SoundManager.Instance.PlayBGM(bgmByName);
            }
            else
            {
                SoundManager.Instance.PlayBGM(bgm);
            }
        });

        initTask.Enqueue(() =>
        {
            // Set before LoadComplete. From then on, request errors from makeSceneRequest no
            // longer abort the scene.
            DidFinishLoad = true;
            transform.SetPositionY(0f);
            SceneManager.Instance.LoadComplete();
            if (animationAction != null)
            {
                animationAction();
            }
            // ここでシーンオブジェクトのアニメーションが開始する
            this.StartChildTween();
            // firstViewId defaults to title, so a scene without a title shows no first-view ADV.
            if (firstViewId != Title.None)
            {
                AdvPlayer.CheckFirstView((int)firstViewId);
            }
        });

        // Steps that a subclass queued before startTask run first.
        initTask.Start();
    }

    protected void onLoadError()
    {
        SceneManager.Instance.AbortLoadScene();
        // After the load is aborted, the scene object is destroyed.
        Destroy(gameObject);
    }

    /// <summary>
    /// A request for the scene's own data: a failure while the scene is still loading aborts the
    /// load (onLoadError); after the scene is shown only the request's own error handling runs.
    /// </summary>
    protected Request<T> makeSceneRequest<T>(params IParamElement[] elements) where T : BaseResponse
    {
        var request = ApiClient.Instance.MakeRequest<T>(elements);
        request.OnError += error =>
        {
            if (!DidFinishLoad)
            {
                onLoadError();
            }
        };
        // Going to the Download scene leaves a scene still loading unfinished, as an error does.
        request.OnGotoDownload += () =>
        {
            if (!DidFinishLoad)
            {
                onLoadError();
            }
        };
        return request;
    }

    protected virtual void Update ()
    {
    }
}
