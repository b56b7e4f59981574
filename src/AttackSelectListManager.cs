/*
 * Adds nothing to the base; MakeList therefore loads prefab List/AttackSelect.
 */
using UnityEngine;
using Donuts;
using GlobalDefine;

public class AttackSelectListManager : ListManagerBase<AttackSelectListData, AttackSelectScrollList>
{
}
