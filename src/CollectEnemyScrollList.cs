/*
 * Scroll list of opponents that can take a new data list and refresh its existing node instances
 * in place, without creating new ones.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using System;
using System.Collections.Generic;
using RestNetworkModel;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class CollectEnemyScrollList : ScrollListBase<CollectEnemyListData>
{

    public void SetNewData(List<CollectEnemyListData> data)
    {
        SetParams(data, false);
        bool pickup = true;
        // Each node keeps its current DataId. Nodes whose index is inside the new list are shown
        // and refilled; the rest are hidden.
        nodeInstances.ForEach(n =>
        {
            if(n.DataId >= 0 && n.DataId < data.Count)
            {
                n.gameObject.SetActive(true);
                n.ChangeData(n.DataId,data[n.DataId]);
                // Only the first refilled node, in nodeInstances order, is picked up. With an
                // empty list every node is hidden and none is picked up.
                if(pickup)
                {
                    n.Pickup();
                    pickup = false;
                }
            }
            else
            {
                n.gameObject.SetActive(false);
            }

        });
    }
}
