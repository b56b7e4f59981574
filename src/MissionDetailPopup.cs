/// <summary>
/// Popup container that MissionDetail finds as its parent to hide it.
/// </summary>
public class MissionDetailPopup : BasePopUp<MissionDetailPopup>
{
}
