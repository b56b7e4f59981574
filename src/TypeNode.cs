/*
 * Carousel node that shows a type name and runs a stored callback when the carousel picks it.
 * Initialize must be called before the node is picked, since Pickup calls the stored action
 * directly. SetData also activates the node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Utility;
using NetworkModel;

public class TypeNode : CarouselNode
{
    [SerializeField]
    private Text typeName;

    Action onPickupChange;

    public void Initialize(Action onPickupChange)
    {
        this.onPickupChange = onPickupChange;
    }

    public void SetData(string typeName)
    {
        gameObject.SetActive(true);
        this.typeName.text = typeName;
    }

    public override void Pickup()
    {
        onPickupChange();
    }
}
