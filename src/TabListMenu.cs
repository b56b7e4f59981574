/*
 * Builds and drives a scrolling list of menu nodes and keeps one of them selected. Initialize
 * clones one template node per item and queues a step that enables scrolling when the nodes
 * overflow the mask, selects the first node through the scene manager and positions the view.
 * While the user scrolls, movePickup keeps the selection inside the visible range. The scene's
 * Activate then calls OnPickup, which highlights the node and eases the view so the node is fully
 * visible. A stopwatch skips that easing for selections made by scrolling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

/// <summary>
/// タブリストのメニュー画面のポリモーフィズム化したメニュー
/// </summary>
public class TabListMenu : MonoBehaviour {

  [SerializeField]
  protected TabListMenuNode[] nodeBaseList;
  [SerializeField]
  protected RectTransform viewRectTransform;
  const float AnimationTime = 0.4f;
  /// <summary>
  /// Measured in milliseconds. movePickup restarts the stopwatch just before it activates a node,
  /// so a scroll-driven pickup stays under this limit and the view is not eased.
  /// </summary>
  const long CanPickupMoveTime = 10;
  /// <summary>
  /// Stays true while moveTo eases the view, so OnScroll does not change the selection during the
  /// easing.
  /// </summary>
  bool isMoving = false;

  Stopwatch stopWatch;
  Vector3 originalPosition;
  RectTransform maskRectTrans;
  RectTransform menuNodeRectTrans;
  ScrollRect scrollRect;
  TabListSceneBase manager;
  /// <summary>
  /// 概念的メニューデータ一覧
  /// </summary>
  protected List<TabListMenuNode> nodes;

  /// <summary>
  /// 今選択しているメニューの番号
  /// </summary>
  public int SelectedIndex { get; private set; }
  /// <summary>
  /// 今選択しているメニュー
  /// </summary>
  public TabListMenuNode SelectedNode {
    get {
      return nodes[SelectedIndex];
    }
  }

  /// <summary>
  /// メニューの初期化
  /// </summary>
  public void Initialize(TaskQueue task, TabListMenuData[][] items, TabListSceneBase manager, int firstSelectIndex=0)
  {
    this.manager = manager;
    stopWatch = new System.Diagnostics.Stopwatch();
    originalPosition = viewRectTransform.anchoredPosition;
    menuNodeRectTrans = nodeBaseList[0].GetComponent<RectTransform>();
    scrollRect = GetComponent<ScrollRect>();
    maskRectTrans = GetComponent<RectTransform>();
    nodes = new List<TabListMenuNode>();

    // 渡されたリストの数だけメニューを作る
    for(int i = 0; i<items.Length; i++){
      // Group i uses template nodeBaseList[i], so items must have no more groups than there are
      // templates. Indices run across all groups: groups of 3 and 2 give indices 0 to 4.
      items[i].ForEach(item => {
        var instanceNode = Instantiate<TabListMenuNode>(nodeBaseList[i]);
        instanceNode.SetData(manager, task, item, nodes.Count);

        instanceNode.transform.SetParent(nodeBaseList[i].transform.parent);
        nodes.Add(instanceNode);
      });
    }

    // This queued step ends with task.Next so the queue can move on.
    task.Enqueue(() => {
      if (firstSelectIndex >= nodes.Count) {
        firstSelectIndex = 0;
      }

      // Scrolling turns on only when the nodes are taller than the mask: 6 nodes of 100 in a
      // 500-high mask gives 600 > 500.
      if (menuNodeRectTrans.sizeDelta.y * nodes.Count > maskRectTrans.sizeDelta.y) {
        scrollRect.enabled = true;
      }

      manager.Activate(nodes[firstSelectIndex]);
      // 最後に描画されてメニューノードの表示位置とビューを合わせる
      initializeMenuPosition(firstSelectIndex);
      stopWatch.Reset();
      stopWatch.Start();
      task.Next();
    });
  }

  public void AddData(TabListMenuData item, int nodeBaseIndex=0) {
    var instanceTask = new TaskQueue();
    var instanceNode = Instantiate<TabListMenuNode>(nodeBaseList[nodeBaseIndex]);
    // Each added node gets its own TaskQueue, started at once, so its textures load apart from the
    // scene's init task.
    instanceNode.SetData(manager, instanceTask, item, nodes.Count);
    instanceNode.SetActive(false);

    instanceNode.transform.SetParent(nodeBaseList[nodeBaseIndex].transform.parent);

    nodes.Add(instanceNode);
    instanceTask.Start();
    if(menuNodeRectTrans.sizeDelta.y * nodes.Count > maskRectTrans.sizeDelta.y) {
      scrollRect.enabled = true;
    }
  }

  public void OnScroll() {
    if(!isMoving) {
      movePickup();
    }
  }

  /// <summary>
  /// メニューノードを指定された位置まで移動させる
  /// 位置はビューと合わせている
  /// </summary>
  protected void initializeMenuPosition(int selectIndex) {
    selectIndex = Mathf.Clamp(selectIndex, 0, nodes.Count);

    float dummyX, conditionX;
    dummyX = conditionX = originalPosition.x;

    float moveY, conditionMoveY;
    conditionMoveY = moveY = originalPosition.y;
    // 位置調整
    moveY += menuNodeRectTrans.sizeDelta.y * selectIndex;

    // 移動できる上限の計算
    if(scrollRect.enabled) {
      // The scroll limit is content height minus mask height. With 6 nodes of 100 and a 500 mask,
      // selecting index 3 gives 300 plus the original y, clamped to 100. Without scrolling, the
      // view stays at 0.
      conditionMoveY = menuNodeRectTrans.sizeDelta.y * nodes.Count - maskRectTrans.sizeDelta.y;
    } else {
      conditionMoveY = 0;
    }

    // 移動範囲内に収める
    var movedX = Mathf.Clamp(dummyX, 0, conditionX);
    var movedY = Mathf.Clamp(moveY, 0, conditionMoveY);

    viewRectTransform.anchoredPosition = new Vector2(movedX, movedY);
  }

  /// <summary>
  /// スクロールビュー適用でメニュー操作時に、中央に近いメニューを選択させる
  /// </summary>
  void movePickup() {
    var range = getViewRange();
    // Turns the view range into node indices, then clamps the current selection into them, so it
    // changes only when the selected node leaves the range. With view y 240, mask 500 and node
    // 100, the indices are 2 to 6, and a selection of 0 becomes 2.
    var rangeStart = Mathf.RoundToInt(range.x / menuNodeRectTrans.sizeDelta.y);
    var rangeEnd = Mathf.RoundToInt(range.y / menuNodeRectTrans.sizeDelta.y);
    var nextIndex = Mathf.Clamp(SelectedIndex, rangeStart, rangeEnd);

    stopWatch.Reset();
    stopWatch.Start();
    // 選択してなければ切り替える
    if (SelectedIndex != nextIndex) {
      SoundManager.Instance.PlaySE(SE.SelectCursor);
      manager.Activate(nodes[nextIndex]);
    }
  }

  /// <summary>
  /// 遅延操作を行った時に移動する
  /// </summary>
  public void OnPickup (TabListMenuNode node) {
    nodes.ForEach(n => n.SetActive(n == node));

    SelectedIndex = node.Index;

    stopWatch.Stop();
    if (stopWatch.ElapsedMilliseconds > CanPickupMoveTime) {
      var range = getViewRange();
      var nodeRect = node.GetComponent<RectTransform>();
      Vector2 nodePosition = nodeRect.anchoredPosition;
      // Compares the negated node y with the view range; a node outside the range yields the
      // distance to its nearer edge. With range 200 to 600 and a node at y -650, the move is 50.
      var moveY = -nodePosition.y;
      float move = 0;
      // 上限に達していたら戻す
      if (moveY < range.x) {
        move = moveY - range.x;
      } else if (moveY > range.y) {
        move = moveY - range.y;
      }

      if (move == 0) {
        return;
      }

      // Stops the inertia so it does not fight the easing.
      scrollRect.velocity = Vector2.zero;
      StartCoroutine(moveTo(new Vector2(0,move)));
    }
  }

  /// <summary>
  /// deltaで指定した分だけメニュー移動させるコルーチン
  /// </summary>
  IEnumerator moveTo(Vector2 delta)
  {
    Vector2 from = viewRectTransform.anchoredPosition;
    Vector2 to = from + delta;
    isMoving = true;

    // The lerp factor comes from GameUtility.Easing over AnimationTime, and isMoving is cleared in
    // its completion callback.
    return GameUtility.Easing(AnimationTime, v => {
      viewRectTransform.anchoredPosition = Vector2.Lerp(from, to, v);
    }, () => {
      isMoving = false;
    });
  }

  /// <summary>
  /// 今描画しているビュー範囲を算出
  /// </summary>
  Vector2 getViewRange()
  {
    var viewY = viewRectTransform.anchoredPosition.y;
    // The end subtracts one node height, so it is the largest offset at which a node is still
    // fully inside the mask. View 200, mask 500 and node 100 give 200 to 600.
    return new Vector2(viewY, viewY + maskRectTrans.sizeDelta.y - menuNodeRectTrans.sizeDelta.y);
  }

  /// <summary>
  ///  操作中にシーンを移動するとisMovingが解除されないまま記録されるので
  ///  シーンを入った際にもう一度初期化する
  /// </summary>
  private void OnDisable () {
    isMoving = false;
  }

  public void ForEach (Action<TabListMenuNode> action) {
    nodes.ForEach(action);
  }
}
