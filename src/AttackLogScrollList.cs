/*
 * Scroll list type for attack log rows, with no members of its own.
 */
using UnityEngine;

public class AttackLogScrollList : ScrollListBase<AttackLogListData>
{
}
