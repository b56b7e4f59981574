/*
 * Plays the caravan gacha animation for every card in the parameter as a chain of sprite events.
 * The title's end reveals the first back card. Each back card's end frame reveals the normal or
 * rare show sprite for the current card, and each show's end leaves the card resting. Each card's
 * end then advances currentIndex and replays the next back card. On the last card the show pauses
 * and a hover runs before finish. Once the start task has run, a tap skips to the last card's show
 * and finishes, and isSkipped silences the chained handlers.
 */
using System.Linq;
using UnityEngine;

public class ScoutCaravanManager : GachaAnimationBase
{
    private enum SsSpriteIndex
    {
        Normal = 1,

        Rare = 3,

        Wait = 2,
    }

    [SerializeField]
    private SsSprite first;

    [SerializeField]
    private SsSprite[] shows;

    [SerializeField]
    private SsSprite[] backCards;

    [SerializeField]
    private SsSprite[] cards;

    [SerializeField]
    private SsSprite star;

    [SerializeField]
    private Hoverer hoverer;

    /// <summary>
    /// End frame for each back card in order, so backCards can have at most five entries.
    /// </summary>
    private readonly int[] BackCardEndFrames = { 47, 12, 12, 12, 12 };

    /// <summary>
    /// Frames for the normal and the rare show, read by the index of the entry in shows.
    /// </summary>
    private readonly int[] ShowEndFrames = { 51, 60 };

    protected override Background background
    {
        get { return Background.Audition; }
    }

    private bool isStart;

    private bool isSkipped;

    private void Start()
    {
        first.AnimationFinished += _ =>
        {
            if (isSkipped)
            {
                return;
            }
            backCards[0].gameObject.SetActive(true);
            SoundManager.Instance.PlaySE(SE.GachaDrumRoll, false, 0);
        };

        for (int i = 0; i < backCards.Length; i++)
        {
            backCards[i].AddFrameEvent(BackCardEndFrames[i], () =>
            {
                if (isSkipped)
                {
                    return;
                }
                // A rarity value above 2 counts as rare, which picks shows[1] and the rare texture
                // slot.
                bool rare = (int)currentCard.Master.Rarity > 2;
                var show = shows[rare ? 1 : 0];
                var index = rare ? SsSpriteIndex.Rare : SsSpriteIndex.Normal;
                show.gameObject.SetActive(true);
                show.SetTextureAtIndex((int)index, currentCard.Texture);
                GameUtility.SimpleReplay(show);
                SoundManager.Instance.PlaySE(SE.CaravanGachaShow, true, 0);
                if (rare)
                {
                    GameUtility.SimpleReplay(star);
                    SoundManager.Instance.PlaySE(SE.CaravanGachaShowRare, false, 0);
                }
            });
        }

        for (int i = 0; i < shows.Length; i++)
        {
            var show = shows[i];
            show.AnimationFinished += _ =>
            {
                if (isSkipped)
                {
                    return;
                }
                show.gameObject.SetActive(false);
                cards[currentIndex].gameObject.SetActive(true);
                cards[currentIndex].SetTextureAtIndex((int)SsSpriteIndex.Wait, currentCard.Texture, false);
            };
            // This event is not gated by isSkipped; skip places the last show just before this
            // frame.
            show.AddFrameEvent(ShowEndFrames[i], () =>
            {
                if (isLast)
                {
                    show.Pause();
                    hoverer.OnFinish += finish;
                    hoverer.StartHover();
                }
            });
        }

        cards.ForEach(s => s.AnimationFinished += _ =>
        {
            if (isSkipped)
            {
                return;
            }
            // The clamp in currentBackCard reuses the last back card once currentIndex passes the
            // array; e.g. index 7 with five back cards uses backCards[4].
            currentBackCard.gameObject.SetActive(false);
            currentIndex++;
            GameUtility.SimpleReplay(currentBackCard);
        });

        startTask(() =>
        {
            isStart = true;
            SoundManager.Instance.PlaySE(SE.CaravanGachaTitle, false, 0);
        });
    }

    /// <summary>
    /// Indices past the array are clamped to its last entry.
    /// </summary>
    SsSprite currentBackCard
    {
        get { return backCards[Mathf.Min(currentIndex, backCards.Length - 1)]; }
    }

    protected override void Update()
    {
        base.Update();

        if (isStart && Input.GetMouseButtonDown(0))
        {
            skip();
            finish();
            SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);
        }
    }

    private void skip()
    {
        if (isSkipped)
        {
            return;
        }
        isSkipped = true;

        if (first != null)
        {
            first.gameObject.SetActive(false);
        }

        backCards.ForEach(s => s.gameObject.SetActive(false));
        shows.ForEach(s => s.gameObject.SetActive(false));

        // Every card before the last is shown resting at its end frame, without animating.
        while (!isLast)
        {
            cards[currentIndex].gameObject.SetActive(true);
            cards[currentIndex].SetTextureAtIndex((int)SsSpriteIndex.Wait, currentCard.Texture, false);
            cards[currentIndex].AnimFrame = cards[currentIndex].EndFrame;
            currentIndex++;
        }

        bool rare = (int)currentCard.Master.Rarity > 2;
        var show = shows[rare ? 1 : 0];
        var index = rare ? SsSpriteIndex.Rare : SsSpriteIndex.Normal;
        show.gameObject.SetActive(true);
        show.SetTextureAtIndex((int)index, currentCard.Texture);
        GameUtility.SimpleReplay(show);

        // One frame before the show's registered end frame, e.g. frame 59 for a rare card.
        show.AnimFrame = ShowEndFrames[rare ? 1 : 0] - 1;
    }
}
