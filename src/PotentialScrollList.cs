/*
 * Looks up a live node by predicate; First throws if no node matches.
 */
using System.Collections.Generic;
using System.Linq;

public class PotentialScrollList : ScrollListBase<PotentialListData>
{
    public PotentialNode GetNode(System.Func<PotentialNode, bool> predicate)
    {
        List<PotentialNode> nodes =
        nodeInstances.Cast<PotentialNode>().ToList();
        return nodes.First(predicate);
    }
}
