/*
 * Base for the panels of the PerforMatch top screen. Subclasses fill their content in Initialize.
 * Show and Hide switch the panel on or off, either at once or by fading every child CanvasRenderer
 * and the title over FadeTime with input blocked.
 */
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public abstract class PerforMatchTopBase : MonoBehaviour
{
    protected const float FadeTime = 0.2f;

    private CanvasRenderer[] renderers;

    public bool isShow { get; private set; }

    [SerializeField]
    protected Image title;

    [SerializeField]
    private Sprite titleTexture;

    public CanvasRenderer[] CanvasRenderers
    {
        get {
            // The renderers are collected once on first use, including inactive children, so
            // renderers added later are missing from the cached array.
            if (renderers == null) {
                renderers = GetComponentsInChildren<CanvasRenderer>(true);
            }
            return renderers;
        }
    }

    public abstract void Initialize(TaskQueue task, ResTeamBattleMain res);

    public virtual void Show(bool isImmidiately = false)
    {
        // isShow changes at the start, before any fade has finished.
        isShow = true;
        gameObject.SetActive(true);
        title.sprite = titleTexture;
        title.SetNativeSize();
        if (!isImmidiately)
        {
            InputBlocker.Instance.Block();
            // Input stays blocked until the completion callback of the fade config runs.
            var config = new CanvasRendererFadeConfig(0, 1, FadeTime, this, () =>
            {
                InputBlocker.Instance.Release();
            });
            CanvasRenderers.ForEach(r =>
            {
                r.FadeAlpha(config);
            });
            title.canvasRenderer.FadeAlpha(config);
        }
        else
        {
            CanvasRenderers.ForEach(r =>
            {
                r.SetAlpha(1);
            });
            title.canvasRenderer.SetAlpha(1);
        }
    }

    public virtual void Hide(System.Action onShow = null, bool isImmidiately = false)
    {
        isShow = false;
        if (!isImmidiately)
        {
            InputBlocker.Instance.Block();
            var config = new CanvasRendererFadeConfig(1, 0, FadeTime, this);
            CanvasRenderers.ForEach(r =>
            {
                r.FadeAlpha(config);
            });
            title.canvasRenderer.FadeAlpha(config);
            // This fade config has no callback, so a coroutine on this object waits FadeTime, then
            // releases input, deactivates the panel and calls onShow. The object must stay active
            // until then, or the coroutine will not run.
            StartCoroutine(GameUtility.WaitSeconds(() =>
            {
                InputBlocker.Instance.Release();
                gameObject.SetActive(false);
                if (onShow != null)
                    onShow();
            }, FadeTime));
        }
        else
        {
            CanvasRenderers.ForEach(r =>
            {
                r.SetAlpha(0);
            });
            title.canvasRenderer.SetAlpha(0);
            gameObject.SetActive(false);
            if (onShow != null)
                onShow();
        }
    }
}
