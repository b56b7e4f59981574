/// <summary>
/// A popup that only closes: its OK button hides it, and setCloseButton is passed false.
/// </summary>
public class GiveLivePointPopup : FlatPopup<GiveLivePointPopup>
{
	protected override void initialize()
	{
		// 閉じるだけのポップアップ //
		setOKButton().onClick.AddListener(Hide);
		setCloseButton(false);
	}
}
