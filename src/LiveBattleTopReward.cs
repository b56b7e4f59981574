/*
 * Shows the next event reward, its icon, name and count, and how many more points it needs. When
 * there is no next reward, the whole panel is hidden. The icon loads through the caller's task
 * queue.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
public class LiveBattleTopReward : MonoBehaviour
{
    [SerializeField] private RawImage rewardImage;
    [SerializeField] private Text rewardText;
    [SerializeField] private ImageString need;
    [SerializeField] private ImageString total;
    public void Initialize(TaskQueue queue, EventReward nextReward, long totalPoint)
    {
        if (nextReward == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        var data = new RewardData(nextReward);
        queue.EnqueueLoadTexture(data.IconFileName, t => rewardImage.texture = t);
        rewardText.text = data.Name + " × " + data.Num;
        need.Initialize(ImageString.Type.PvpTopReward);
        total.Initialize(ImageString.Type.PvpTopReward);
        // Remaining points are the border minus the current total. For example, a border of 500
        // with 320 points shows 180.
        need.SetText(nextReward.border - totalPoint);
        total.SetText(totalPoint);
    }
}
