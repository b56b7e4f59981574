/*
 * Scroll list type for attack selection rows, with no members of its own.
 */
using UnityEngine;

public class AttackSelectScrollList : ScrollListBase<AttackSelectListData>
{

}
