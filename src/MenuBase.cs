/*
 * Slides a panel up from below the screen and back down, with the outside Button acting as a dim
 * full-screen overlay; pressing it or close hides the panel. Show and Hide tween Y with iTween
 * while fading the overlay, and iTween's completion message lets Hide raise OnHide once the slide
 * ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面下部から出てくるウィンドウの基幹クラス
/// 「カードはく奪・合成」のところで使われている
/// </summary>
public class MenuBase : MonoBehaviour
{
    protected const float MoveTime = 0.3f;
    protected const float HideY = -640f;

    [SerializeField] protected Button outside;
    [SerializeField] protected Button close;
    [SerializeField] protected float fadeAlpha = 0.2f;

    public Action OnShow;
    public Action OnHide;

    private bool isHiding;

    protected void Start()
    {
        close.AddCancelSE();
        close.onClick.AddListener(Hide);

        outside.AddCancelSE();
        outside.onClick.AddListener(Hide);

        // The overlay starts invisible and inactive, so it cannot catch clicks before Show.
        outside.image.canvasRenderer.SetAlpha(0f);
        outside.gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        moveTo(0f, iTween.EaseType.easeOutBack);
        outside.gameObject.SetActive(true);

        var config = new CanvasRendererFadeConfig(0f, fadeAlpha, MoveTime, this, OnShow);
        outside.image.canvasRenderer.FadeAlpha(config);
    }

    public virtual void Hide()
    {
        isHiding = true;
        OnHide += () => outside.gameObject.SetActive(false);
        moveTo(HideY, iTween.EaseType.easeInBack);
        var config = new CanvasRendererFadeConfig(fadeAlpha, 0f, MoveTime, this);
        outside.image.canvasRenderer.FadeAlpha(config);
    }

    public void HideImmediately()
    {
        transform.SetPositionY(HideY);
        outside.image.canvasRenderer.SetAlpha(0);
        outside.gameObject.SetActive(false);
        if (OnHide != null) { OnHide(); }
    }

    private void moveTo(float y, iTween.EaseType easeType)
    {
        var hash = iTween.Hash(
            "y", y,
            "time", MoveTime,
            "easetype", easeType,
            "oncomplete", "onComplete",
            "oncompletetarget", gameObject,
            "ignoretimescale", true
        );

        iTween.MoveTo(gameObject, hash);
    }

    private void onComplete()
    {
        // Show also triggers this callback, so the flag limits OnHide to slides started by Hide.
        if (isHiding)
        {
            if (OnHide != null) { OnHide(); }
            isHiding = false;
        }
    }
}
