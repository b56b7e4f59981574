/*
 * Comment list manager that removes deleted comments from its local data.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;

public class CommentListManager : ListManagerBase<CommentListData, CommentScrollList>
{
    public void OnDeleteComment(long greetingHistoryId)
    {
        // Removes every row that has this greeting history id, then calls Reload so the list
        // redraws from the remaining data.
        listDatas.RemoveAll(d => d.History.greetingHistoryId == greetingHistoryId);
        Reload(null, null, true, 0);
    }

}
