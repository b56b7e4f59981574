/*
 * Builds the item-selection panel for one card: a carousel with one node per personality type the
 * card holds, plus a row of item tiles showing the items for the type currently picked. Initialize
 * only enqueues work on the shared TaskQueue. For every CardType it queues four texture loads and
 * then a task that files the texture and id lists under that type. A final task builds the
 * carousel nodes. When the carousel picks a node, the node's callback updates the arrows and calls
 * UpdateInfo. UpdateInfo reads the two dictionaries, so it relies on those queued tasks having
 * already run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Utility;
using Donuts.Tween;
using NetworkModel;

/// <summary>
/// Item tiles are paired by index with the four loaded textures and ids, so more than four tiles
/// would overrun the lists in UpdateInfo.
/// </summary>
public class ItemProduceItemSelectPanel : MonoBehaviour
{
    [SerializeField]
    private Text itemInfoText;

    [SerializeField]
    private Text itemKindText;

    [SerializeField]
    private Carousel carousel;

    [SerializeField]
    private TypeNode nodeBase;

    [SerializeField]
    private ItemProduceItems[] items;

    [SerializeField]
    private Button leftArrow;

    [SerializeField]
    private Button rightArrow;

    ItemProduceItemSelectManager manager;

    SsSprite leftArrowAnim;

    SsSprite rightArrowAnim;

    //動的
    List<CardMaster> potentialGroup = new List<CardMaster>();

    /// <summary>
    /// Keyed by CardType and filled during initialization; each list holds the four textures in the
    /// order their load callbacks ran.
    /// </summary>
    Dictionary<CardType, List<Texture>> typeItemImageDict = new Dictionary<CardType, List<Texture>>();

    /// <summary>
    /// Parallel to typeItemImageDict: each id is added in the same callback as its texture, so
    /// index i of both lists describes the same item.
    /// </summary>
    Dictionary<CardType, List<long>> typeItemIdDict = new Dictionary<CardType, List<long>>();

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(TaskQueue initTask, UserCard card)
    {
        leftArrowAnim = leftArrow.GetComponentInChildren<SsSprite>();
        rightArrowAnim = rightArrow.GetComponentInChildren<SsSprite>();

        // Each tile only gets the card here; its item and potential come later through SetData
        // from UpdateInfo.
        foreach (var item in items)
        {
            item.Initialize(card);
        }

        foreach (CardType type in Enum.GetValues(typeof(CardType)))
        {
            if (type == CardType.NoType) continue;

            // Per-iteration copy captured by the queued lambda below.
            CardType t = type;
            var typeItemTextures = new List<Texture>();
            var typeItemIds = new List<long>();
            // Worked values: a type numbered 1 gives 0, 2 gives 4, and 6 wraps back to 0. Types
            // five apart therefore share the same four item ids.
            long currentNum = ((int)type - 1) % 5 * 4; //個性以外のアイテムは色が４種類ずつ割り当てられている。１グループの開始番号を調整する用

            // The four load tasks for this type are enqueued before the registration task below.
            // The registration task adds the same list objects, so textures that arrive later
            // still land in the dictionary's lists.
            createTypeItemLists(initTask, currentNum, typeItemTextures, typeItemIds);
            initTask.Enqueue(() =>
            {
                typeItemIdDict.Add(t, typeItemIds);
                typeItemImageDict.Add(t, typeItemTextures);
                initTask.Next();
            });
        }

        initTask.Enqueue(() =>
        {
            // Card masters in the card's potential group; their order decides the order of
            // carousel nodes.
            potentialGroup = CardMaster.FindAll(m => m.PotentialGroup == card.Potential.potentialGroup);  //カードに適用されている個性

            var potentialList = new List<Potential>();
            // The outer loop runs over the group masters, so potentialList follows master order
            // rather than the card's own list order, and it keeps only types the card actually
            // has.
            foreach (CardMaster cardMaster in potentialGroup)
            {
                foreach (var potential in card.Potential.potentialList) //所持している個性のみに絞る
                {
                    if (potential.cardTypeId == cardMaster.CardTypeId)
                    {
                        potentialList.Add(potential);
                    }
                }
            }

            leftArrow.onClick.AddListener(() =>
            {
                carousel.MovePickup(Carousel.MoveDir.Left);
            });

            rightArrow.onClick.AddListener(() =>
            {
                carousel.MovePickup(Carousel.MoveDir.Right);
            });

            // Each node's pickup callback captures its own potential c and master; every node
            // shares potentialList for the end-of-list checks.
            TypeNode[] nodes = potentialList.Select(c =>
            {
                TypeNode node = Instantiate(nodeBase);
                CardTypeMaster cardTypeMaster = CardTypeMaster.GetByPK(c.cardTypeId);
                node.Initialize(() =>
                {
                    // The left arrow hides on the first node and the right arrow on the last. The
                    // comparison is by cardTypeId, so with a single node both arrows hide.
                    leftArrow.gameObject.SetActive(potentialList[0].cardTypeId != c.cardTypeId);
                    rightArrow.gameObject.SetActive(potentialList[potentialList.Count - 1].cardTypeId != c.cardTypeId);

                    // The arrow animations are replayed only for arrows left visible.
                    if (leftArrow.gameObject.activeSelf)
                    {
                        GameUtility.Replay(leftArrowAnim);
                    }

                    if (rightArrow.gameObject.activeSelf)
                    {
                        GameUtility.Replay(rightArrowAnim);
                    }

                    UpdateInfo(c, cardTypeMaster);
                });

                node.SetData(cardTypeMaster.TypeName);
                return node;
            }).ToArray();

            carousel.Initialize(nodes, 0, false);

            initTask.Next();
        });
    }

    /// <summary>
    /// Called on each carousel pickup. Both dictionary lookups throw if the type's registration
    /// task has not run yet.
    /// </summary>
    public void UpdateInfo(Potential potential, CardTypeMaster master)
    {
        var textures = typeItemImageDict[(CardType)potential.cardTypeId];
        var typeItemIds = typeItemIdDict[(CardType)potential.cardTypeId];

        // For example, an item name ending in "(S)" is shown with that marker removed as the kind
        // label.
        ItemMaster firstItem = ItemMaster.GetByPK(typeItemIds[0]); //どのアイテムも説明文は共通なので最初のアイテムを使う
        string kindText = firstItem.ItemName.Replace("(S)", string.Empty);
        itemKindText.text = kindText;
        itemInfoText.text = MessageManager.GetMessage(MessageID.ItemProduceItemDescribe, master.TypeName);

        // Tile i gets texture i and id i; the loop runs over items.Length, while each list holds
        // four entries.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetData(textures[i], typeItemIds[i], potential);
        }
    }

    /// <summary>
    /// Offsets 6 through 9 give four consecutive ids; for curNum 4 these are 10 to 13, loaded as
    /// "item_0010.jpg" to "item_0013.jpg".
    /// </summary>
    void createTypeItemLists(TaskQueue initTask, long curNum, List<Texture> itemTextures, List<long> itemIds)
    {
        for (int i = 6; i <= 9; i++)
        {
            setTextureIdToItemList(initTask, curNum, i, itemTextures, itemIds);
        }
    }

    /// <summary>
    /// The id is added only inside the load callback, so an item whose texture never loads is
    /// missing from both lists.
    /// </summary>
    void setTextureIdToItemList(TaskQueue initTask, long curNum, long offset, List<Texture> itemTextures, List<long> itemIds)
    {
        initTask.EnqueueLoadTexture("item_" + (curNum + offset).ToString("D4") + ".jpg", t =>
        {
            itemTextures.Add(t);
            itemIds.Add(curNum + offset);
        });
    }
}
