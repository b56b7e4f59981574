/// <summary>
/// Carousel node for one card. It loads the card's image by id, and a tap on the picked node opens
/// a detail popup that shows a warning message and has large image fetching disabled.
/// </summary>
public class GachaSelectCardCarouselNode : ConditionalGachaCarouselNodeBase
{
	private CardMaster cardMaster;

	public void Initialize(long cardId)
	{
		cardMaster = CardMaster.GetByPK(cardId);
		Initialize(cardMaster.GetCardFileName());
	}

	public void OnTap()
	{
		if (isPickuped)
		{
			BasePopUp<IdolDetailPopup>.CreateInstance(delegate(IdolDetailPopup popup)
			{
				popup.Manager.SetMaster(cardMaster, popup.Show, false, false, true, 0L);
				popup.Manager.DisableFetchLargeImage();
				popup.Manager.ShowMessageBar(MessageID.ConditionalGachaIdolDetailWarning);
				popup.Manager.SetEvolutionButton();
			}, PopUpAlphaType.Light);
		}
	}
}
