/*
 * Base scene for screens with a menu and a content area. The initialize overloads wrap a single
 * item or a flat list into groups and pass them to the menu with the inherited init task. Activate
 * is the one entry point for selecting a node.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニュー画面と項目画面が切り替えれる画面のシーンの親クラス
/// </summary>
public class TabListSceneBase : SceneBase {
  /// <summary>
  /// ポリモーフィズム化したメニューの見栄えを作る
  /// </summary>
  [SerializeField] protected TabListMenu menu;
  [SerializeField] protected MessageBar messageBar;

  protected override bool isOldDesign { get { return false; } }

  /// <summary>
  /// メニューを一つ作るとき 専用
  /// </summary>
  protected virtual void initialize(TabListMenuData item, int firstSelectIndex=0) {
    initialize(new TabListMenuData[]{ item }, firstSelectIndex);
  }

  /// <summary>
  /// 何も分類分けしないときに使う初期化
  /// </summary>
  protected virtual void initialize(TabListMenuData[] items, int firstSelectIndex=0) {
    initialize(new TabListMenuData[][]{ items }, firstSelectIndex);
  }

  /// <summary>
  /// 分類分けするのに他のノードとは違う見栄えにしたいなら個別に初期化する形
  /// </summary>
  protected virtual void initialize(TabListMenuData[][] items, int firstSelectIndex=0) {
    menu.Initialize(initTask, items, this, firstSelectIndex);
  }

  public virtual void Activate(TabListMenuNode node) {
    menu.OnPickup(node);
    // The message bar is rewritten only when the description changes, so reselecting a node, or
    // picking another with the same text, leaves it untouched.
    if (messageBar != null && messageBar.CurrentText != node.Data.description) {
      messageBar.UpdateText(node.Data.description);
    }
  }
}
