using Donuts;

// Token: 0x020006AD RID: 1709
public class NewMissionDetailPopup : FlatPopup<NewMissionDetailPopup>
{
}
