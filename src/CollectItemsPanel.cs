/*
 * Slides a column of collection item rows in from the right, one after another, then removes the
 * mask and enables touch. Initialize gives each row its data and a setup callback that places the
 * row past the mask and, if the row is active, adds a delayed tween to the shared animation
 * delegate. A queued task then appends task.Next and runs that delegate. Each finished tween calls
 * onCompleteSlideIn, and the counter there finishes setup on the last completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Network;
using Donuts.Common;

public class CollectItemsPanel : MonoBehaviour {
  private const float AnimationDelay = 0.2f;
  private const float AnimationTime = 0.4f;
  [SerializeField]
  private Image maskImage;
  [SerializeField]
  private Mask mask;
  [SerializeField]
  private List<CollectItemInfo> itemInfoList;
  private int collectSetId;
  private List<UserCollectionItem> userCollectionItemList;
  private int nodeCounter;
  private Action animation;

  public void Initialize(TaskQueue task, List<UserCollectionItem> dataList, int collectSetId) {
    this.userCollectionItemList = dataList;
    this.collectSetId = collectSetId;
    var maskSize = mask.GetComponent<RectTransform>().sizeDelta;
    this.animation = null;
    foreach (var current in itemInfoList) {
      current.GetComponent<Image>().raycastTarget = false;
    }
    // Rows pair with data by index, so dataList needs at least as many entries as itemInfoList.
    for (var i = 0; i < this.itemInfoList.Count; i++) {
      // j copies i so each closure keeps its own index.
      var j = i;
      this.itemInfoList[j].Initialize(task, this, this.userCollectionItemList[j], () => {
        var r = this.itemInfoList[j].GetComponent<RectTransform>();
        // Starts one mask width to the right and stacks by row height: row 2 with height 100 sits
        // at y = -200.
        r.anchoredPosition = new Vector2(maskSize.x, -r.sizeDelta.y * j);
        slideIn(r.gameObject, j, maskSize);
      });
    }
    task.Enqueue(() => {
      this.animation += task.Next;
      if (this.animation != null) {
        this.animation();
      }
    });
  }

  private void slideIn(GameObject targetObj, int count, Vector2 maskSize) {
    if (targetObj.activeSelf) {
      // Staggers the slides: row 3 starts 0.6 seconds after row 0.
      var delay = count * AnimationDelay;
      this.animation += () => {
        iTween.MoveAdd(targetObj, iTween.Hash(
          "x", -maskSize.x,
          "delay", delay,
          "time", AnimationTime,
          "easeType", iTween.EaseType.easeOutQuad,
          "oncomplete", "onCompleteSlideIn", 
          "oncompletetarget", gameObject));
      };
    }
  }

  private void onCompleteSlideIn() {
    if (this.nodeCounter == this.itemInfoList.Count - 1) {
      this.itemInfoList[0].OnToggleChanged();
      disableMask();
      foreach (var current in this.itemInfoList) {
        current.InitializeAfterAnimation();
        current.GetComponent<Image>().raycastTarget = true;
      }
    }
    this.nodeCounter++;
  }

  private void disableMask() {
    maskImage.enabled = false;
    mask.enabled = false;
  }

  public void UpdateTrapData() {
    var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResCollection>();
    req.OnSuccess += (res) => {
      // First throws if no set matches collectSetId; rows are then refreshed by index.
      var targetSet = res.userCollectionSetList.First(c => c.collectionSetId == this.collectSetId);
      for (var i = 0; i < itemInfoList.Count; i++) {
        this.itemInfoList[i].UpdateData(targetSet.userCollectionItemList[i]);
      }
    };
    StartCoroutine(req.Connect());
  }
}
