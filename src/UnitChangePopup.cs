/// <summary>
/// On initialize, calls setCloseButton(false) and has main's UnitChangeListManager build its list
/// with Show and Hide.
/// </summary>
public class UnitChangePopup : BasePopUp<UnitChangePopup> {
	protected override void initialize() {
		setCloseButton(false);
		main.GetComponent<UnitChangeListManager>().MakeList(Show, Hide);
	}
}
