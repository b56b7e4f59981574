using Donuts;

// Token: 0x020004F2 RID: 1266
public class CpConsumeSelectPopup : FlatPopup<CpConsumeSelectPopup>
{
}
