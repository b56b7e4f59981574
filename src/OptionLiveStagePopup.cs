/*
 * Popup whose initialization consists only of setting up its close button.
 */
using Donuts;

public class OptionLiveStagePopup : FlatPopup<OptionLiveStagePopup>
{
	protected override void initialize()
	{
		setCloseButton(false);
	}
}
