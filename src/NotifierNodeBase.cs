/*
 * A single notification panel that slides in and out through PanelDisplayer and hides itself after
 * deleteTime unless its timer is stopped. OnShow and OnHide fire after each slide so the owning
 * list can reposition and pool the panel.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// NotifierBaseの子
/// </summary>
public class NotifierNodeBase : PanelDisplayer
{
    private const float WaitTime = 0.1f;

    [Header("フレームの移動時間")]
    [SerializeField] private float moveTime = 0.4f;
    [SerializeField][Header("表示時の開始位置（X座標）")] private float showFrameDiffPosX = 434;
    [Header("削除までの猶予時間")]
    [SerializeField] private float deleteTime = 3f;

    private IEnumerator timer;

    public event Action<NotifierNodeBase> OnHide;
    public event Action<NotifierNodeBase> OnShow;

    public bool IsHiding { get; private set; }

    public virtual void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(false);
    }

    public virtual void Show(Action callback = null)
    {
        SoundManager.Instance.PlaySE(SE.ScoutNotification, false, 0f);
        // This only prepares the countdown; it runs once StartDeleteTimer is called.
        timer = startDeleteTimer();
        showPanel(showFrameDiffPosX, moveTime, () =>
        {
            if (OnShow != null) OnShow(this);
            if (callback != null) { callback(); }
        });
    }

    public virtual void Hide(Action callback = null)
    {
        // Stays true until the slide-out completes.
        IsHiding = true;
        hidePanel(showFrameDiffPosX, moveTime, () =>
        {
            IsHiding = false;
            // OnHide runs before callback, so NotifierBase has already pooled this node when its
            // reload callback fires.
            if (OnHide != null) OnHide(this);
            if (callback != null) { callback(); }
        });
    }

    private IEnumerator startDeleteTimer()
    {
        var deleteTimer = deleteTime;
        // Counts down in WaitTime steps, about 30 waits of 0.1s for the default 3s, then hides.
        while (deleteTimer > 0)
        {
            deleteTimer -= WaitTime;
            yield return new WaitForSeconds(WaitTime);
        }
        Hide();
    }

    /// <summary>
    /// 削除を開始する
    /// </summary>
    public void StartDeleteTimer()
    {
        // A restart always begins from the full deleteTime; stopping does not keep the remaining
        // time.
        if (timer != null) { StopCoroutine(timer); }
        timer = startDeleteTimer();
        StartCoroutine(timer);
    }

    /// <summary>
    /// 削除を止める
    /// </summary>
    public void StopDeleteTimer()
    {
        if (timer != null) { StopCoroutine(timer); }
    }
}
