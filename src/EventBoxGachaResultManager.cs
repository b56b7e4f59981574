/*
 * Fills the event-box gacha result screen from the response in p.Res. initialize shows the
 * content, then builds the optional reset-target card and the grid of won items, switches the
 * status bar to event points and sets up repurchase. Last, in a queued task, it plays a sound and
 * shows the popup. Scrolling and a three-row grid are switched on by item-count thresholds, which
 * are lower when a reset-target card takes up room. The item icon template is cloned once per item
 * and destroyed afterwards.
 */
using UnityEngine.UI;
using UnityEngine;

public class  EventBoxGachaResultManager : GachaResultManagerBase
{
	/// <summary>
	/// When the reset card is shown, item counts at or above this fix the grid to three rows, and
	/// counts above it turn scrolling on.
	/// </summary>
	const int            ItemRowFixBorder      = 15;
    /// <summary>
    /// The same two thresholds when no reset card is shown; e.g. 20 items scroll with a card but
    /// not without one.
    /// </summary>
    const int            ItemRowFixBorderNoCard= 24;
	const int            FixedRowCount         = 3;
	[SerializeField] GameObject        contentContainer                = null;
	[SerializeField] RectTransform     cardContainer                   = null;
	[SerializeField] GachaResultCard   resetTargetCard                 = null;
    [SerializeField] GridLayoutGroup   itemContainer                   = null;
    [SerializeField] EventGachaResultIcon       rewardIconBase                  = null;
	[SerializeField] GameObject[]       statusImagesForNormalResult     = null;
	[SerializeField] GameObject         statusImageForEventBoxResult    = null;
    [SerializeField] Text eventPointText = null;

	protected override void initialize()
	{
		contentContainer.SetActive(true);

        sceneTitleText.text = p.SceneTitle;

        // This first scroll decision is for the no-card layout; createCards overrides it with the
        // lower border when a reset target exists.
        setScroll( p.Res.getItemList != null && p.Res.getItemList.Length > ItemRowFixBorderNoCard );

        createCards();
        createItems();

		setStatusBar();
        setupRepurchaseButton();

		startTask(() =>
		{
			messageBar = null;

			SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill, false, 0);

			p.ShowPopup();
		});
    }

    protected override void setStatusBar()
    {
        foreach (var i in statusImagesForNormalResult)
        {
            i.SetActive(false);
        }
        statusImageForEventBoxResult.SetActive(true);
        var eventPoint = p.Res.userStatus.consumableEventPoint;
        this.eventPointText.text = eventPoint.ToString();
        // Registers the event point total with the base class, keyed by the enum's name string.
        ResourceNum.Add(PaymentType.EventPoint.ToString(), eventPoint);
    }

    void createCards()
    {
        var item = p.Res.getResetTarget;
        //ResetableGalleryがオフの時はまだサーバー側でtrueになっていないのでケアする。
        if (item == null)
        {
            return;
        }

        cardContainer.gameObject.SetActive(true);
        // With the card beside it, the grid is aligned to the left.
        itemContainer.childAlignment = TextAnchor.MiddleLeft;
        fixItemRowCount( p.Res.getItemList != null && p.Res.getItemList.Length >= ItemRowFixBorder);
        setScroll(p.Res.getItemList != null && p.Res.getItemList.Length > ItemRowFixBorder);
        resetTargetCard.SetData(item, 0, null);
        resetTargetCard.ActivateFeaturedMark();
        resetTargetCard.Glow(true);
    }

    void createItems()
    {
        NetworkModel.BonusItem[] itemList = p.Res.getItemList;

        //Noneの時はnull
        if (itemList == null)
        {
            return;
        }

        itemContainer.gameObject.SetActive(true);

        var eventBoxDetail = p.Res.gacha.eventBoxDetail;
        var resetTargetItem = eventBoxDetail.resetTargetItem;
        foreach (var i in itemList)
        {
            var icon = UnityEngine.Object.Instantiate(rewardIconBase);
            var rewardData = new RewardData(i.itemType, i.itemId, i.itemNum);
            icon.SetData(rewardData, null);
            // Marks the icon whose reward type and id both match the box's reset target.
            if( i.itemType == resetTargetItem.rewardType && i.itemId == resetTargetItem.rewardId ) 
            {
                icon.ActivateFeaturedMark();
            }
            // Card rewards whose money is not -1 are shown as sold, the same test GachaResultCard
            // uses.
            if( i.itemType == (long)RewardType.Card && i.money != -1L ) 
            {
                icon.ActivateSoldMark();
            }
            icon.transform.SetParent(itemContainer.transform);
        }

        // The template is removed only after all clones exist, and only when there were items.
        Destroy(rewardIconBase.gameObject);
        // Runs after the call in createCards and can only switch the grid to fixed rows; e.g. 15
        // items with a card stay at three rows even though this test fails.
        fixItemRowCount(itemList.Length >= ItemRowFixBorderNoCard );
    }

    /// <summary>
    /// A false predicate leaves the current constraint unchanged.
    /// </summary>
    private void fixItemRowCount(bool predicate)
    {
		if ( predicate )
        {
			itemContainer.constraint = GridLayoutGroup.Constraint.FixedRowCount;
			itemContainer.constraintCount = FixedRowCount;
		}
    }

    private void setScroll(bool predicate)
    {
		scrollRect.enabled  = predicate;
		arrowContainer.SetActive( predicate);
    }
}
