/*
 * Builds a lesson panel through a task queue: the prefab instantiation is queued first and its
 * callback stores the panel, and only when a card is given are a texture load and a text-filling
 * step queued after it. Those later steps read the captured panel, so they depend on the queue
 * running steps in order.
 */
using UnityEngine;
using UnityEngine.UI;

using Network = NetworkModel;
using Donuts.Common;

public class CardListLessonIdol : MonoBehaviour
{
    [SerializeField] private Text idolType;
    [SerializeField] private Text idolLevel;
    [SerializeField] private Text idolHp;
    [SerializeField] private Text idolAttack;
    [SerializeField]
    private RawImage idolCard;
    [SerializeField]
    private Image expGauge;

    public static void CreateInstance(TaskQueue queue, Network.UserCard card, System.Action<CardListLessonIdol> callback)
    {
        CardListLessonIdol panel = null;
        queue.EnqueueInstantiatePrefab<CardListLessonIdol>("CardListLessonIdol", obj =>
        {
            panel = obj;
            callback(obj);
        });

        // レッスンの画面を開いている時にだけ呼ばれることがあるのでチェックを行っておく
        if (card != null)
        {
            queue.EnqueueLoadTexture(card.Master.GetCardFileName(), t =>
            {
                panel.idolCard.gameObject.SetActive(true);
                panel.idolCard.texture = t;
            });

			queue.Enqueue(() =>
			{
				panel.expGauge.transform.SetLocalScaleX (card.GetExpProgress());

				panel.idolType.text = card.Master.CardTypeMaster.TypeName;
				panel.idolLevel.text = card.level + "/" + card.LevelMax;
				panel.idolHp.text = card.hp.ToString();
				panel.idolAttack.text = card.atk.ToString();

				// This plain step must call Next itself or the queue stops here.
				queue.Next();
			});
        }
    }
}
