/*
 * Places a rank marker along the meter by its configured rate and switches it to the active look
 * once that rank is reached.
 */
using UnityEngine;

public class RankMeterItem : MonoBehaviour
{
    const float MaxPos = 196f;
    const float LimitPos = 192f;

    [SerializeField]
    public ScoreRank Target;

    [SerializeField]
    SsSprite anime;

    [SerializeField]
    SsAnimation active;

    [SerializeField]
    SsAnimation deactive;

    public void Initialize()
    {
        var rank = (int)this.Target;
        var rate = LiveStageConfig.Instance.rankRates[rank];
        // The offset is 196 times the rate but at most 192, e.g. 0.5 gives 98 and 1 gives 192.
        this.transform.AddLocalPositionX(Mathf.Min(MaxPos * rate, LimitPos));
        // Frames start at rank 1.
        this.anime.AnimFrame = rank - 1;
    }

    public void Activate()
    {
        // Swaps only once, so repeated calls keep the frame.
        if (this.anime.Animation != this.active)
        {
            this.anime.Animation = this.active;
            this.anime.AnimFrame = (int)this.Target - 1;
        }
    }
}
