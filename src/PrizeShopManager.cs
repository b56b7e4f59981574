/*
 * Runs the prize shop scene. Start reads the scene load parameter, falling back to the
 * seventh-point shop, and labels the title and status frame with the currency's name and icon. It
 * then requests the shop contents for that currency's type and ID. On success, the user status is
 * copied into the shared Player, the category lists go to PrizeShopListManager and a list-building
 * step is queued on initTask. The tabs are initialized before startTask runs the queued work. Tab
 * switches and status refreshes both read from the same list manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts.UI;
using Donuts.Network;
using NetworkModel;
using Debug = Donuts.Debug;
using Donuts.Common;
using System.Linq;

/// <summary>
/// 賞品ショップシーンの管理および表示制御クラス.
/// </summary>
public class PrizeShopManager : TabListSceneBase
{
    public enum ResetType
    {
        NoReset = 0,
    }

    //賞品関連
    [SerializeField] private PrizeShopListManager listManager = null;

    //UI
    [SerializeField] private Text sceneTitle = null;
    [SerializeField] private Image statusFrame = null;
    [SerializeField] private Sprite eventPointIcon = null;
    [SerializeField] private Text statusFrameText = null;
    [SerializeField] private Text pointText = null;
    [SerializeField] private Text cardText = null;
    RewardData data = null;



    protected override Title firstViewId
    {
        get
        {
            // This reads data, so it is valid only after Start has set it. SeventhPoint gets the
            // regular shop title and every other type gets the event title.
            return data.Type == RewardType.SeventhPoint ? Title.PrizeShop : Title.EVENT_PRIZE_SHOP;
        }
    }


    void Start()
    {
        var param = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as PrizeShopLoadParameter;
        data = ((param != null) ? param : new PrizeShopLoadParameter(RewardType.SeventhPoint)).Data;

        //画面上書き
        sceneTitle.text = MessageManager.GetMessage(MessageID.PrizeShopTitle, data.Name);
        statusFrameText.text = data.Name;
        if (data.Type == RewardType.EventPoint)
        {
            statusFrame.sprite = eventPointIcon;
        }
        else if (data.Type == RewardType.Item)
        {
            var path = data.ItemMaster.GetIconFileName();
            // The item icon load is queued on initTask, ahead of the MakeList step queued on
            // success. MakeList then receives statusFrame.sprite as it stands when that step runs.
            initTask.EnqueueLoadTexture(path, tex =>
            {
                statusFrame.sprite = tex.ToSprite();
            });
        }

        // itemType is sent as the numeric value of RewardType.
        var req = this.makeSceneRequest<ResPrizeShopMain>(
            new StringParam<long>("itemType",(long)data.Type),
            new StringParam<long>("itemId", data.Id)
            );

        req.OnSuccess += res =>
        {
            Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
            // With a null or empty category list, the list and tabs are not set up, but startTask
            // still runs.
            if (res.prizeCategoryList != null && res.prizeCategoryList.Any())
            {
                // The event point count is handed over before SetUp builds the lists.
                listManager.EventPointNum = res.userStatus.consumableEventPoint;
                // Each category becomes one list of PrizeShopListData, one entry per prize item,
                // in response order.
                listManager.SetUp(res.prizeCategoryList.Select(c => c.prizeItemList.Select(x => new PrizeShopListData(x)).ToList()).ToList());
                initTask.Enqueue(() =>
                {
                    // initTask.Next is passed as the completion, so the queue moves on only after
                    // the list is built.
                    listManager.MakeList(initTask.Next, statusFrame.sprite, data, statusFrameText.text);
                });

                initialize(res.prizeCategoryList);
            }

            startTask();

        };

        StartCoroutine(req.Connect());
    }

    public override void Activate(TabListMenuNode node)
    {
        base.Activate(node);
        // Keeps the prize list in step with the tab just activated, chosen by its index.
        listManager.Switch(node.Index, null, true);
    }

    /// <summary>
    /// ステータス表示の変更
    /// </summary>
    public void UpdateStatus()
    {
        pointText.text = listManager.PointNum.ToString("#,0");
        // Shown as held over maximum, for example "120/300".
        cardText.text = SingletonBase<Player>.Instance.UserStatus.cardNum + "/" + SingletonBase<Player>.Instance.UserStatus.maxCardNum;
    }
}

/// <summary>
/// 賞品ショップシーンのロードパラメータクラス.
/// </summary>
public class PrizeShopLoadParameter : ISceneLoadParameter
{
    /// <summary>
    /// The type's numeric value and the ID (0 by default) are packed into a RewardData, with 0 as
    /// its third argument.
    /// </summary>
    public PrizeShopLoadParameter(RewardType type, long id = 0) { Data = new RewardData((long)type, id, 0); }
    public RewardData Data { get; private set; }
}
