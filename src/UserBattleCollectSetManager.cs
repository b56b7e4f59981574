/*
 * Shows the user-battle list of collection sets. Start fetches the collection, and initialize sets
 * the guide text and adds a battle-history button. It then queues building the list: one entry
 * made from null first, followed by one entry per user set. MakeList receives initTask.Next so the
 * queue continues after the list is built.
 */
using System;
using System.Collections.Generic;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class UserBattleCollectSetManager : SceneBase {
  [SerializeField]
  private RawImage setCardImage;
  [SerializeField]
  private CollectSetListManager collectSetlistManager;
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

  private void Start() {
    var req = this.makeSceneRequest<ResCollection>();
    req.OnSuccess += (res) => {
      initialize(res);
    };
    StartCoroutine(req.Connect());
  }

  private void initialize(ResCollection res) {
    messageBar.UpdateText(MessageID.UserBattleSelectSetOrCollectGuard);
    
    buttonGroupManager.AddButtonGroup(initTask, new[] {
          (System.Action<CommandButton>)((button) => {
            button.ChangeType( Title.BattleStage, MessageID.ButtonLabelBattleHistory);
            button.LoadOnTap(Scene.BattleLog);
          }),
    });


    initTask.Enqueue(() => {
      var dataList = new List<CollectSetListData>();
      // The null-backed entry always comes first, so three sets give a list of four entries.
      var allData = new CollectSetListData(null);
      dataList.Add(allData);
      foreach (var current in res.userCollectionSetList) {
        var data = new CollectSetListData(current);
        dataList.Add(data);
      }
      this.collectSetlistManager.MakeList(dataList, initTask.Next);
    });
    // Begins running the queued steps, including the list build.
    startTask();
  }
}
