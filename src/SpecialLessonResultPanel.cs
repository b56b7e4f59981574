/*
 * Shows a special lesson result card from a card master, using the task queue to load its image. A
 * card the player already owned appears as a normal card image. A new card shows the "new" mark
 * and its stand-up illustration, and that image is made visible only after its texture loads. When
 * the card master is null, nothing is loaded or shown.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class SpecialLessonResultPanel : MonoBehaviour
{
    [SerializeField]
    private RawImage card;
    [SerializeField]
    private RawImage newCard;
    [SerializeField]
    private GameObject newMark;

    public void Initialize(TaskQueue queue, CardMaster resultCard, bool isNew)
    {
        if(resultCard != null)
        {
            if(isNew == false)
            {
                queue.EnqueueLoadTexture(resultCard.GetCardFileName(), texture =>
                {
                    card.texture = texture;
                });
            }
            else
            {
                newMark.SetActive(true);

                queue.EnqueueLoadTexture(resultCard.GetStandUpIllustFileName(), texture =>
                {
                    newCard.texture = texture;
                    newCard.gameObject.SetActive(true);
                });
            }
            // The card object is activated in both cases, even when only newCard receives a
            // texture.
            card.gameObject.SetActive(true);
        }
    }
}
