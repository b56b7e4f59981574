// Token: 0x0200069F RID: 1695
public class MissionDetailPopup : BasePopUp<MissionDetailPopup>
{
}
