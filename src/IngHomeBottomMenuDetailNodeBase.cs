/*
 * Base for a home-screen bottom-menu item whose detail panel slides in and out through
 * PanelDisplayer while its icon fades. Initialize must run first: it stores the response and task
 * queue, wires both buttons to hide the panel, registers the panel with PanelDisplayer and then
 * calls the setData hook that subclasses override. Show and Hide raise OnShow and OnHide before
 * their slide starts.
 */
using NetworkModel;
using UnityEngine;

public abstract class IngHomeBottomMenuDetailNodeBase : PanelDisplayer
{
    public event System.Action OnShow;

    public event System.Action OnHide;

    /// <summary>
    /// Slide length in seconds; when isSkipAnimation is true, 0 is passed instead.
    /// </summary>
    private const float Duration = 0.3f;

    /// <summary>
    /// Offset passed negated to both showPanel and hidePanel.
    /// </summary>
    private const float DiffPos = 13f;

    [SerializeField]
    private UnityEngine.UI.Image detailPanel;

    [SerializeField]
    protected UnityEngine.UI.Button closeButton;

    [SerializeField]
    protected UnityEngine.UI.Button iconButton;

    [SerializeField]
    private uTools.uTweenAlpha iconTween;

    public int OrderIndex
    {
        get
        {
            // Ordering follows the node's sibling index under its parent transform.
            return base.transform.GetSiblingIndex();
        }
    }

    protected ResIngHomeMain res;

    protected TaskQueue task;

    public void Initialize(ResIngHomeMain res, TaskQueue task)
    {
        this.task = task;
        this.res = res;

        this.closeButton.AddCancelSE();
        this.closeButton.onClick.AddListener(() =>
        {
            this.HideDetailPanel();
        });

        this.iconButton.AddTapSE();
        this.iconButton.onClick.AddListener(() =>
        {
            this.HideDetailPanel();
        });

        this.Initialize(this.detailPanel.gameObject);
        this.setData();
    }

    protected virtual void setData()
    {

    }

    public void ShowDetailPanel(bool isSkipAnimation = false, bool isForce = false)
    {
        // isForce replays the show even when IsShowed is already true.
        if (this.IsShowed == false || isForce == true)
        {
            // Stopping the tween and forcing alpha to 1 cancels any fade left over from an
            // unfinished hide.
            this.iconTween.enabled = false;
            this.iconTween.alpha = 1;

            this.detailPanel.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            this.iconButton.gameObject.SetActive(true);

            if (this.OnShow != null)
            {
                this.OnShow();
            }

            this.showPanel(-DiffPos, isSkipAnimation == false ? Duration : 0);
        }
    }

    public void HideDetailPanel(bool isSkipAnimation = false, bool isForce = false)
    {
        if (this.IsShowed == true || isForce == true)
        {
            this.iconTween.enabled = false;

            // The fade is replayed only while this object is active.
            if (gameObject.activeSelf == true)
            {
                this.iconTween.Replay(uTools.PlayDirection.Forward);
            }

            // Both buttons stay disabled until the hide finishes, so taps cannot start another
            // hide; the completion callback turns them back on.
            this.closeButton.enabled = false;
            this.iconButton.enabled = false;

            if (this.OnHide != null)
            {
                this.OnHide();
            }

            // On completion, alpha and the buttons are restored and both the panel and this node
            // are deactivated; ShowDetailPanel reactivates them.
            this.hidePanel(-DiffPos, isSkipAnimation == false ? Duration : 0, delegate ()
            {
                this.iconTween.alpha = 1;

                this.closeButton.enabled = true;
                this.iconButton.enabled = true;

                this.iconButton.gameObject.SetActive(true);
                this.detailPanel.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            });
        }
    }

}
