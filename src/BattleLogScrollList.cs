/*
 * Binds the generic scroll list to battle log data and adds no behaviour.
 */
using UnityEngine;

public class BattleLogScrollList : ScrollListBase<BattleLogListData>
{
}
