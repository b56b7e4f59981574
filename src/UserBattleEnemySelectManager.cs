/*
 * Lets the player pick an opponent for a user battle, optionally tied to a collection item. Start
 * either reuses the enemy list carried in the load parameter or fetches one. Then initialize
 * builds the unit, unit-edit, reload and battle buttons, the item image and the enemy list.
 * saveState stores the list and the picked index as the scene's back parameter, and a load
 * parameter that already carries a list skips the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Network;
using Donuts.Datas;
using Donuts.Common;
using UnityEngine.Events;

/// <summary>
/// CollectItemId 0 means no item; a null EnemyList forces a fetch; PickupId is the list index to
/// preselect.
/// </summary>
public class UserBattleEnemySelectLoadParameter : ISceneLoadParameter {
  public UserBattleEnemySelectLoadParameter(long collectItemId, List<Enemy> enemyList = null, int pickupId = 0) {
    this.CollectItemId = collectItemId;
    this.EnemyList = enemyList;
    this.PickupId = pickupId;
  }

  public long CollectItemId { get; private set; }
  public List<Enemy> EnemyList { get; private set; }
  public int PickupId { get; private set; }
}

public class UserBattleEnemySelectManager : SceneBase {
  [SerializeField]
  private CollectEnemyListManager collectEnemyListManager;
  [SerializeField]
  private ButtonGroupManager buttonGroupManager;
  [SerializeField]
  private StatusGauges statusGauges;
  [SerializeField]
  private MessageBar messageBar;
  [SerializeField]
  private UnitChangeFrame unitChangePanel;
  [SerializeField]
  private Button collectItemButton;
  [SerializeField]
  private RawImage collectItemImage;
  [SerializeField]
  private Text itemName;

  private UserBattleEnemySelectLoadParameter param;

  private List<Enemy> enemyList;

  protected override Title title {
    get {
      return Title.UserBattleStage;
    }
  }

  protected override Title firstViewId {
    get {
      return Title.UserBattleStageSelectEnemy_NoFile;
    }
  }

  public CommandButton BattleButton { get; private set; }

  void Start() {
    param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as UserBattleEnemySelectLoadParameter;
    // param is used without a null check, so the scene must be entered with this parameter type.
    if (param.EnemyList == null) {
      enemyListConnection(initialize);
    } else {
      enemyList = param.EnemyList;
      initialize();
    }

    collectItemButton.AddTapSE();
    collectItemButton.onClick.AddListener(() => {
      SingletonMonoBehaviour<SceneManager>.Instance.Back();
    });
  }

  private void enemyListConnection(Action callback) {
    Request<ResUserBattleSelectPlayer> req;
    // Id 0 sends the request with no parameters; otherwise collectionItemId is added.
    if (param.CollectItemId == 0) {
      req = SingletonBase<ApiClient>.Instance.MakeRequest<ResUserBattleSelectPlayer>();
    } else {
      req = SingletonBase<ApiClient>.Instance.MakeRequest<ResUserBattleSelectPlayer>(new StringParam<long>("collectionItemId", param.CollectItemId));
    }
    req.OnSuccess += (res) => {
      // Copies the returned user status into the shared player before replacing the list.
      Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
      enemyList = res.enemyList.ToList();
      callback();
    };
    req.OnError += (err) => {
      // An error reaches onLoadError only when no list was ever loaded; a failed reload keeps the
      // old list.
      if (enemyList == null) {
        onLoadError();
      }
    };
    StartCoroutine(req.Connect());
  }

  private void initialize() {
    messageBar.UpdateText(MessageID.UserBattleSelectEnemy);

    unitChangePanel.Initialize(initTask);
    buttonGroupManager.AddButtonGroup(initTask, new[] {
          (Action<CommandButton>)((button) => {
          button.AfterAnimation += () => {
            // Turns the picked user id into its list index before saving the state for the trip to
            // unit editing.
            var userId = collectEnemyListManager.PickupedData.UserId;
            var current = enemyList.FirstOrDefault(e => e.userId == userId);
            var pickupId = enemyList.IndexOf(current);
            saveState(pickupId);
          };
          // This local param shadows the field and only configures the unit edit load.
          var param = new UnitEditLoadParameter(true, UnitEditManager.EditType.Battle);
          button.ChangeType(Title.UnitSelect, MessageID.ButtonLabelUnitEdit);
          button.LoadOnTap(Scene.UnitEdit, param);
        }),
          (Action<CommandButton>)((button) => {
            button.ChangeType(Title.Reload, MessageID.ButtonLabelUpdate);
            button.ButtonTapped += () => {
              enemyListConnection(() => {
                var datas = enemyList.Select(e => new CollectEnemyListData(e, saveState)).ToList();
            // Battle stays disabled while the reloaded list is empty.
            BattleButton.IsEnabled = datas.Count != 0;
                collectEnemyListManager.Reload(datas);
              });
            };
          }),
          (Action<CommandButton>)((button) => {
            // Kept so the reload handler can toggle it later.
            BattleButton = button;
            button.IsEnabled = enemyList.Count != 0;
            // The user id getter is passed unevaluated, so it gives whichever enemy is picked when
            // it is called.
            button.SetUserBattle(() => collectEnemyListManager.PickupedData.UserId, param.CollectItemId);
          }),
    });

    // Without an item, face card 0 and the no-item message are shown, aligned to the upper centre.
    if (param.CollectItemId == 0) {
      this.initTask.EnqueueLoadTexture(CardMaster.GetCardFaceFileName(0), t => {
        this.collectItemImage.texture = t;
        this.itemName.text = MessageManager.GetMessage(MessageID.UserBattleNoSelectCollectItem);
        this.itemName.alignment = TextAnchor.UpperCenter;
      });
    } else {
      var collectItemMaster = CollectionItemMaster.GetByPK(param.CollectItemId);
      this.initTask.EnqueueLoadTexture(collectItemMaster.GetItemFileName(), t => {
        this.collectItemImage.texture = t;
        this.itemName.text = collectItemMaster.CollectionItemName;
      });
    }

    initTask.Enqueue(() => {
      var datas = enemyList.Select(e => new CollectEnemyListData(e, saveState)).ToList();
      // param.PickupId, 0 by default, selects the initial pick.
      collectEnemyListManager.MakeList(datas, initTask.Next, 0, 0, -1, -1, param.PickupId);
    });
    startTask();
  }

  /// <summary>
  /// Replaces the back parameter with one that carries the current item id, the enemy list and the
  /// given index.
  /// </summary>
  private void saveState(int id) {
    var param = new UserBattleEnemySelectLoadParameter(this.param.CollectItemId, enemyList, id);
    SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(param);
  }
}
