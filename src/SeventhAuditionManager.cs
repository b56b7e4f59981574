/*
 * Plays the audition gacha. After the title animation, showNext picks an animation object by each
 * card's rarity id, plays it in the Left, Right or Last slot and advances currentIndex. The
 * child's callback calls showNext again until every card has played, and then the scene finishes.
 * A tap jumps the current animation to SkipFrame, or past its end with the next card also skipped.
 */
using UnityEngine;

public class SeventhAuditionManager : GachaAnimationBase
{
    public enum AnimeType
    {
        Left = 0,

        Right,

        Last
    }

    public const int SkipFrame = 46;

    private const float BigValue = 9999;

    [SerializeField]
    private SsSprite first;

    [SerializeField]
    private GameObject afterTitleActivateObject;

    [SerializeField]
    private SeventhAuditionAnimation silver;

    [SerializeField]
    private SeventhAuditionAnimation gold;

    [SerializeField]
    private SeventhAuditionAnimation platinum;

    private SeventhAuditionAnimation[] animeDic;

    private SeventhAuditionAnimation currentAnime;

    private bool skipNext;

    private void Start()
    {
        // Indexed by RarityId: e.g. id 5 plays gold and id 7 plays platinum, while id 0 has no
        // animation.
        animeDic = new SeventhAuditionAnimation[]
        {
            null, silver, silver, silver, silver, gold, gold, platinum, platinum, gold, gold
        };

        silver.SetCallback(showNext);
        gold.SetCallback(showNext);
        platinum.SetCallback(showNext);

        currentAnime = silver;

        first.AnimationFinished += _ =>
        {
            afterTitleActivateObject.SetActive(true);
            showNext();
        };

        if (Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
        {
            Donuts.Common.SingletonMonoBehaviour<TutorialPointerManager>.Instance.Hide();
        }

        startTask(() => SoundManager.Instance.PlaySE(SE.AuditionGachaTitle, false, 0));
    }

    private void showNext()
    {
        if (currentIndex == param.GetCards.Length)
        {
            finish();
            return;
        }

        currentAnime.gameObject.SetActive(false);

        AnimeType animeType;

        if (isLast)
        {
            animeType = AnimeType.Last;
        }
        else
        {
            // Cards other than the last alternate slots: indices 0, 2 and 4 go left, and 1 and 3
            // go right.
            if (currentIndex % 2 == 0)
            {
                animeType = AnimeType.Left;
            }
            else
            {
                animeType = AnimeType.Right;
            }
        }
        currentAnime = animeDic[currentCard.Master.RarityId];
        currentAnime.Play(animeType, currentCard.Texture);
        currentIndex++;

        if (skipNext)
        {
            // Lands just before frame 46, where the card's frame event sees the skipped flag and
            // plays the tap sound.
            currentAnime.Skip(SkipFrame - 1);
            skipNext = false;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);

            if (currentIndex == 0)
            {
                skipNext = true;
                // Runs the title's finish handler directly, so the first card starts at once and
                // is skipped.
                first.AnimationFinished(null);
                Destroy(first.gameObject);
            }
            else if (currentAnime.Frame < SkipFrame)
            {
                currentAnime.Skip(SkipFrame);
            }
            else if (currentIndex == param.GetCards.Length)
            {
                finish();
            }
            else
            {
                skipNext = true;
                // BigValue is clamped to each sprite's end frame, which ends the card so its
                // callback shows the next one, and skipNext skips that one too.
                currentAnime.Skip(BigValue);
            }
        }
    }
}
