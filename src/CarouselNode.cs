/*
 * Base for carousel entries: an optional Button used for tap-to-centre, Pickup and RemovePickup
 * hooks that do nothing by default, and a Width read from the RectTransform sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CarouselNode : MonoBehaviour
{
    public Button Button;

    public virtual void Pickup()
    {
    }

    public virtual void RemovePickup()
    {
    }

    public virtual float Width
    {
        get { return GetComponent<RectTransform>().sizeDelta.x; }
    }
}
