/*
 * A tab menu node that stores its manager and index, asks the manager to activate it when its
 * button is tapped, and shows either the active or the inactive label to match its state.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CircleTabListMenuNode : TabListMenuNode {
  [SerializeField]
  protected Text activeText;

  [SerializeField]
  protected Text deactiveText;

  public override void SetData (TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index)
  {
    this.manager = manager;

    gameObject.SetActive(true);
    menuButton.onClick.AddListener(() => manager.Activate(this));
    menuButton.AddTapSE();
    Index = index;
  }

  public override void SetActive (bool isActive)
  {
    base.SetActive (isActive);
    // Only Simple-type images are resized to their sprite's native size; other image types keep
    // their current size.
    if (menuButton.image.type == Image.Type.Simple)
      menuButton.image.SetNativeSize();

    // Toggle text activation
    activeText.gameObject.SetActive(isActive);
    deactiveText.gameObject.SetActive(!isActive);
  }
}
