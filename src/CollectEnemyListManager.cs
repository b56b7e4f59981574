/*
 * List manager for opponent rows, with no behaviour beyond its generic base.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class CollectEnemyListManager : ListManagerBase<CollectEnemyListData, CollectEnemyScrollList>
{
    
}
