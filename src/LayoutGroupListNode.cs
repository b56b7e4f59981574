/*
 * Base for list nodes that a manager rebinds through SetData.
 */
using UnityEngine;

public abstract class LayoutGroupListNode<T> : MonoBehaviour
{
    public abstract void SetData(T data);
}
