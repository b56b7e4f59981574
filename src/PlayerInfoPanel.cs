/*
 * Shared state for the player info carousel. It initializes each page with the reply and with
 * itself, hands the pages to the carousel, and exposes the dot sprites and arrows that pages
 * switch on pickup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPanel : MonoBehaviour
{
    [SerializeField]
    private Sprite dotOnSprite;

    [SerializeField]
    private Sprite dotOffSprite;

    [SerializeField]
    private GameObject arrowLeft;

    [SerializeField]
    private GameObject arrowRight;

    [SerializeField]
    private Carousel carousel;

    [SerializeField]
    private AbstractPlayerInfoNode[] nodes;

    public void Initialize(NetworkModel.ResPlayerInfo res, TaskQueue initTask)
    {
        // Pages must receive the panel first, because their Pickup uses it.
        nodes.ForEach(n => n.Initialize(res, initTask, this));
        carousel.Initialize(nodes);
    }

    public Sprite DotOnSprite
    {
        get { return dotOnSprite; }
    }

    public Sprite DotOffSprite
    {
        get { return dotOffSprite; }
    }

    public GameObject ArrowLeft
    {
        get { return arrowLeft; }
    }

    public GameObject ArrowRight
    {
        get { return arrowRight; }
    }
}
