/*
 * Shows an idol detail popup for a user card and does nothing when the card is null. The card goes
 * to the manager with Show as its completion callback. On close, typeChangedCallback runs only if
 * the manager reports TypeChanged, followed by the optional closeCallback. During a tutorial,
 * initialize calls setUnderAdvOrder.
 */
using NetworkModel;

/// <summary>
/// アイドル詳細ポップアップ
/// </summary>
public class IdolDetailPopup : BasePopUp<IdolDetailPopup>
{
	#region State properties

	public IdolDetailPopupManager Manager { get; private set; }

	#endregion

	#region Public methods

	public static void ShowWithTypeChangedCallback(UserCard userCard, System.Action typeChangedCallback, System.Action closeCallback = null)
	{
		if (userCard == null)
		{
			return;
		}
		CreateInstance(popup =>
		{
			popup.Manager.SetUserCard(userCard, popup.Show);
			popup.OnClose += delegate
			{
				// タイプ変更の時はコールバックを呼ぶ
				if (popup.Manager.TypeChanged) typeChangedCallback();
				if (closeCallback != null) closeCallback();
			};
		});
	}

	#endregion

	#region Protected methods

	protected override void initialize()
	{
		base.initialize();
		// The manager comes from main and is initialized with this popup.
		Manager = main.GetComponent<IdolDetailPopupManager>();
		Manager.Initialize(this);
		if (Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			setUnderAdvOrder();
		}
	}

	#endregion
}
