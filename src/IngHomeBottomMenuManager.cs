/*
 * Runs a looping horizontal carousel of bottom-menu nodes (a mail node, character nodes, a
 * schedule node and dummy filler nodes) parented under this transform, whose sibling order is the
 * display order. Dragging moves this transform's x. Whenever the leftmost or rightmost node passes
 * its shift point, changeNodeOrder moves that node to the other end and offsets the transform by
 * one node width, so the strip appears endless. On release, inertiaScroll decays the velocity,
 * then alignNodes and moveToCenter ease the strip back to its starting x and open the left node's
 * side panel. When the mail list reports no unread mail, the mail node is deleted and the gap is
 * refilled with characters and dummies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using GameDataEditor;
using UI;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// 画面下部メニュー（キャラクター表示等）の管理.
/// </summary>
public class IngHomeBottomMenuManager : MonoBehaviour,
                    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 移動方向.
    /// </summary>
    public enum ShiftDirection
    {
        Left = 0,   // 左方向.
        Right       // 右方向.
    }

    /// <summary>
    /// 要素間の移動時間.
    /// </summary>
    private const float MoveTime = 0.5f;

    /// <summary>
    /// 要素間移動の最大速度.
    /// </summary>
    private const float MovePickupMaxSpeed = 0.03f;

    /// <summary>
    /// 慣性値.
    /// </summary>
    private const float Inertia = 0.85f;

    /// <summary>
    /// レイヤー遷移を行う位置.
    /// </summary>
    private const float ShiftBorderOfPosition = 70f;

    /// <summary>
    /// レイアウトサイズ最大件数（横長の場合）.
    /// </summary>
    private const int MaxNodeNumOfWideAspect = 7;

    /// <summary>
    /// レイアウトサイズ最大件数.
    /// </summary>
    private const int MaxNodeNum = 6;

    /// <summary>
    /// ドラッグ入力を受け付ける最大の値.
    /// </summary>
    private const int MaxScrollDeltaX = 100;

    /// <summary>
    /// アイコンを無効化するオブジェクト数.
    /// </summary>
    private const int DisableNodeNumForStadardAspect = 3;

    /// <summary>
    /// ワイドの場合、アイコンを無効化するオブジェクト数.
    /// </summary>
    private const int DisableNodeNumForWideAspect = 2;

    /// <summary>
    /// 右の余白（標準の場合）.
    /// </summary>
    private const int RightPaddingMarginForStandardAspect = 80;

    /// <summary>
    /// 右の余白（横長の場合）.
    /// </summary>
    private const int RightPaddingMarginForWideAspect = 10;

    /// <summary>
    /// アイコンサイズ.
    /// </summary>
    [SerializeField] private Vector2 nodeSize;

    /// <summary>
    /// キャラクター用ノードのプレハブ.
    /// </summary>
    [SerializeField] private IngHomeCharacterNode charNode;

    /// <summary>
    /// メール用ノードのプレハブ.
    /// </summary>
    [SerializeField] private IngHomeMailNode mailNode;

    /// <summary>
    /// スケジュール用ノードのプレハブ.
    /// </summary>
    [SerializeField] private IngHomeScheduleNode scheduleNode;

    /// <summary>
    /// ダミーノードのプレハブ.
    /// </summary>
    [SerializeField] private IngHomeBottomMenuNodeBase dummyNode;

    /// <summary>
    /// 左側のシフト位置（　この位置に到達した際は右端へ移動する）.
    /// </summary>
    [SerializeField] private GameObject leftShiftPoint;

    /// <summary>
    /// 右側のシフト位置（　この位置に到達した際は左方へ移動する）.
    /// </summary>
    [SerializeField] private GameObject rightShiftPoint;

    /// <summary>
    /// 表示位置基準となるオブジェクト.
    /// </summary>
    [SerializeField] private GameObject showPoint;

    /// <summary>
    /// レイアウト調整用のオブジェクト.
    /// </summary>
    [SerializeField] private HorizontalLayoutGroup layoutGroup;

    /// <summary>
    /// レイアウト調整時の基準座標.
    /// </summary>
    [SerializeField] private RectTransform baseRectTrans;

    /// <summary>
    /// インタラクト時に表示する　詳細用オブジェクト.
    /// </summary>
    [SerializeField] private GameObject detailNodeOutsideParent;

    /// <summary>
    /// インタラクト時に表示する詳細用パネルボタン.
    /// </summary>
    [SerializeField] private Button[] detailPanelOutsides;

    /// <summary>
    /// メール一覧管理.
    /// </summary>
    [SerializeField] private IngMailListManager mailList;

    /// <summary>
    /// 育成オーナメント管理.
    /// </summary>
    [SerializeField] private IngHomeTrainingMenu trainingMenu;

    /// <summary>
    /// 全ノード.
    /// </summary>
    private List<IngHomeBottomMenuNodeBase> nodeList = new List<IngHomeBottomMenuNodeBase>();

    /// <summary>
    /// 左方のノード.
    /// </summary>
    public IngHomeBottomMenuNodeBase LeftNode
    {
        get
        {
            // OrderIndex is the sibling index, so this relies on the listed nodes occupying
            // sibling slots 0 to Count-1; deleteNode keeps that true by waiting a frame after
            // Destroy.
            return nodeList.Find(n => n.OrderIndex == 0);
        }
    }

    /// <summary>
    /// 右方のノード.
    /// </summary>
    public IngHomeBottomMenuNodeBase RightNode
    {
        get
        {
            // Same rule as LeftNode: with 6 listed nodes this finds the one at sibling index 5.
            return nodeList.Find(n => n.OrderIndex == nodeList.Count - 1);
        }
    }

    /// <summary>
    /// 初期位置.
    /// </summary>
    private Vector3 positionInScene;

    /// <summary>
    /// 速度.
    /// </summary>
    private float velocity;

    /// <summary>
    /// 右余白.
    /// </summary>
    private int paddingVal;

    /// <summary>
    /// キャラノードの生成件数.
    /// </summary>
    private int charCount;

    /// <summary>
    /// 自身のノード描画位置を起点とした　左方シフト位置.
    /// </summary>
    public float LeftShiftPointPosX
    {
        get
        {
            return leftShiftPoint.transform.position.x;
        }
    }

    /// <summary>
    /// 自身のノード描画位置を起点とした　右方シフト位置.
    /// </summary>
    public float RightShiftPointPosX
    {
        get
        {
            return rightShiftPoint.transform.position.x;
        }
    }

    /// <summary>
    /// レイアウト移動回数.
    /// 回数オーバーの場合はダミーノードのみを描画するようにする.
    /// </summary>
    private int maxNodeNum;

    /// <summary>
    /// ドラッグでコンテンツをスクロールできるかどうか.
    /// （ ノード削除中は処理停止させる）.
    /// </summary>
    private bool canDrag;

    /// <summary>
    /// メールの一覧.
    /// </summary>
    private List<IngMailListData> mailDatas;

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
        // The starting position captured here is the target that every moveToCenter eases back to.
        positionInScene = transform.position;

        // 背景タップでもとに戻す.
        detailPanelOutsides.ForEach(o =>
        {
            o.AddCancelSE();
            // Tapping any outside panel closes every node's detail overlay and hides the outside
            // parent, whichever node opened it.
            o.onClick.AddListener(() =>
            {
                nodeList.Where(n => n.DetailNode != null).ForEach(n =>
                {
                    n.DetailNode.HideDetailPanel();
                });

                detailNodeOutsideParent.SetActive(false);
            });
        });
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="task">タスク.</param>
    /// <param name="res">Resource.</param>
    public void Initialize(TaskQueue task, ResIngHomeMain res)
    {
        // Drag stays enabled until deleteNode clears it during a removal.
        canDrag = true;

        // メール通知初期化.
        if (1 <= res.mailList.Length)
        {
            // The mail node is shown only when the response holds at least one mail entry.
            mailNode.Initialize(res, task);
            mailNode.transform.SetParent(transform);
            mailNode.gameObject.SetActive(true);
            nodeList.Add(mailNode);
        }

        // maxNodeNum is the ScreenManager value derived from 6 and 7 by aspect ratio, rounded up.
        // It caps the total of real plus dummy nodes.
        maxNodeNum = Mathf.CeilToInt(ScreenManager.GetFloatFilteredByAspectRatio(MaxNodeNum, MaxNodeNumOfWideAspect));

        // スケジュール通知初期化（　スケジュール通知存在時はキャラノードの生成件数を調整）.
        var isLesson = 0 < res.lessonInfoList.Length;
        // With a lesson present, considerLesson keeps one slot free so the schedule node added
        // next still fits under maxNodeNum.
        createCharacterNodes(res, task, isLesson, true);
        if (isLesson)
        {
            scheduleNode.Initialize(res, task);
            scheduleNode.transform.SetParent(transform);
            scheduleNode.gameObject.SetActive(true);
            nodeList.Add(scheduleNode);
        }

        // 事前に用意したチル数に満たない分はダミーノードを生成.
        createDummyNodes(res, task);

        // 詳細オブジェクトの表示状態でアウトサイドパネルの表示を制御.
        nodeList.Where(n => n.DetailNode != null).ForEach(n =>
        {
            // Showing any detail overlay raises the outside panel that catches taps to close it;
            // hiding one lowers it.
            n.DetailNode.OnShow += () => detailNodeOutsideParent.SetActive(true);
            n.DetailNode.OnHide += () => detailNodeOutsideParent.SetActive(false);
        });

        // サイズ調整.
        paddingVal = (int)((baseRectTrans.sizeDelta.x / 2f) + showPoint.transform.position.x);
        // paddingVal is half the base rect width plus showPoint's world x, e.g. width 400 and x
        // -100 give 200 - 100 = 100. resetLayout restores this left padding, and the right-aligned
        // layout reuses it.
        layoutGroup.padding.left = paddingVal;

        // 位置調整
        StartCoroutine(moveToCenter(0f));

        // Sets which nodes accept icon taps for the initial order.
        toggleNodeIcons();

        // 通知関係初期化.
        trainingMenu.OnUpdateOrnament += UpdateAllCharacterStatus;
        // mailDatas is assigned at the top of this handler, so the deferred createCharacterNodes
        // call with isFirst false reads the latest list.
        mailList.OnUpdateData += (List<IngMailListData> data) =>
        {
            mailDatas = data;

            // After deleteNode destroys the mail node, Unity's null comparison on the destroyed
            // object is true, so later updates stop here.
            if (mailNode == null)
            {
                return;
            }

            if (mailNode.gameObject.activeSelf)
            {
                // The node is removed only when no entry is unread. A fresh TaskQueue collects the
                // new nodes' setup work and is started at the end.
                if (!data.Any(d => d.ResData.unread))
                {
                    var _task = new TaskQueue();
                    deleteNode(mailNode, () =>
                    {
                        // considerLesson is false because the schedule node already holds its
                        // slot, so characters fill up to maxNodeNum. charCount continues from
                        // where the first pass stopped.
                        createCharacterNodes(res, _task, false, false);
                        createDummyNodes(res, _task);
                        // Plays the shift animation on the new right end so the refilled strip
                        // slides in, then restores the left node's side panel and tap borders.
                        RightNode.PlayShiftAnimation(IngHomeBottomMenuManager.ShiftDirection.Right);
                        LeftNode.ShowSidePanel();
                        toggleNodeIcons();
                        _task.Start();
                    });
                }
            }
        };
    }

    /// <summary>
    /// キャラクターノードの作成.
    /// </summary>
    /// <param name="res">サーバーデータ群.</param>
    /// <param name="task">タスク.</param>
    /// <param name="considerLesson">スケジュール通知存在時はキャラノードの生成件数を調整するかどうか.</param>
    /// <param name="isFirst">初回作成かどうか.</param>
    private void createCharacterNodes(ResIngHomeMain res, TaskQueue task, bool considerLesson, bool isFirst)
    {
        // Indexes characters by charCount, not i, so a second call resumes after the characters
        // already shown. Example: 3 characters with mail and lesson present and maxNodeNum 6:
        // nodes grow from 1 to 4 and the loop ends, then the schedule node makes 5 and one dummy
        // makes 6. After the mail node is deleted, a second call finds charCount 3 above Length -
        // 1 = 2 and breaks at once.
        for (int i = 0; i < res.characterInfoList.Length; i++)
        {
            var isNodeMax = nodeList.Count >= maxNodeNum;                           // ノード最大数.
            var isLessonForLayoutAdjust = considerLesson && nodeList.Count >= maxNodeNum - 1;   // スケジュールを考慮して最大アイコン数調整.
            // isShortOfCharNum becomes true once charCount reaches Length, the point where
            // characterInfoList[charCount] would run past the array.
            var isShortOfCharNum = res.characterInfoList.Length - 1 < charCount;    // キャラデータ不足により生成できない場合.
            if (isNodeMax || isLessonForLayoutAdjust || isShortOfCharNum)
            {
                break;
            }

            var node = Instantiate(charNode);
            node.name = node.name.Replace("(Clone)", i.ToString());
            node.Initialize(res, task);
            // The first pass uses the mail list from the response; later passes use mailDatas set
            // by the mail update handler.
            node.SetData(res.characterInfoList[charCount], isFirst ? res.mailList : mailDatas.Select(d => d.ResData).ToArray());
            node.transform.SetParent(transform);
            node.gameObject.SetActive(true);
            nodeList.Add(node);
            charCount++;
        }
    }

    /// <summary>
    /// ダミーノードの生成.
    /// </summary>
    /// <param name="res">サーバーデータ郡.</param>
    /// <param name="task">Task.</param>
    private void createDummyNodes(ResIngHomeMain res, TaskQueue task)
    {
        // Pads from the current count up to maxNodeNum, so it adds nothing when the strip is
        // already full; with 5 nodes and maxNodeNum 6 it adds one.
        for (int i = nodeList.Count; i < maxNodeNum; i++)
        {
            var node = Instantiate(dummyNode);
            node.Initialize(res, task);
            node.transform.SetParent(transform);
            node.gameObject.SetActive(true);
            nodeList.Add(node);
        }
    }

    /// <summary>
    /// ドラッグ開始時に発生する処理.
    /// </summary>
    /// <param name="data">ドラッグデータ.</param>
    public void OnBeginDrag(PointerEventData data)
    {
        if (!canDrag) { return; }

        // Stops any running inertia or centring coroutine so the drag takes over the strip's
        // position directly.
        StopAllCoroutines();
        // The left node's side panel collapses while dragging; moveToCenter reopens it.
        if (LeftNode.IsShowSidePanel)
        {
            LeftNode.HideSidePanel(null);
        }

        HideAllDetailPanel();
        velocity = 0f;
    }

    /// <summary>
    /// ドラッグ処理.
    /// </summary>
    /// <param name="data">ドラッグデータ.</param>
    public void OnDrag(PointerEventData data)
    {
        if (!canDrag) { return; }

        // Clamping each frame's delta to ±100 keeps one fast swipe from throwing the strip too
        // far.
        var x = Mathf.Clamp(data.delta.x, -MaxScrollDeltaX, MaxScrollDeltaX);   // 慣性時のスクロール値調整.
        addX(x);
        // velocity is a running average of its previous value and the clamped delta, e.g. starting
        // at 0, deltas of 40 and 40 give 20 then 30. inertiaScroll uses it as the per-frame step.
        velocity = (velocity + x) / 2;
    }

    /// <summary>
    /// ドラッグ終了時に発生する処理.
    /// </summary>
    /// <param name="data">ドラッグデータ.</param>
    public void OnEndDrag(PointerEventData data)
    {
        if (!canDrag) { return; }

        StartCoroutine(inertiaScroll());
    }

    /// <summary>
    /// 詳細部を全て閉じる.
    /// </summary>
    public void HideAllDetailPanel()
    {
        nodeList.ForEach(n => n.ToggleDetailPanel(false));
    }

    /// <summary>
    /// 全てのキャラノードのステータスを更新する.
    /// </summary>
    public void UpdateAllCharacterStatus()
    {
        nodeList.OfType<IngHomeCharacterNode>().ForEach(n =>
        {
            n.UpdateStatus();
            (n.DetailNode as IngHomeCharacterDetailNode).UpdateOrnamentData();
        });
    }

    /// <summary>
    /// 慣性スクロール.
    /// </summary>
    /// <returns>コルーチン.</returns>
    private IEnumerator inertiaScroll()
    {
        // Continues while speed exceeds 3% of one node width, e.g. a width of 200 gives a cutoff
        // of 6. Starting from 30, each frame multiplies by 0.85 (25.5, 21.7, ...) and the loop
        // ends after about ten frames.
        while (Mathf.Abs(velocity) > nodeSize.x * MovePickupMaxSpeed)
        {
            addX(velocity);
            velocity *= Inertia;
            yield return null;
        }

        // Once the strip stops, the ends are checked for wrap-around once more and the strip is
        // eased back to centre.
        alignNodes();
    }

    /// <summary>
    /// ノードの編集処理.
    /// レイアウト調整、描画位置調整を行う.
    /// </summary>
    private void alignNodes()
    {
        changeNodeOrder();

        // Clears any remaining coroutine so only one centring move runs.
        StopAllCoroutines();

        StartCoroutine(moveToCenter());
    }

    /// <summary>
    /// 表示中央に移動させる.
    /// </summary>
    /// <param name="moveTime">移動時間（秒）.</param>
    /// <returns>-</returns>
    private IEnumerator moveToCenter(float moveTime = MoveTime)
    {
        // Waits a frame before reading the position, after any reorder and layout change made in
        // the same frame.
        yield return null;

        var from = transform.position.x;
        var to = positionInScene.x;
        // Initialize passes 0 seconds; other calls use MoveTime of 0.5 seconds.
        yield return StartCoroutine(GameUtility.Easing(moveTime, v => transform.SetPositionX(Mathf.Lerp(from, to, v)), null));

        // ポジションの調整終了後にレイアウトを下に戻しておく.
        if (layoutGroup.childAlignment == TextAnchor.UpperRight)
        {
            resetLayout();
        }

        // ノードの入れ替えアニメーションが完了したら、再描画.
        while (LeftNode.IsShifting || RightNode.IsShifting)
        {
            // Waits until both end nodes finish their shift animations before opening the left
            // side panel.
            yield return null;
        }

        if (!LeftNode.IsShowSidePanel)
        {
            LeftNode.ShowSidePanel();
        }
    }

    /// <summary>
    /// x座標加算.
    /// </summary>
    /// <param name="x">x加算値.</param>
    private void addX(float x)
    {
        // Every drag or inertia step checks for wrap-around right after moving.
        transform.SetPositionX(transform.position.x + x);

        // レイヤー変更処理.
        changeNodeOrder();
    }

    /// <summary>
    /// レイヤー変更処理.
    /// 表示上は返事がするが内部的にはレイヤーを変更せずに処理.
    /// 左端に達すると右端に、右端に達すると左端に変更する.
    /// </summary>
    private void changeNodeOrder()
    {
        // Left wrap: when the leftmost node passes leftShiftPoint, side panels collapse without
        // animation, the layout returns to left alignment, and the node moves to the last sibling
        // slot. The strip then moves right by one node width, so the other nodes keep their
        // on-screen positions.
        if (LeftNode.transform.position.x < leftShiftPoint.transform.position.x)
        {
            nodeList.ForEach(n => n.HideSidePanel(null, true));
            resetLayout();

            LeftNode.ToggleDetailPanel(false, true, true);
            if (LeftNode.DetailNode != null)
            {
                LeftNode.DetailNode.transform.SetAsLastSibling();
            }
            LeftNode.transform.SetAsLastSibling();
            transform.AddPositionX(nodeSize.x);

            // The moved node is now RightNode, and its shift animation plays from the right edge.
            RightNode.PlayShiftAnimation(IngHomeBottomMenuManager.ShiftDirection.Right);

            // Tap borders depend on order, so they are recomputed after each wrap.
            toggleNodeIcons();

            // 左右移動の効果音再生.
            SoundManager.Instance.PlaySE(SE.SelectCursor);
        }

        // The right wrap mirrors the left one: the rightmost node moves to sibling slot 0 and the
        // strip moves left by one node width.
        if (RightNode.transform.position.x > rightShiftPoint.transform.position.x)
        {
            // フィールドに戻る場合は、サイドパネルを隠してから移動.
            if (LeftNode.IsAnimatingSidePanel)
            {
                // While the left node's side panel is still animating, the wrap waits until the
                // strip's local x reaches 70.
                if (transform.localPosition.x < ShiftBorderOfPosition)
                {
                    return;
                }
            }
            nodeList.ForEach(n => n.HideSidePanel(null, true));

            // Right alignment with right padding of paddingVal minus a margin of 80 or 10 (by
            // aspect) anchors the strip from the right while the new first node animates in, e.g.
            // 100 - 80 = 20. moveToCenter calls resetLayout afterwards.
            layoutGroup.childAlignment = TextAnchor.UpperRight;
            layoutGroup.padding.left = 0;
            var margin = (int)ScreenManager.GetFloatFilteredByAspectRatio(RightPaddingMarginForStandardAspect, RightPaddingMarginForWideAspect); // ワイドの場合は余白減らす.
            layoutGroup.padding.right = paddingVal - margin;

            RightNode.ToggleDetailPanel(false, true, true);
            if (RightNode.DetailNode != null)
            {
                RightNode.DetailNode.transform.SetAsLastSibling();
            }
            RightNode.transform.SetAsFirstSibling();
            transform.AddPositionX(-nodeSize.x);

            // The node now at index 0 plays its shift animation from the left edge.
            LeftNode.PlayShiftAnimation(IngHomeBottomMenuManager.ShiftDirection.Left);

            toggleNodeIcons();

            // 左右移動の効果音再生.
            SoundManager.Instance.PlaySE(SE.SelectCursor);
        }
    }

    /// <summary>
    /// レイアウトを下に戻す.
    /// </summary>
    private void resetLayout()
    {
        // Restores the default left-anchored layout with the paddingVal set in Initialize.
        layoutGroup.childAlignment = TextAnchor.UpperLeft;
        layoutGroup.padding.left = paddingVal;
        layoutGroup.padding.right = 0;
    }

    /// <summary>
    /// アイコンの有効/無効.
    /// </summary>
    private void toggleNodeIcons()
    {
        // The tappable counts depend on whether the left node has a detail overlay.
        var isNeitherHasDetailNode = LeftNode.DetailNode == null;
        var pickUpNodeNum = isNeitherHasDetailNode ? 0 : DisableNodeNumForWideAspect;       // 最初と最後のアイコン数.
        var unPickUpNodeNum = isNeitherHasDetailNode ? 1 : DisableNodeNumForWideAspect + 1; // 中央の無効化数(詳細部は押管理しないのでその分プラス）.
        // ScreenManager picks between the two counts by aspect ratio, and the result is rounded
        // up. With 6 nodes and a left detail node the value lies between 3 and 4; without one it
        // lies between 5 and 6.
        float disableBorder = ScreenManager.GetFloatFilteredByAspectRatio(nodeList.Count - unPickUpNodeNum, nodeList.Count - pickUpNodeNum); // 押下不可の閾値.
        disableBorder = Mathf.CeilToInt(disableBorder);
        // Nodes with a sibling index below the border accept taps; the rest get their cover shown
        // through CanTapIcon.
        nodeList.ForEach(n => n.CanTapIcon = n.OrderIndex < disableBorder);
    }

    /// <summary>
    /// ノードの削除.
    /// </summary>
    /// <param name="target">削除対象.</param>
    /// <param name="callback">削除終了時に実施するコールバック.</param>
    private void deleteNode(IngHomeBottomMenuNodeBase target, Action callback)
    {
        // Drag is blocked from the start of the removal until a frame after the objects are
        // destroyed.
        canDrag = false;

        // Removing the node from the list first makes LeftNode, RightNode and Count ignore it
        // while it animates out.
        nodeList.Remove(target);
        target.DisableNode(() =>
        {
            // A node without a detail node has none to destroy.
            if (target.DetailNode != null)
            {
                Destroy(target.DetailNode.gameObject);
            }
            Destroy(target.gameObject);
            // Unity destroys objects at the end of the frame, so waiting one frame lets sibling
            // indices close the gap before drag resumes and the callback rebuilds the strip.
            StartCoroutine(GameUtility.WaitFrame(() =>
            {
                canDrag = true;
                callback();
            }, 1));
        });
    }
}
