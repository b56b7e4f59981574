using Donuts;

// Token: 0x020004A2 RID: 1186
public class OrnamentDetailPopup : FlatPopup<OrnamentDetailPopup>
{
}
