/*
 * Runs the reward part of the battle result: experience and money count up from zero, up to
 * rewardImages.Length reward images appear, and each card of gold rarity or higher gets a flip and
 * particle sequence before the part finishes. Initialze registers its work on the shared init
 * TaskQueue; the texture-load callbacks push rare-card steps onto rareDropQueue. A task enqueued
 * after the loads appends onCardAnimationFinish to that queue, and the last image's tween starts
 * the queue when it finishes showing. onCardAnimationFinish plays the level-up animation if
 * flagged, reveals the retry tween and calls the caller's onFinish.
 */
using Donuts.Network;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JackBattleResultReward : TweenAnimationResultPart
{
    [SerializeField]
    ImageString exp;

    [SerializeField]
    ImageString money;

    [SerializeField]
    RawImage[] rewardImages;

    [SerializeField]
    ParticleSystem[] particles;

    [SerializeField]
    FrameTween numberUpdateStartTween;

    [SerializeField]
    FrameTween lastTween;

    [SerializeField]
    LevelUpAnimationManager levelUpAnim;

    [SerializeField]
    FrameTween retryTween;

    Action onFinish;

    TaskQueue rareDropQueue = new TaskQueue();

    bool isLevelUp;

    Texture2D cardBackTexture;

    public void Initialze(TaskQueue task, NetworkModel.ResJackBattleUserResult userResult, Action onFinish)
    {
        isLevelUp = userResult.battle.result.levelUpFlg;
        this.onFinish = onFinish;
        exp.Initialize(ImageString.Type.LiveStageScoreBlue);
        money.Initialize(ImageString.Type.LiveStageScoreBlue);
        exp.SetText(0);
        money.SetText(0);

        numberUpdateStartTween.OnShowFinish.AddListener(() =>
        {
            // Both counters animate from 0 to the reward values, which are cast to int from the
            // response, with 20 passed as the first argument.
            exp.StartNumberAnimation(20, 0, (int)userResult.battle.result.reward.rewardExp);
            money.StartNumberAnimation(20, 0, (int)userResult.battle.result.reward.rewardMoney);
        });

        var rewaedItemList = userResult.battle.result.rewardItemList;
        // With no reward item list, the serialized lastTween calls the finish step directly and no
        // rare-drop sequence runs.
        if (rewaedItemList == null)
        {
            lastTween.OnShowFinish.AddListener(onCardAnimationFinish);
        }
        else
        {
            var cardMasters = rewaedItemList
                .Where(r => r.rewardType == (int)RewardType.Card)
                .Select(r => CardMaster.GetByPK(r.rewardId));

            // The card back texture is loaded only when at least one reward card is gold or
            // higher, because only the flip step shows it.
            if (cardMasters.Any(c => c.Rarity >= Rarity.Gold))
            {
                task.EnqueueLoadTexture(CardMaster.GetCardFileName(0), (t) =>
                {
                    cardBackTexture = t;
                });
            }

            // Only as many items as there are image slots are shown: for example, 5 items and 3
            // images show the first 3. particles is indexed with the same i, so it needs at least
            // that many entries.
            for (int i = 0, len = Mathf.Min(rewardImages.Length, rewaedItemList.Length); i < len; i++)
            {
                RewardData data = new RewardData(rewaedItemList[i]);
                RawImage img = rewardImages[i];
                ParticleSystem particle = particles[i];

                // lastTween ends up as the tween of the final shown image, and that tween starts
                // rareDropQueue below. With an empty list it keeps its serialized value.
                lastTween = img.GetComponent<FrameTween>();
                task.EnqueueLoadTexture(data.CardOrIconFileName, (tex) =>
                {
                    img.gameObject.SetActive(true);
                    img.texture = tex;
                    // The height keeps the texture's aspect ratio at the slot's current width: a
                    // 200-wide slot with a 400x600 texture becomes 300 tall.
                    float height = img.rectTransform.sizeDelta.x * tex.height / tex.width;
                    img.rectTransform.SetSizeDeltaY(height);
                    // For a rare card, the loaded face is kept in cardTexture while the image
                    // shows the card back. Two steps are queued: flip to the face with a sound,
                    // then turn on the particle. Each step calls rareDropQueue.Next to continue.
                    if(data.Type == RewardType.Card && data.CardMaster.Rarity >= Rarity.Gold)
                    {
                        var cardTexture = img.texture;
                        rareDropQueue.Enqueue(() =>
                        {
                            SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill);
                            StartCoroutine(GameUtility.FlipCard(img, cardTexture, rareDropQueue.Next));
                        });
                        rareDropQueue.Enqueue(() =>
                        {
                            particle.gameObject.SetActive(true);
                            rareDropQueue.Next();
                        });
                        // The card back's load was enqueued before the reward loads.
                        img.texture = cardBackTexture;
                    }
                });
            }

            task.Enqueue(() =>
            {
                // Because the finish step is added from a queued task, it comes after every
                // rare-drop step that the earlier load callbacks added.
                rareDropQueue.Enqueue(onCardAnimationFinish);
                task.Next();
            });

            lastTween.OnShowFinish.AddListener(rareDropQueue.Start);
        }
    }

    void onCardAnimationFinish()
    {
        if (isLevelUp)
        {
            levelUpAnim.Play();
        }
        retryTween.gameObject.SetActive(true);
        retryTween.StartTween();
        onFinish();
    }
}
