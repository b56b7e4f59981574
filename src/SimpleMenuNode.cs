/*
 * Menu node for simple menus. It shows a label sprite chosen by category number and swaps between
 * the normal and active sprite arrays as the node is selected or deselected.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ショッピング、イベント、ルーレット に使われているメニュー画面のノード
/// </summary>
public class SimpleMenuNode : TabListMenuNode {
  [SerializeField] private Image label;
  [SerializeField] private Sprite[] normalLabels;
  [SerializeField] private Sprite[] activeLabels;

  protected int categoryNumber;

  public override void SetData(TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index) {
    base.SetData(manager, task, data, index);

    // Subclasses set categoryNumber in setCategory; by default it stays 0. Both sprite arrays need
    // an entry at that index.
    setCategory(data);
    label.sprite = normalLabels[categoryNumber];
    label.SetNativeSize();
  }

  protected virtual void setCategory(TabListMenuData data){}

  public override void SetActive(bool isActive) {
    base.SetActive(isActive);

    var changeState = isActive ? activeLabels[categoryNumber] : normalLabels[categoryNumber];
    label.sprite = changeState;
    label.SetNativeSize();
  }
}
