/*
 * Shows one collected item's name, held count, image and trap-count badge, and turns a tap into a
 * chain of popups. The info popup offers a battle, which loads the enemy-select scene for this
 * item, or placing guards. With no guard items held (item ID 5), a warning popup leads back to the
 * info popup. Otherwise a quantity popup sends a trap request, and on success the guards are
 * consumed locally and the owning panel refreshes its trap data. Initialize must run first because
 * it stores the record and the panel that every later step reads.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

/// <summary>
/// 獲得アイテム情報
/// </summary>
public class CollectItemInfo : MonoBehaviour , IPointerClickHandler
{
    /// <summary>
    /// 切り替え個数(10)
    /// </summary>
    private const int GuardNumIconChangeBorder = 10;
    /// <summary>
    /// ガード数(1桁)アイコン幅
    /// </summary>
    private const int GuardNumIconSmallWidth = 36;
    /// <summary>
    /// ガード数(2桁以上)アイコン幅
    /// </summary>
    private const int GuardNumIconBigWidth = 46;

    /// <summary>
    /// 回収用ガードのアイテムID
    /// </summary>
    private const long CollectGuardItemId = 5L;

    /// <summary>
    /// 表示切替(表示中の枠をハイライト)
    /// </summary>
    [SerializeField]
    private Toggle toggle;

    /// <summary>
    /// 枠(表示切替)
    /// </summary>
    [SerializeField]
    private Image frame;

    /// <summary>
    /// 回収アイテムイメージ
    /// </summary>
    [SerializeField]
    private RawImage ItemImage;

    /// <summary>
    /// アイテム名テキスト
    /// </summary>
    [SerializeField]
    private Text itemName;

    /// <summary>
    /// 回収アイテム個数
    /// </summary>
    [SerializeField]
    private Text numCount;

    /// <summary>
    /// 罠情報表示ガード
    /// </summary>
    [SerializeField]
    private GameObject guardIcon;

    /// <summary>
    /// ガードに表示する罠の数用アイコン
    /// </summary>
    [SerializeField]
    private RectTransform guardNumIcon;

    /// <summary>
    /// 仕掛罠数表示
    /// </summary>
    [SerializeField]
    private ImageString trapCount;

    /// <summary>
    /// 通常枠
    /// </summary>
    [SerializeField]
    private Sprite normalFrame;

    /// <summary>
    /// ピックアップ枠
    /// </summary>
    [SerializeField]
    private Sprite pickupFrame;

    /// <summary>
    /// 獲得アイテムパネル
    /// </summary>
    private CollectItemsPanel collectItemsPanel;
    
    /// <summary>
    /// 回収アイテム情報
    /// </summary>
    private UserCollectionItem userCollectionItem;

    /// <summary>
    /// 回収アイテムマスターデータ
    /// </summary>
    private CollectionItemMaster collectionItemMaster;

    /// <summary>
    /// アイテム画像
    /// </summary>
    private Texture itemTexture;

    /// <summary>
    /// ガード数アイコン(小)
    /// </summary>
    private Sprite guardNumIconSprite;
    /// <summary>
    /// ガード数アイコン(大)
    /// </summary>
    private Sprite guardNumIconLongSprite;

    /// <summary>
    /// 仕掛け可能罠回数
    /// </summary>
    private readonly int MaxTrapSetNum = (int)ServerConstKey.MaxTrapSetNum.GetValue();
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="task">タスク</param>
    /// <param name="collectItemsPanel">パネルクラス</param>
    /// <param name="data">回収アイテムデータ</param>
    /// <param name="callback">コールバック</param>
    public void Initialize(TaskQueue task, CollectItemsPanel collectItemsPanel, UserCollectionItem data, Action callback)
    {
        // The record and panel are stored at once, but the texture load and the final step only
        // run when the task queue reaches them, so the callback fires after the texture step has
        // been queued.
        userCollectionItem = data;
        this.collectItemsPanel = collectItemsPanel;
        //アイテムマスター
        collectionItemMaster = CollectionItemMaster.GetByPK(data.collectionItemId);
        //アイテム名
        itemName.text = collectionItemMaster.CollectionItemName;
        //アイテム数
        numCount.text = userCollectionItem.retentionNum.ToString();
        //アイテム画像
        task.EnqueueLoadTexture(collectionItemMaster.GetItemFileName(),
            (t) =>
            {
                // The loaded texture is kept in a field as well as assigned to the RawImage.
                itemTexture = t;
                ItemImage.texture = itemTexture;
            });
        // The final queued step hides the guard badge whatever the trap count; only UpdateData,
        // via InitializeAfterAnimation, shows it again. task.Next() must be called here or any
        // steps queued after this one never run.
        task.Enqueue(() =>
        {
            guardIcon.SetActive(false);
            callback();
            task.Next();
        });
    }

    /// <summary>
    /// アニメーション後初期化
    /// </summary>
    public void InitializeAfterAnimation()
    {
        // Reapplies the stored record with no argument, so the badge and count set during
        // Initialize become visible.
        UpdateData();
    }

    /// <summary>
    /// 獲得アイテムデータの更新
    /// </summary>
    public void UpdateData(UserCollectionItem data = null)
    {
        // A null argument keeps the current record, so the same method serves both the
        // post-animation refresh and updates with new server data.
        userCollectionItem = data ?? userCollectionItem;
        var trapNum = userCollectionItem.trapNum;
        //罠設置チェック
        guardIcon.SetActive(trapNum > 0);
        // The badge widens for two or more digits: 9 traps gives width 36, 10 traps gives 46.
        RectTransformExtensions.SetSizeDeltaX(guardNumIcon, trapNum >= GuardNumIconChangeBorder ? GuardNumIconBigWidth : GuardNumIconSmallWidth);
        trapCount.SetText(trapNum);
    }

    /// <summary>
    /// トグル切り替え
    /// </summary>
    public void OnToggleChanged()
    {
        // The pickup frame is shown while the toggle is on and the normal frame while it is off.
        frame.sprite = toggle.isOn ? pickupFrame : normalFrame;
    }

    /// <summary>
    /// クリック操作
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The tap sound plays before the popup is built.
        SoundManager.Instance.PlaySE(SE.ButtonTap);

        createCollectItemInfoPopup();
    }

    /// <summary>
    /// 回収アイテムを選択時のウィンドウ
    /// </summary>
    private void createCollectItemInfoPopup()
    {
        // Cancel is hidden, so the user leaves this popup only through the battle or guard
        // buttons.
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle();

            popup.AddCollectItemInfoArea(userCollectionItem);

            // The guard button is enabled only when at least one item is held and trapNum is below
            // MaxTrapSetNum; e.g. with a max of 10 and 10 traps set, it is greyed out.
            popup.AddButton(MessageID.ButtonLabelBattle, () =>
            {
                var parameter = new UserBattleEnemySelectLoadParameter(userCollectionItem.collectionItemId);
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.UserBattleEnemySelect, parameter);
            }, MessageID.ButtonLabelCollectGuard, () =>
            {
                //罠設置可能数がゼロであれば確認のウィンドウを出す
                long collectGuardNum = SingletonBase<Player>.Instance.GetItemNum(CollectGuardItemId);
                // Guard holdings are read at tap time, not when the popup was built, so an earlier
                // purchase or use is reflected.
                if (collectGuardNum > 0)
                {
                    createCollectGuardPopup();
                }
                else
                {
                    BasePopUp<SimplePopup>.CreateInstance((warining) =>
                    {
                        warining.AddTitle();
                        warining.AddTopInformation(MessageID.UserBattleNoCollectGuard);
                        // OK rebuilds the info popup, so the user returns to the same choice
                        // rather than closing out.
                        warining.AddButton(MessageID.ButtonLabelOK, createCollectItemInfoPopup);
                    });
                }
            }, isActiveCancel: false,
            isInteractableRight: userCollectionItem.retentionNum > 0 && userCollectionItem.trapNum < MaxTrapSetNum);
        });
    }

    /// <summary>
    /// 回収用ガードの設置ポップアップ
    /// </summary>
    private void createCollectGuardPopup()
    {
        long collectGuardNum = SingletonBase<Player>.Instance.GetItemNum(CollectGuardItemId);
        // The usable count is capped by both guards held and remaining trap slots: 7 held, max 10
        // and 6 set gives Math.Min(7, 4) = 4.
        int maxUsableNum = Math.Min((int)collectGuardNum, MaxTrapSetNum - (int)userCollectionItem.trapNum);

        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle();

            popup.AddTopInformation(MessageID.UserBattleUseCollectGuard);
            popup.AddCollectGuardUseArea(maxUsableNum);

            popup.AddButton(MessageID.ButtonLabelDecide, () =>
            {//設置処理へ
                // The quantity chosen in the popup is sent as useNum.
                collectionTrapCorrespond(popup.SelectedItemNum);
            }, MessageID.ButtonLabelCancel, () =>
            {//回収アイテムポップアップへ戻る
                // Cancel goes back to the item info popup instead of closing everything.
                createCollectItemInfoPopup();
            }, false, false);
        });
    }

    /// <summary>
    /// 回収アイテムへの罠設置処理
    /// </summary>
    /// <param name="trapNum">設置用罠数(現在の所持数)</param>
    private void collectionTrapCorrespond(long trapNum)
    {
        // The request carries the item ID and the number of guards to use.
        Request<ResCollectionTrap> req = SingletonBase<ApiClient>.Instance.MakeRequest<ResCollectionTrap>(
            new StringParam<long>("collectionItemId", userCollectionItem.collectionItemId),
            new StringParam<long>("useNum", trapNum));

        // Only on success is the same number of guards subtracted from the local player items, and
        // the panel is told to reload trap data; no failure handler is attached here.
        req.OnSuccess += res =>
        {
            //Player.Itemの変更
            SingletonBase<Player>.Instance.ConsumeItem(CollectGuardItemId, trapNum);
            collectItemsPanel.UpdateTrapData();
        };
        StartCoroutine(req.Connect());
    }
}
