using Donuts;
using Donuts.Master;
using Donuts.Network;

/// <summary>
/// Scroll list for comments, with no behaviour beyond the base.
/// </summary>
public class CommentScrollList : ScrollListBase<CommentListData>
{

}
