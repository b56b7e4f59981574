/*
 * Popup container that NewMissionDetail finds as its parent to hide it.
 */
using Donuts;

public class NewMissionDetailPopup : FlatPopup<NewMissionDetailPopup>
{
}
