/*
 * Fills the player info popup from an IngStatus: the total level, then either a max level notice
 * or a progress gauge with one reward icon per next reward.
 */
using Donuts;
using UnityEngine;
using UnityEngine.UI;

public class IngPlayerInfoPopupManager : MonoBehaviour
{
    [SerializeField]
    GameObject lvMaxAttention;

    [SerializeField]
    Text levelText;

    [SerializeField]
    Mask gaugeMask;

    // nextLevelRateからgaugeMaskの大きさを決定するために必要
    [SerializeField]
    RectTransform nextLvGauge;

    [SerializeField]
    RewardIcon rewardBase;

    [SerializeField]
    Button closeButton;

    public void Initialize(NetworkModel.IngStatus ingStatus)
    {
        levelText.text = ingStatus.ingTotalLevel.ToString();

        // レベルが最大の時はゲージを設定せず、最大であることを表す
        if (ingStatus.isLevelMax)
        {
            lvMaxAttention.SetActive(true);

            return;
        }

        // Width is rate times gauge width times 0.98, so a rate of 0.5 on a 200 wide gauge gives
        // 98.
        gaugeMask.rectTransform.SetSizeDeltaX(ingStatus.nextLevelRate * nextLvGauge.sizeDelta.x * 0.98f);

        foreach (var data in ingStatus.nextRewardList)
        {
            // Copies of the template are placed under the template's parent and activated.
            var reward = Instantiate(rewardBase);
            reward.SetData(new RewardData(data), null);
            reward.transform.SetParent(rewardBase.transform.parent);
            reward.gameObject.SetActive(true);
        }
    }
}
