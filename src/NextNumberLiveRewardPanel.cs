/*
 * Fills three labels from the user's event status: the points still needed for the next reward,
 * the total event points, and the ranking.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts;

public class NextNumberLiveRewardPanel : MonoBehaviour
{
    
    [SerializeField]
    Text nextBorder;

    [SerializeField]
    Text totalEventPoint;

    [SerializeField]
    Text currentRanking;

    public void Initialize(UserEventStatusForNextNumberLive eventStatus)
    {
        var nextReward = eventStatus.nextReward;
        if (nextReward != null)
        {
            // Remaining points equal the border minus the current points, for example 10000 - 7500
            // = 2500. When there is no next reward, the label keeps its previous text.
            nextBorder.text = (nextReward.border - eventStatus.numEventPoint).ToString();
        }
        totalEventPoint.text = eventStatus.numEventPoint.ToString();
        var rank = eventStatus.numEventRanking;
        // A rank of zero or less is shown as "-".
        currentRanking.text = rank <= 0 ? "-" : rank.ToString();
    }
}
