/*
 * Shows one live reward tier: its border value, and either an already-achieved badge or the reward
 * icon and count, depending on State. SetData is the only entry point. For a tier reached just
 * now, a coroutine waits `delay` seconds, then turns on the particle, the alpha tween and the
 * badge, and hooks a sound to the end of the tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class AchieveItem : MonoBehaviour
{
    public enum State
    {
        AlreadyAchieved,
        AchieveNow,
        NotAchieved
    }

    [SerializeField]
    private ImageString target;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private ImageString number;

    [SerializeField]
    private Button button;

    [SerializeField]
    private uTools.uTweenAlpha rewardBase;

    [SerializeField]
    private GameObject achievedBase;

    [SerializeField]
    private ParticleSystem particle;

    public void SetData(LiveRewardMaster reward, State state, float delay)
    {
        target.Initialize(ImageString.Type.LiveStageAchieve);
        target.SetText(reward.Border);

        if (state == State.AlreadyAchieved) {
            // Removing the badge's tweeners makes an earlier achievement appear at once, with
            // nothing animating it in; scale 1 is then set directly.
            achievedBase.GetComponents<uTools.uTweener>().ForEach(Destroy);
            achievedBase.SetActive(true);
            achievedBase.transform.SetLocalScale(1);
        } else {
            RewardData.GetIcon(reward.RewardType, 0, tex => {
                icon.sprite = tex.ToSprite();
            });

            number.Initialize(ImageString.Type.LiveStageAchieve);
            // The format right-aligns the count in five characters, so 30 shows as "   30".
            number.SetText(string.Format("{0,5}", reward.RewardNum));

            if (state == State.AchieveNow) {
                //====================SEエフェクト===============

                StartCoroutine(GameUtility.WaitSeconds(delegate () {
                    particle.gameObject.SetActive(true);
                    rewardBase.enabled = true;
                    achievedBase.SetActive(true);

                    rewardBase.onFinished.AddListener(delegate () {
                        // The sound plays with no extra delay, only once the alpha tween reports
                        // it has finished.
                        SoundManager.Instance.PlaySE(SE.ScoutRecover, delay: 0f);
                    });
                }, delay));
            }
        }
    }
}
