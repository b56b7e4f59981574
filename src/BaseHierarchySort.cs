/*
 * Base GameObject comparer whose virtual members rank all objects equal and supply an empty label.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class BaseHierarchySort : IComparer<GameObject>
{

	public virtual int Compare(GameObject lhs, GameObject rhs)
	{
		return 0;
	}

	public virtual GUIContent content { get { return GUIContent.none; } }
}
