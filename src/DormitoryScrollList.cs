/*
 * Scroll list for dormitory rows; it adds nothing to its generic base.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;

public class DormitoryScrollList : ScrollListBase<DormitoryListData>
{
}
