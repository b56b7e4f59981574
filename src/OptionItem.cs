/*
 * Base for option controls: Initialize runs the subclass wiring hook before assigning the first
 * Value, and setters raise OnItemValueChange.
 */
using UnityEngine;

public class OptionChangeableItem : MonoBehaviour
{
    public System.Action OnItemValueChange;
}

public class OptionItem<T> : OptionChangeableItem
{
    public virtual T Value { get; set; }

    protected virtual void initialize() {}

    public void Initialize(T value)
    {
        initialize();
        // Assigned after initialize(), so subclasses can set up fields that their setter needs.
        Value = value;
    }
}
