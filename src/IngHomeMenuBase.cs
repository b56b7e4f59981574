/*
 * A slide-up menu. Show makes the outside background close the menu on tap, fades it in and plays
 * the show animation forward. Hide fades it out and plays the animation backwards. Input is
 * blocked for the length of each fade.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class IngHomeMenuBase : MenuBase
{
    // アニメーション
    [SerializeField]
    Animation showAnime;

    void Start()
    {
        // Removing the base listeners makes Show the only place that wires the background tap, and
        // Hide clears it again, so listeners do not pile up.
        base.Start();

        // デフォルトのイベントを削除
        outside.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        // 背景タップ可能
        outside.AddCancelSE();
        outside.onClick.AddListener(Hide);
        outside.gameObject.SetActive(true);

        // 入力ブロッカー起動
        InputBlocker.Instance.Block();
        
        // フェードイン
        var config = new CanvasRendererFadeConfig(0, fadeAlpha, MoveTime, this, () =>
        {
            // 入力ブロッカー解除
            InputBlocker.Instance.Release();

            if (OnShow != null)
            {
                OnShow();
            }
        });

        outside.image.canvasRenderer.FadeAlpha(config);

        transform.SetPositionY(0);
        playAnimaton();
    }

    public override void Hide()
    {
        // 入力ブロッカー起動
        InputBlocker.Instance.Block();

        var config = new CanvasRendererFadeConfig(fadeAlpha, 0, MoveTime, this, () =>
        {
            // 入力ブロッカー解除
            InputBlocker.Instance.Release();

            outside.gameObject.SetActive(false);
            outside.onClick.RemoveAllListeners();
            // The menu moves off screen only after the fade-out finishes.
            transform.SetPositionY(HideY);

            if (OnHide != null)
            {
                OnHide();
            }
        });

        outside.image.canvasRenderer.FadeAlpha(config);

        playAnimaton(true);
    }

    void playAnimaton(bool isReverse = false)
    {
        foreach (AnimationState state in showAnime)
        {
            // Reverse playback starts at the clip end with speed -1, so one clip serves both
            // directions.
            state.time = isReverse ? showAnime.clip.length : 0;
            state.speed = isReverse ? -1 : 1;
        }

        showAnime.PlayDefault();
    }
}
