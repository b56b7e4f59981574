/*
 * Adds nothing to the base; MakeList therefore loads prefab List/AttackLog.
 */
using UnityEngine;

public class AttackLogListManager : ListManagerBase<AttackLogListData, AttackLogScrollList>
{
}
