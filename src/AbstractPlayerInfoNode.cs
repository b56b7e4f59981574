/*
 * Base for pages in the player info carousel. Initialize must store the panel, because Pickup and
 * RemovePickup use it to switch this page's dot sprite and its edge arrows.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractPlayerInfoNode : CarouselNode
{
    [SerializeField]
    protected Image dot;

    protected PlayerInfoPanel panel;

    public override void Pickup()
    {
        dot.sprite = panel.DotOnSprite;

        // Sibling order is page order, so a lone page hides both arrows.
        var idx = transform.GetSiblingIndex();
        panel.ArrowLeft.SetActive(idx != 0);
        panel.ArrowRight.SetActive(idx != transform.parent.childCount - 1);
    }

    public override void RemovePickup()
    {
        dot.sprite = panel.DotOffSprite;
    }

    public abstract void Initialize(NetworkModel.ResPlayerInfo res, TaskQueue initTask, PlayerInfoPanel panel);
}
