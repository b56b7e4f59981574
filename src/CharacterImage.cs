/*
 * Shows a card's standing illustration and a toggleable comment bubble. Initialize looks up the
 * card by id, queues its texture load on the given TaskQueue, and hides the bubble.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class CharacterImage : MonoBehaviour {
    [SerializeField] private RawImage image;
    [SerializeField] private Image commentFrame;
    [SerializeField] private Text comment;

    public string Comment => comment.text;

    public void Initialize(TaskQueue task, long cardId) {
        var cardMaster = CardMaster.GetOrDefault(cardId);
        // An unknown id queues no load, so the image keeps its previous texture and visibility.
        if (cardMaster != null) {
            ShowImage(task, cardMaster);
        }
        commentFrame.gameObject.SetActive(false);
    }

    public void ShowComment(string text) {
        comment.text = text;
        commentFrame.gameObject.SetActive(true);
    }

    public void HideComment() {
        commentFrame.gameObject.SetActive(false);
    }

    public void ShowImage(TaskQueue task, CardMaster card) {
        // The image becomes visible only once the queued load calls back.
        task.EnqueueLoadTexture(card.GetStandUpIllustFileName(), (Texture2D tex) => {
            image.texture = tex;
            image.gameObject.SetActive(true);
        });
    }

    public void HideImage() {
        image.gameObject.SetActive(false);
    }
}
