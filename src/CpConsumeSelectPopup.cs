/*
 * Popup container that CpConsumeSelect finds as its parent to hide it.
 */
using Donuts;

public class CpConsumeSelectPopup : FlatPopup<CpConsumeSelectPopup>
{
}
