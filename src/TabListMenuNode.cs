/*
 * Base class for one menu entry. It stores its data and list index, loads the normal and active
 * button sprites from the data's MenuPath, and toggles its frame and button on selection. Tapping
 * the button asks the scene manager to activate this node; the manager forwards it to the menu's
 * OnPickup, which calls SetActive on every node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポリモーフィズム化した概念的なメニュー画面のメニュー一つ分の見栄えと装飾をする親クラス
/// </summary>
public class TabListMenuNode : MonoBehaviour {
  /// <summary>
  /// 未開放通知
  /// ただ点滅してほしいだけなのでこれの表示非表示を切り替えるだけ
  /// </summary>
  [SerializeField]
  protected Image notify;
  /// <summary>
  /// デフォルトフレームとアクティブフレーム
  /// SetActiveでenabledを触る
  /// </summary>
  [SerializeField]
  protected Image menuFrame;
  /// <summary>
  /// メニューの項目
  /// 常時表示で、非アクティブだったら押せる仕様になってる
  /// </summary>
  [SerializeField]
  protected Button menuButton;

  protected TabListSceneBase manager;

  /// <summary>
  /// 表示するメニューに必要なデータ
  /// </summary>
  public TabListMenuData Data { get; protected set; }

  /// <summary>
  /// ポリモーフィズム化したメニューの何番目に選ばれたか
  /// </summary>
  public int Index { get; protected set; }

  public virtual void SetData(TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index) {
    this.manager = manager;
    // The node passes itself, so the manager knows which entry to select.
    menuButton.onClick.AddListener(() => {
      manager.Activate(this);
    });
    menuButton.AddTapSE();
    Index = index;

    gameObject.SetActive(true);

    updateData(task, data);
  }

  /// <summary>
  /// データが更新された時に通常のメニュー画像から書き換える
  /// </summary>
  protected void updateData(TaskQueue task, TabListMenuData data) {
    Data = data;

    if(!string.IsNullOrEmpty(data.MenuPath)){
      setTexture(task, menuButton, data.MenuPath);
    }
  }

  /// <summary>
  /// The active sprite path inserts "_active" before the first dot, so "menu_event.png" becomes
  /// "menu_event_active.png". A path with no dot makes Insert throw.
  /// </summary>
  protected virtual void setTexture(TaskQueue task, Button button, string path) {
    // 通常状態の見栄えを取得
    task.EnqueueLoadTexture(path, (tex) => {
      button.image.sprite = tex.ToSprite();
    });

    // ピックされた時の見栄えを取得
    task.EnqueueLoadTexture(path.Insert(path.IndexOf("."), "_active"), (tex) => {
      Sprite wakuSprite = tex.ToSprite();
      button.ChangeSpriteState(null, wakuSprite);
    });
  }

  /// <summary>
  /// シートメニュー画面が操作された時の対応
  /// </summary>
  public virtual void SetActive(bool isActive) {
    menuFrame.enabled = isActive;
    // The frame shows only on the selected node, and that node's button is disabled so it cannot
    // be picked again.
    menuButton.interactable = !isActive;
  }

  /// <summary>
  /// 新規データの追加によってアラートの更新をする場合はこれを呼び出す
  /// </summary>
  public void UpdateNotify(bool isShow) {
    notify.gameObject.SetActive(isShow);
  }
}
