/*
 * Plays the collection-complete effect. It loads one texture per item in the set, then the
 * reward's texture. The reward load's callback is enqueued last; it starts the card or item reward
 * animation and the base animation. The base animation places the other items' textures first and
 * the completed item's texture last, reapplies them at frame 30, and on finish hides all three
 * animations and calls the callback.
 */
using System.Collections.Generic;
using UnityEngine;

// 収集コンプ演出
public class CollectItemCompleteManager : MonoBehaviour
{
    private const int GetCompCardOffset = 1; // 「:get_comp_card.ssa」の「comp_card_icon」の添字
    private const int GetCompItemOffset = 1; // 「:get_comp_item.ssa」の「item_icon」の添字

    // コンプした時のリプレイションの添字
    // ***通常時
    private enum SsSpriteIndex
    {
        /// <summary>
        /// Enum.GetValues yields these sorted by value, so list entries map in order 3, 4, 5, 6, 7,
        /// 8: Item3, Item2, Item4, Item5, Item1, then LatestGetItem.
        /// </summary>
        Item1 = 7,
        Item2 = 4,
        Item3 = 3,
        Item4 = 5,
        Item5 = 6,
        //***最新コンプしたセットの時
        LatestGetItem = 8,
    }

    [SerializeField][Header("アイテムコンプリートアニメ（ベース）")] private SsSprite collectCompBaseAnim;
    [SerializeField][Header("コンプカード獲得アニメ")]             private SsSprite collectCompCardAnim;
    [SerializeField][Header("コンプアイテム獲得アニメ")]           private SsSprite collectCompItemAnim;

    private long collectItemId;

    // 収集コンプ演出
    public void PlayAnimation(long collectItemId, NetworkModel.RewardItem rewardItem, System.Action callback = null)
    {
        List<Texture> itemImageList = new List<Texture>();
        TaskQueue taskQueue = new TaskQueue();
        this.collectItemId = collectItemId;
        List<CollectionItemMaster> itemSetMasterList = CollectionItemMaster.GetByPK(collectItemId).CollectionItemMasterList;

        for (int i = 0; i < itemSetMasterList.Count; i++)
        {
            // Textures are appended as they arrive; later code treats itemImageList[i] as the
            // texture of itemSetMasterList[i].
            taskQueue.EnqueueLoadTexture(itemSetMasterList[i].GetItemFileName(), t =>
            {
                itemImageList.Add(t);
            });
        }

        RewardData reward = new RewardData(rewardItem);
        taskQueue.EnqueueLoadTexture(reward.CardOrIconFileName, t =>
        {
            bool isCard = reward.Type == RewardType.Card;
            SsSprite rewardAnim = isCard ? collectCompCardAnim : collectCompItemAnim;
            int index = isCard ? GetCompCardOffset : GetCompItemOffset;
            GameUtility.Replay(rewardAnim, null);
            rewardAnim.SetTextureAtIndex(index, t, true);
            setCollectItemCompBaseAnim(itemSetMasterList, itemImageList, callback);
        });

        taskQueue.Start();
    }
    // 収集アイテムコンプリートBaseアニメセット
    private void setCollectItemCompBaseAnim(List<CollectionItemMaster> itemSetMasterList, List<Texture> itemImageList, System.Action callback = null)
    {
        List<Texture> temp = new List<Texture>();
        int itemIndex = 0;

        for (int i = 0; i < itemSetMasterList.Count; i++)
        {
            // If no entry matches, itemIndex stays 0 and the first texture is also appended at the
            // end.
            if (itemSetMasterList[i].CollectionItemId == collectItemId)
            {
                itemIndex = i;    // 取得したアイテムID
            }
            else
            {
                temp.Add(itemImageList[i]);
            }
        }

        // The completed item goes last, so it lands on LatestGetItem, the highest index.
        temp.Add(itemImageList[itemIndex]);

        GameUtility.Replay(collectCompBaseAnim);
        SoundManager.Instance.PlaySE(SE.CollectItemComplete, true);
        collectCompAnimMaterial(temp, false);

        collectCompBaseAnim.ClearFrameEvents();
        // At frame 30 the same textures are set again, this time with allMaterials true.
        collectCompBaseAnim.AddFrameEvent(30, () => { collectCompAnimMaterial(temp, true); });
        collectCompBaseAnim.AnimationFinished = _ =>
        {
            collectCompBaseAnim.gameObject.SetActive(false);
            collectCompItemAnim.gameObject.SetActive(false);
            collectCompCardAnim.gameObject.SetActive(false);
            if (callback != null) callback();
        };
    }

    // 画像差し替え
    private void collectCompAnimMaterial(List<Texture> ImageList, bool allMaterials)
    {
        int i = 0;

        foreach(SsSpriteIndex index in System.Enum.GetValues(typeof(SsSpriteIndex)))
        {
            // Needs at least six textures, one per enum value.
            collectCompBaseAnim.SetTextureAtIndex((int)index, ImageList[i], allMaterials);
            i++;
        }
    }
}
