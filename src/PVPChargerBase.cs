/*
 * Drives the PvP star (hollolium) refill panel: Initialize records the event status, lights one
 * image per star and, when a menu is assigned, fills the full and mini refill item counters and
 * wires the buttons. A derived class calls charge to check the star cap and item stock, then
 * CreateConfirmPopup asks the player, and itemUseConnection sends the request whose success runs
 * onUseItem. That handler consumes one item locally, redraws the stars and the counter from the
 * response, and closes the menu. charge reads status and UserStarCount, so Initialize must run
 * first.
 */
using Donuts;
using Donuts.Network;
using NetworkModel;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PvPの補充アイテム使用処理
/// </summary>
public class PvpChargerBase : MonoBehaviour {

    // アイテム補充のアイテムID
    protected const int ItemMiniId = 37;
	/// <summary>
	/// Both ids are matched against recoveryItemId in the status and against the item id in the use
	/// response.
	/// </summary>
	protected const int ItemFullId = 38;

    /// <summary>
    /// UIButtons
    /// </summary>
    [SerializeField]
    protected Button chargeButton;
    [SerializeField]
    protected Button cancelButton;
    [SerializeField]
    protected Button fullButton;
    [SerializeField]
    protected Button miniButton;
    [SerializeField]
    protected GameObject menu;

    /// <summary>
    /// ホロリウムの発光Sprite
    /// </summary>
    [SerializeField]
    protected Sprite hololliumOnSprite;

    /// <summary>
    /// ホロリウムのImages
    /// </summary>
    [SerializeField]
    protected Image[] hololliumOnImages;

    /// <summary>
    /// フル補充アイテムの所持数
    /// </summary>
    [SerializeField]
    protected ImageString itemFullNum;

    /// <summary>
    /// ミニ補充アイテムの所持数
    /// </summary>
    [SerializeField]
    protected ImageString itemMiniNum;

    /// <summary>
    /// Initialize adds its handler only when menu is assigned; each use request subscribes whatever
    /// this holds at that moment.
    /// </summary>
    protected Action<ResPvpLiveItem> onUseItem;
    protected ResPvpEventStatus status;
    protected int maxEventStar;

    public int UserStarCount { get; private set; }

    /// <summary>
    /// 状態を初期化
    /// </summary>
    /// <param name="status">Status.</param>
    public virtual void Initialize(ResPvpUserEventStatusBase status, long recoverySeconds = 0, long customStarCount = -1) {
        this.status = status;
        maxEventStar = ( int )status.maxEventStar;
        // -1 means no override, so the server's eventStar is shown; any other value, including 0,
        // replaces it.
        updateUserStar(( int )(customStarCount != -1 ? customStarCount : status.eventStar));
		// Without a menu only the star display is set up; counters, buttons and the use handler
		// are skipped.
		if (menu == null) {
			return;
		}
        // アイテム情報を初期化
        var items = status.eventItemInfo;
        itemFullNum.Initialize(ImageString.Type.MyPageInformation);
        itemMiniNum.Initialize(ImageString.Type.MyPageInformation);
        // FirstOrDefault gives null when the status lacks that item, and that counter is then left
        // without text.
        EventItemInfo itemFull = items.FirstOrDefault(i => i.recoveryItemId == ItemFullId);
        EventItemInfo itemMini = items.FirstOrDefault(i => i.recoveryItemId == ItemMiniId);
        if (itemFull != null) {
            itemFullNum.SetText(itemFull.numRecoveryItem);
        }
        if (itemMini != null) {
            itemMiniNum.SetText(itemMini.numRecoveryItem);
        }
        // ボタンにリスナを登録
        chargeButton.onClick.AddListener(() => menu.SetActive(true));
        cancelButton.onClick.AddListener(() => menu.SetActive(false));
        var buttons = new Button[] {
            chargeButton, cancelButton, fullButton, miniButton
        };
        foreach (var b in buttons) {
            b.AddTapSE();
        }

        // アイテム使用したときの処理
        onUseItem += (res) => {
            var itemId = res.userItemList.itemId;
            // Any id other than ItemFullId updates the mini counter.
            var num = itemId == ItemFullId ? itemFullNum : itemMiniNum;
            // The local inventory is lowered by one, so a later charge call's GetItemNum sees the
            // new count.
            Player.Instance.ConsumeItem(itemId, 1);
            updateUserStar(( int )res.userPvpEventStarRecoveryStatus.eventStar);
            num.SetText(res.userItemList.itemNum);
            menu.SetActive(false);
        };
    }
	
    // 補充処理
    protected void charge(long itemId, Action<ItemMaster> callback) {
        // The cap is checked before stock, so a player at the cap gets the max warning even with
        // no items.
        if (UserStarCount >= status.maxEventStar) {
            SimplePopup.OkMessageWindow(MessageID.PvpHololliumIsMaxWarning, null);
            return;
        }
        var master = ItemMaster.GetByPK(itemId);
        // Only a count of exactly zero is a shortage; onItemShortage does nothing here and is for
        // derived classes.
        if (Player.Instance.GetItemNum(itemId) == 0) {
            onItemShortage(master);
            return;
        }
        callback(master);
    }

    // アイテムが足りない時の処理
    protected virtual void onItemShortage(ItemMaster master) {

    }
	
    // アイテム使用確認ポップアップを表示する
    public void CreateConfirmPopup(string itemName, long itemId) {
        // OK sends the use request for the same itemId; Cancel has no handler, so no request is
        // sent.
        BasePopUp<SimplePopup>.CreateInstance((popup) => {
            popup.AddTopInformation(MessageID.PvpItemUseConfirm, itemName);
            popup.AddButton(MessageID.ButtonLabelOK, () => itemUseConnection(itemId),
                            MessageID.ButtonLabelCancel, null);
        }, PopUpAlphaType.Light);
    }

    // アイテム使用通信
    protected void itemUseConnection(long itemId) {
        var req = ApiClient.Instance.MakeRequest<ResPvpLiveItem>(
            new StringParam<long>("itemId", itemId)
        );
        req.OnSuccess += onUseItem;
        StartCoroutine(req.Connect());
    }

    // ユーザーのスター数を更新する
    protected void updateUserStar(int starCount) {
        UserStarCount = starCount;
        // Only the first starCount images get the lit sprite, e.g. going from 5 to 3 stars leaves
        // images 4 and 5 as they were; a count above the array length lights them all.
        hololliumOnImages.Take(UserStarCount).ForEach(h => h.sprite = hololliumOnSprite);
    }

    /// <summary>
    /// ショップ画面への遷移
    /// </summary>
    public void LoadShopScene() {
        var param = new ShopLoadParameter(ItemCategory.EventItem);
        SceneManager.Instance.LoadScene(Scene.Shop, param);
    }

    /// <summary>
    /// uGUIのTweenのリッスナ
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    public void ChangeHololliumOnSprite(Sprite sprite) {
        // Later updateUserStar calls use the new sprite; images lit earlier keep the old one.
        hololliumOnSprite = sprite;
    }
}
