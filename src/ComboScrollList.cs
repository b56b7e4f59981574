/*
 * Scroll list for combo rows; it adds nothing to its generic base.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;

public class ComboScrollList : ScrollListBase<ComboListData>
{
}
