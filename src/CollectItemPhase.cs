/*
 * Plays the collection-item result after a battle: a guard animation when the result's trap flag
 * is set, a get animation when a target item id exists, and otherwise an immediate finish. The get
 * path can continue into the completion manager's animation when the result carries a completion
 * reward, passing onFinish as its end callback. A touch at any point finishes the phase, while
 * Skip does nothing.
 */
using Donuts.Master;
using UnityEngine;

public class CollectItemPhase : BattlePhase
{
    private enum SsSpriteIndex
    {
        // Img_Icon
        collectItemGet = 13,

        // depend rewardId
        collectItemGuard = 4
    }

    [SerializeField]
    private CollectItemCompleteManager completeManager;

    [SerializeField]
    private SsSprite ssCollectGet;

    [SerializeField]
    private SsSprite ssCollectGuard;

    /// <summary>
    /// Reads the current battle result on every access instead of caching it.
    /// </summary>
    private NetworkModel.Result result
    {
        get
        {
            return manager.Battle.result;
        }
    }

    public override void Initialize(TaskQueue queue)
    {
        // NOP
    }

    public override void Play()
    {
        // 入手できるコレクションアイテムが取得不可であればガードのアニメーション
        if (result.trapFlg)
        {
            playCollectGuard();
        }
        // コレクションアイテムを入手できる場合は入手時のアニメーション
        else if (result.targetCollectItemId != 0)
        {
            playCollectGet();
        }
        // 取得したコレクションアイテムが無い
        else
        {
            onFinish();
        }
    }

    private void playCollectGuard()
    {
        // The icon is placed into the guard sprite whenever GetIcon invokes the callback.
        RewardData.GetIcon(
            6,
            result.targetCollectItemId,
            t => ssCollectGuard.SetTextureAtIndex((int)SsSpriteIndex.collectItemGuard, t, true)
        );

        ssCollectGuard.AnimationFinished += _ => onFinish();
        ssCollectGuard.gameObject.SetActive(true);

        SoundManager.Instance.PlaySE(SE.CollectItemGuard, false, 0f);
    }

    private void playCollectGet()
    {
        RewardData.GetIcon(
            6,
            result.targetCollectItemId,
            t => ssCollectGet.SetTextureAtIndex((int)SsSpriteIndex.collectItemGet, t, true)
        );

        ssCollectGet.AnimationFinished += _ =>
        {
            // With a completion reward, the phase ends only when completeManager invokes onFinish;
            // without one, it ends right after the get animation.
            if (result.collectionCompReward != null)
            {
                completeManager.PlayAnimation(
                    result.targetCollectItemId,
                    result.collectionCompReward,
                    onFinish
                );
            }
            else
            {
                onFinish();
            }
        };

        ssCollectGet.gameObject.SetActive(true);

        SoundManager.Instance.PlaySE(SE.CollectItemGet, false, 0f);
    }

    protected override void onTouch()
    {
        // A touch calls onFinish directly, and its didFinish guard turns any later onFinish from
        // an animation or the completion manager into a no-op.
        onFinish();
    }

    public override void Skip()
    {
        // NOP
    }

    protected override void destroyAnimations()
    {
        ssCollectGet.gameObject.SetActive(false);
        ssCollectGuard.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }
}
