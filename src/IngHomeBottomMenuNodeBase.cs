/*
 * Drives one node of the bottom-menu strip. Its width, held in a LayoutElement's preferred width,
 * grows to open a side panel, shrinks back, jumps for a shift animation, or falls to zero when the
 * node is removed. Each width change runs a uTools tween plus the setBaseLayoutWidth coroutine,
 * which copies the tween value into the layout and then snaps it to the exact target. An optional
 * detail overlay is instantiated from a prefab under a separate parent and moved onto anchorObj
 * every frame. Side-panel and delete animations call resetAction first, clearing earlier tween
 * listeners and coroutines so only the newest callbacks fire.
 */
using System;
using System.Collections;
using GameDataEditor;
using UnityEngine.UI;
using NetworkModel;
using UnityEngine;

/// <summary>
/// 画面下部メニューのアイコン管理.
/// </summary>
public class IngHomeBottomMenuNodeBase : MonoBehaviour
{
    /// <summary>
    /// 移動方法.
    /// </summary>
    public enum MoveSide
    {
        Left = 0,                // 左端へ移動.
        Right                   // 右端へ移動.
    }

    /// <summary>
    /// 画面下部メニュー管理.
    /// </summary>
    [SerializeField] private IngHomeBottomMenuManager menuManager;

    /// <summary>
    /// オブジェクトの大きさ調整機能付き.
    /// </summary>
    [SerializeField] private LayoutElement baseLayout;

    /// <summary>
    /// サイドパネル表示時における　オブジェクトの大きさ調整.
    /// </summary>
    [SerializeField] private uTools.uTweenValue baseTweenForSidePanel;

    /// <summary>
    /// シフトを行う際の大きさ調整（一瞬だけ大きくする）.
    /// </summary>
    [SerializeField] private uTools.uTweenValue baseTweenForShift;

    /// <summary>
    /// ボタン（タップ可能なオブジェクト）.
    /// </summary>
    [SerializeField] protected Button iconButton;

    /// <summary>
    /// サイドパネル表示時にタップ可能な不可視のオブジェクト.
    /// </summary>
    [SerializeField] protected Button sidePanelButton;

    /// <summary>
    /// サイドパネルの矩形情報.
    /// </summary>
    [SerializeField] private RectTransform sidePanelRectTrans;

    /// <summary>
    /// 大きさを変更.
    /// </summary>
    [SerializeField] private uTools.uTweenSizeDelta sidePanelSizeTween;

    /// <summary>
    /// 透明度を変更.
    /// </summary>
    [SerializeField] private uTools.uTweenAlpha sidePanelAlpha;

    /// <summary>
    /// サイズ変更時のアンカー（このオブジェクトの座標を基準にする場合は、
    /// 座標が変化して相対座標が変化するためサイズ変更されるとこれも変化してしまうので.
    /// 独立したオブジェクトを立てて、座標を操作することでその問題を防ぐ）.
    /// </summary>
    [SerializeField] private RectTransform anchorObj;

    /// <summary>
    /// サイドパネル表示開始座標.
    /// </summary>
    [SerializeField] private Vector2[] sidePanelSizes;

    /// <summary>
    /// ボタンのカバー（非操作時に全面を覆うことでタップできないようにする）.
    /// </summary>
    [SerializeField] private Image buttonCover;

    /// <summary>
    /// 削除時に透明度を変化させるtween.
    /// </summary>
    [SerializeField] private uTools.uTweenAlpha deleteTween;

    /// <summary>
    /// サイドパネル詳細ビューのプレハブ.
    /// </summary>
    [SerializeField] private IngHomeBottomMenuDetailNodeBase detailNodeBase;

    /// <summary>
    /// オーバーレイ遷移時に表示する要素を描画させる場所.
    /// </summary>
    [SerializeField] private RectTransform detailNodeListView;

    /// <summary>
    /// 並び順.
    /// </summary>
    public int OrderIndex
    {
        get
        {
            // The sibling index under the strip's parent, which the manager treats as the display
            // position.
            return transform.GetSiblingIndex();
        }
    }

    /// <summary>
    /// サイドパネルを表示しているかどうか.
    /// </summary>
    public bool IsShowSidePanel
    {
        get;
        private set;
    }

    /// <summary>
    /// サイドパネルのアニメーション中かどうか.
    /// </summary>
    public bool IsAnimatingSidePanel
    {
        get;
        private set;
    }

    /// <summary>
    /// シフト処理中かどうか.
    /// </summary>
    public bool IsShifting
    {
        get;
        private set;
    }

    /// <summary>
    /// 表示中の詳細オブジェクト.
    /// </summary>
    public IngHomeBottomMenuDetailNodeBase DetailNode
    {
        get
        {
            return detailNode;
        }
    }

    /// <summary>
    /// タップ可能かどうか.
    /// </summary>
    public bool CanTapIcon
    {
        set
        {
            // The cover blocks taps on the icon: false shows it, true hides it.
            buttonCover.gameObject.SetActive(!value);
        }
    }

    /// <summary>
    /// 表示中のオーバーレイ要素.
    /// </summary>
    protected IngHomeBottomMenuDetailNodeBase detailNode;

    /// <summary>
    /// タスク.
    /// </summary>
    protected TaskQueue task;

    /// <summary>
    /// 初期横長さ.
    /// </summary>
    private float defaultBaseSize;

    /// <summary>
    /// 最大　横長さ（　サイドパネル表示時に使用）.
    /// </summary>
    private float maxBaseSize;

    /// <summary>
    /// 移動方向.
    /// </summary>
    private IngHomeBottomMenuManager.ShiftDirection shiftDir;

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="res">サーバーデータ群.</param>
    /// <param name="task">タスク.</param>
    public virtual void Initialize(ResIngHomeMain res, TaskQueue task)
    {
        this.task = task;

        // The side-panel tween's configured from and to become the collapsed and expanded widths.
        // They are captured here because DisableNode later overwrites from and to.
        defaultBaseSize = baseTweenForSidePanel.from;
        maxBaseSize = baseTweenForSidePanel.to;
        IsAnimatingSidePanel = IsShifting = false;

		// ボタン初期化.
		Action hideAction = () =>
		{
			// Any tap on the icon or side panel first closes every detail panel in the menu, then
			// opens this node's, so only one stays open.
			menuManager.HideAllDetailPanel();
			ToggleDetailPanel(true);
		};

        iconButton.AddTapSE();
        iconButton.onClick.AddListener(() => hideAction());

        sidePanelButton.AddTapSE();
		sidePanelButton.onClick.AddListener(() => hideAction());

		// 詳細ビューが存在する場合は初期化.
		if (detailNodeBase != null)
        {
            // The overlay is parented under detailNodeListView rather than this node, which is why
            // Update keeps repositioning it.
            detailNode = Instantiate(detailNodeBase);

            detailNode.transform.SetParent(detailNodeListView);

            detailNode.Initialize(res, task);
            detailNode.OnShow += () =>
            {
                // While the overlay is open the side panel fades out; it fades back in when the
                // overlay hides.
                sidePanelAlpha.FadeOut();
            };
            detailNode.OnHide += () =>
            {
                sidePanelAlpha.FadeIn();
            };
        }

		// 非表示にしておく.
		HideSidePanel(null, true);
    }

    /// <summary>
    /// サイドパネルを表示.
    /// </summary>
    /// <param name="callback">アニメーション完了時に実行するコールバック.</param>
    /// <param name="isSkipAnimation">アニメーションをスキップするかどうか.</param>
    public void ShowSidePanel(Action callback = null, bool isSkipAnimation = false)
    {
        // Clears listeners and coroutines from any earlier side-panel animation so their callbacks
        // do not fire later.
        resetAction();

        // 詳細ビューが存在しない場合はタップしても動かないようにする.
        if (isSkipAnimation || IsShowSidePanel || detailNodeBase == null)
        {
            IsShowSidePanel = true;
            // The snap path covers skip, already open, or no overlay. A node without an overlay
            // keeps its default width. sidePanelSizes[1] is the open size and [0] the closed one.
            baseLayout.preferredWidth = detailNodeBase == null ? defaultBaseSize : maxBaseSize;
            sidePanelSizeTween.value = sidePanelSizes[1];

            IsAnimatingSidePanel = false;
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            IsShowSidePanel = true;
            IsAnimatingSidePanel = true;
            // The callback runs only after both steps: the width expands first, then the
            // side-panel size tween plays forward, and its finish clears IsAnimatingSidePanel.
            sidePanelSizeTween.onFinished.AddListener(() =>
            {
                IsAnimatingSidePanel = false;
                    if (callback != null)
                    {
                        callback();
                    }
            });

            // 横幅を広げて、サイドパネルを表示する.
            baseTweenForSidePanel.SetValueAndPlay(baseLayout.preferredWidth, maxBaseSize, () =>
            {
                sidePanelSizeTween.Replay(uTools.PlayDirection.Forward);
            });

            // tweenの座標補完計算が完了したらsizeを固定で適用する.
            StartCoroutine(setBaseLayoutWidth(baseTweenForSidePanel, maxBaseSize, baseLayout.preferredWidth < maxBaseSize));
        }
    }

    /// <summary>
    /// サイドパネル非表示.
    /// </summary>
    /// <param name="callback">アニメーション完了時に実行するコールバック.</param>
    /// <param name="isSkipAnimation">アニメーションをスキップするかどうか.</param>
    public void HideSidePanel(Action callback = null, bool isSkipAnimation = false)
    {
        resetAction();

        // 詳細ビューが存在しない場合はタップしても動かないようにする.
        if (isSkipAnimation || !IsShowSidePanel || detailNodeBase == null)
        {
            IsShowSidePanel = false;
            baseLayout.preferredWidth = defaultBaseSize;
            sidePanelSizeTween.value = sidePanelSizes[0];

            IsAnimatingSidePanel = false;
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            IsShowSidePanel = false;
            IsAnimatingSidePanel = true;
            // This reverses the order of ShowSidePanel: the panel shrinks first, and only when
            // that finishes does the width tween back to default and fire the callback.
            sidePanelSizeTween.onFinished.AddListener(() =>
            {
                baseTweenForSidePanel.SetValueAndPlay(baseLayout.preferredWidth, defaultBaseSize, () =>
                {
                    IsAnimatingSidePanel = false;
                    if (callback != null)
                    {
                        callback();
                    }
                });

                // tweenの座標補完計算が完了したらsizeを固定で適用する.
                StartCoroutine(setBaseLayoutWidth(baseTweenForSidePanel, defaultBaseSize, baseLayout.preferredWidth > defaultBaseSize));
            });

            // サイドパネルの高さを下げてから、横幅を深める.
            sidePanelSizeTween.Replay(uTools.PlayDirection.Reverse);
        }
    }

    /// <summary>
    /// シフト移動.
    /// </summary>
    /// <param name="shiftDir">シフト方向.</param>
    public void PlayShiftAnimation(IngHomeBottomMenuManager.ShiftDirection shiftDir)
    {
        // Stops running width coroutines and clears old shift listeners, so a shift started during
        // another one does not finish twice.
        StopAllCoroutines();

        baseTweenForShift.onFinished.RemoveAllListeners();

        IsShifting = true;
        iconButton.enabled = false;     // アニメーション中はタップ無効.
        this.shiftDir = shiftDir;

        var isRight = shiftDir == IngHomeBottomMenuManager.ShiftDirection.Right;
        // Anchoring anchorObj to the edge the node enters from makes the starting width measure
        // from the shift point to that edge.
        anchorObj.SetAnchor(isRight ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft, true);
        anchorObj.anchoredPosition = new Vector2(0, anchorObj.anchoredPosition.y);

        // The start width is the absolute sum of the shift point's x and anchorObj's world x, e.g.
        // a left shift point at -400 and an anchor at 100 give 300. The tween then eases it toward
        // the default width.
        var from = isRight ? menuManager.RightShiftPointPosX + anchorObj.position.x : menuManager.LeftShiftPointPosX + anchorObj.position.x;
        from = Mathf.Abs(from);
        baseLayout.preferredWidth = from;
        baseTweenForShift.from = from;
        baseTweenForShift.onFinished.AddListener(() =>
        {
            IsShifting = false;
            iconButton.enabled = true;

            // Returning the anchor to the left edge resets where Update places the detail overlay.
            anchorObj.SetAnchor(TextAnchor.MiddleLeft, true);
            anchorObj.anchoredPosition = new Vector2(0, anchorObj.anchoredPosition.y);
        });
        baseTweenForShift.Replay(uTools.PlayDirection.Forward);
        // Copies the tween into the layout only if the start width exceeds the default.
        StartCoroutine(setBaseLayoutWidth(baseTweenForShift, defaultBaseSize, baseLayout.preferredWidth > defaultBaseSize));
    }

    /// <summary>
    /// ノードを削除する.
    /// </summary>
    /// <param name="callback">削除終了時に実行するコールバック.</param>
    public void DisableNode(Action callback = null)
    {
        // The cover blocks taps for the rest of the node's life.
        CanTapIcon = false;

        resetAction();

        // Hides the detail node only when one exists.
        if (detailNode != null)
        {
            detailNode.HideDetailPanel();
        }

        // Fades out while the side panel closes. The width then tweens from default to 0 so
        // neighbours close the gap, and the callback runs when that width tween finishes.
        deleteTween.FadeOut();

        HideSidePanel(() =>
        {
            // Clears the hide's listeners so the width tween's finish fires only the deletion
            // callback.
            resetAction();

            baseTweenForSidePanel.onFinished.AddListener(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
            // Overwrites the tween's from and to; defaultBaseSize still holds the values captured
            // in Initialize.
            baseTweenForSidePanel.from = defaultBaseSize;
            baseTweenForSidePanel.to = 0;
            baseTweenForSidePanel.Replay(uTools.PlayDirection.Forward);

            // tweenの座標補完計算が完了したらsizeを固定で適用する.
            StartCoroutine(setBaseLayoutWidth(baseTweenForSidePanel, 0, baseLayout.preferredWidth > 0));
        });
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
    {
        if (detailNode == null)
        {
            return;
        }

        // 画面上の見栄えよくするため詳細部の座標を指定.
        detailNode.transform.position = anchorObj.position;
    }

    /// <summary>
    /// レイアウト調整のwidthを固定値で適用する.
    /// </summary>
    /// <param name="tween">tween.</param>
    /// <param name="to">固定値にする値.</param>
    /// <param name="loopCondition">ループ条件.</param>
    /// <returns>コルーチン.</returns>
    private IEnumerator setBaseLayoutWidth(uTools.uTweenValue tween, float to, bool loopCondition)
    {
        // Waits a frame so the tween has started before its value is read.
        yield return null;

        // loopCondition is fixed when the coroutine starts. The loop copies tween.value into the
        // width each frame until the tween component is no longer active and enabled.
        while (loopCondition && tween.isActiveAndEnabled)
        {
            baseLayout.preferredWidth = tween.value;
            yield return null;
        }

        // Sets the exact target, so the final width matches it wherever the tween last stopped.
        baseLayout.preferredWidth = to;
    }

    /// <summary>
    /// 詳細部の表示.
    /// </summary>
    /// <param name="isShow">表示するかどうか.</param>
    /// <param name="isSkipAnimation">アニメーションスキップ.</param>
    public void ToggleDetailPanel(bool isShow, bool isSkipAnimation = false, bool isForce = false)
    {
        // 詳細ビューが存在しない場合はタップしても動かないようにする.
        if (detailNodeBase == null) { return; }

        // isForce is passed through unchanged to the detail node.
        if (isShow)
        {
            detailNode.ShowDetailPanel(isSkipAnimation, isForce);
        }
        else
        {
            detailNode.HideDetailPanel(isSkipAnimation, isForce);
        }
    }

    /// <summary>
    /// アニメーション停止.
    /// </summary>
    private void resetAction()
    {
        // Also resets sidePanelAlpha to full opacity and disables the size and alpha tweens.
        // StopAllCoroutines ends any setBaseLayoutWidth loop, leaving the width where it was.
        sidePanelSizeTween.onFinished.RemoveAllListeners();
        baseTweenForSidePanel.onFinished.RemoveAllListeners();
        sidePanelAlpha.alpha = 1.0f;
        sidePanelAlpha.enabled = false;
        sidePanelSizeTween.enabled = false;
        StopAllCoroutines();
    }
}
