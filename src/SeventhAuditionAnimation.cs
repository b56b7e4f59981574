/*
 * Drives one rarity's audition reveal in three slots picked by AnimeType. Play replays the shared
 * one-shot animations, plus the slot's card and light with the card texture, and starts the drum
 * roll a few frames later. The Left and Right cards call back when their animation ends, while the
 * Last card pauses and calls back after its hover. Skip jumps the running sprites forward to a
 * given frame.
 */
using System.Linq;
using UnityEngine;

public class SeventhAuditionAnimation : MonoBehaviour
{
    private const int BGStopFrame = 84;

    private const int CardStopFrame = 64;

    private const int DrumStartFrame = 5;

    [SerializeField]
    private SsSprite[] onceAnimes;

    [SerializeField]
    private SsSprite[] lights;

    [SerializeField]
    private SsSprite[] cards;

    [SerializeField]
    private SsSprite bg;

    [SerializeField]
    private int[] ssSpriteIndices;

    private System.Action callback;

    private int index;

    private bool isSkipped;

    public float Frame
    {
        get { return bg.AnimFrame; }
    }

    public void SetCallback(System.Action callback)
    {
        this.callback = callback;

        // Only the Left and Right slots end by finishing; the Last slot's callback is wired in
        // Play.
        foreach (var card in cards.Take(2))
        {
            card.AnimationFinished += _ =>
            {
                callback.Invoke();
            };
            card.AddFrameEvent(46, () =>
            {
                SoundManager.Instance.PlaySE(SE.AuditionGachaShow, true, 0);
                // After a skip, the tap sound plays here and the flag is cleared for the next
                // card.
                if (isSkipped)
                {
                    SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);
                    isSkipped = false;
                }
            });
        }
    }

    public void Play(SeventhAuditionManager.AnimeType type, Texture2D texture)
    {
        gameObject.SetActive(true);

        onceAnimes.ForEach(GameUtility.SimpleReplay);

        index = (int)type;

        GameUtility.SimpleReplay(cards[index]);
        cards[index].SetTextureAtIndex(ssSpriteIndices[index], texture);
        GameUtility.SimpleReplay(lights[index]);

        StartCoroutine(GameUtility.WaitFrame(() => SoundManager.Instance.PlaySE(SE.GachaDrumRoll, false, 0), DrumStartFrame));

        if (type == SeventhAuditionManager.AnimeType.Last)
        {
            bg.AddFrameEvent(BGStopFrame, bg.Pause);
            cards[index].AddFrameEvent(CardStopFrame, () =>
            {
                cards[index].Pause();
                var hoverer = cards[index].GetComponent<Hoverer>();
                hoverer.OnFinish += callback;
                hoverer.StartHover();
            });
        }
    }

    public void Skip(float frame)
    {
        SoundManager.Instance.StopSE();
        isSkipped = true;
        // This also cancels a pending drum roll coroutine.
        StopAllCoroutines();
        onceAnimes.ForEach(a => skip(a, frame));
        skip(cards[index], frame);
        skip(lights[index], frame);
    }

    private void skip(SsSprite anime, float frame)
    {
        // Clamped to the sprite's length: with an end frame of 90, a frame of 9999 lands on 90.
        anime.AnimFrame = Mathf.Min(anime.EndFrame, frame);
    }
}
