/*
 * Opens the user-battle screen for one collection set, whose id arrives in the scene load
 * parameter. Start fetches the collection and finds the matching set. It may queue the reward card
 * texture, then wires a back button, fills the item panel, adds a battle-history button and starts
 * the queued init tasks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using UnityEngine.Events;
using NetworkModel;

/// <summary>
/// Carries the chosen set id into the scene; Start reads it back from SceneManager.LoadParameter.
/// </summary>
public class UserBattleCollectItemLoadParameter : ISceneLoadParameter {
  public UserBattleCollectItemLoadParameter(long collectItemSetId) {
    this.CollectItemSetId = collectItemSetId;
  }

  public long CollectItemSetId { get; private set; }
}

public class UserBattleCollectItemManager : SceneBase {
  [SerializeField]
  private RawImage setCardImage;
  [SerializeField]
  private CollectItemsPanel collectItemsPanel;
  [SerializeField]
  private Button collectionSetButton;
  [SerializeField]
  private ButtonGroupManager buttonGroupManager;
  [SerializeField]
  private StatusGauges statusGauges;
  [SerializeField]
  private MessageBar messageBar;

  protected override Title title {
    get {
      return Title.UserBattleStage;
    }
  }

  protected override Title firstViewId {
    get {
      return Title.UserBattleStageSelectItem_NoFile;
    }
  }

  private void Start() {
    var param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as UserBattleCollectItemLoadParameter;
    // A missing parameter or one of a different type leaves the scene with no request and no
    // setup.
    if (param != null) {
      var req = this.makeSceneRequest<ResCollection>();
      req.OnSuccess += (res) => {
        // First throws when no set has that id, which ends this handler before any setup.
        var targetSet = res.userCollectionSetList.First(c => c.collectionSetId == param.CollectItemSetId);
        // The reward card image loads only for a nonzero id whose set has a nonzero completeCount.
        if (param.CollectItemSetId != 0 && targetSet.completeCount != 0) {
          var cardFileName = CardMaster.GetCardFileName(CollectionSetMaster.GetByPK(param.CollectItemSetId).RewardCardId);
          this.initTask.EnqueueLoadTexture(cardFileName, t => this.setCardImage.texture = t);
        }
        collectionSetButton.AddTapSE();
        collectionSetButton.onClick.AddListener(() => {
          SingletonMonoBehaviour<SceneManager>.Instance.Back();
        });

        messageBar.UpdateText(MessageID.UserBattleSelectItemOrCollectGuard);
        collectItemsPanel.Initialize(initTask, targetSet.userCollectionItemList.ToList(), (int)param.CollectItemSetId);
        buttonGroupManager.AddButtonGroup(initTask, new[] {
          (System.Action<CommandButton>)((button) => {
            button.ChangeType( Title.BattleStage, MessageID.ButtonLabelBattleHistory);
            button.LoadOnTap(Scene.BattleLog);
          }),
        });
        // Starts the queue only after the texture, the panel and the buttons have all been given
        // initTask.
        startTask();
        
      };
      StartCoroutine(req.Connect());
    }
  }
}
