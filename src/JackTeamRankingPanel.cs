/*
 * Sorts team ranking entries by a score the caller picks and fills one panel per rank with the
 * team's frame, score, point color and rank image.
 */
using System;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class JackTeamRankingPanel : MonoBehaviour
{
    [SerializeField]
    private TeamPanel[] panels;

    [SerializeField]
    private Sprite[] rankSprites;

    [SerializeField]
    private Sprite[] frameSprites;

    [SerializeField]
    private Color[] pointColors;

    public void SetData<T>(T[] dataList, Func<T, long> scoreSelector) where T : IJackTeamRanking
    {
        // sortData needs at least as many entries as there are panels.
        var sortData = dataList.OrderByDescending(scoreSelector).ToArray();
        for (int i = 0; i < panels.Length; i++)
        {
            var score = scoreSelector(sortData[i]);
            panels[i].Frame.sprite = frameSprites[sortData[i].teamId];
            panels[i].Point.text = score.ToString();
            panels[i].Point.color = pointColors[sortData[i].teamId];
            // The rank is the number of teams scoring strictly higher, so tied teams share a rank:
            // scores 90, 90 and 70 give rank sprites 0, 0 and 2.
            var rank = rankSprites[sortData.Count(t => scoreSelector(t) > score)];
            panels[i].RankImages.ForEach(image =>
            {
                image.sprite = rank;
                image.SetNativeSize();
            });

            // Panels that have PrevPoint set also show the previous score and the gain, which
            // needs the entries to be JackTeamRoundInfo. For example, prevScore 40 and nowScore 55
            // show 40 and 15.
            if (panels[i].PrevPoint != null)
            {
                var data = sortData[i] as JackTeamRoundInfo;
                panels[i].PrevPoint.text = data.prevScore.ToString();
                panels[i].CurrentPoint.text = (data.nowScore - data.prevScore).ToString();
            }
        }
    }

    [Serializable]
    public class TeamPanel
    {
        [SerializeField]
        public Image Frame;

        [SerializeField]
        public Image[] RankImages;

        [SerializeField]
        public Text Point;

        [SerializeField]
        public Text PrevPoint;

        [SerializeField]
        public Text CurrentPoint;
    }
}
