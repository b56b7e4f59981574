/*
 * Scroll list for collection-set rows; it adds nothing to its generic base.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;

public class CollectSetScrollList : ScrollListBase<CollectSetListData>
{
}
