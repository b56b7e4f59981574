/*
 * Row data wrapping one greeting History record, which the comment row reads for display,
 * navigation and deletion.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using Text = UnityEngine.UI.Text;

public class CommentListData : IListData
{

    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public NetworkModel.History History { get; private set; }
    public CommentListData(NetworkModel.History history)
    {
        History = history;
    }


}
