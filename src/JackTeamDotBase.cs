/*
 * A team indicator dot that moves itself under dotManager and shows the same team sprite in both a
 * normal and a picked-up image.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackTeamDotBase : MonoBehaviour
{
    [SerializeField]
    private Transform dotManager;

    [SerializeField]
    private Sprite[] dotSprites;

    [SerializeField]
    private Image dotNormalImage;

    [SerializeField]
    private Image dotPickupImage;

    public void Initialize(int teamId)
    {
        transform.SetParent(dotManager);
        gameObject.SetActive(true);

        // teamId indexes dotSprites directly, so the array needs an entry at every team id that is
        // used.
        dotNormalImage.sprite = dotSprites[teamId];
        dotPickupImage.sprite = dotSprites[teamId];
    }

    /// <summary>
    /// Exactly one of the two images is active.
    /// </summary>
    public void ChangeSelection(bool isPickup)
    {
        dotNormalImage.gameObject.SetActive(!isPickup);
        dotPickupImage.gameObject.SetActive(isPickup);
    }
}
