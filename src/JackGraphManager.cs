/*
 * Fills the site's popularity panel. Player bases and jacked sites show only the owning team's
 * jacked view with a team-coloured message. Other sites sort popularity in descending order, scale
 * a base line to the top value and give each team's bar its rate, rank and mood. The team matching
 * data.teamId also plays a reaction animation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class JackGraphManager : MonoBehaviour
{
    public enum AnimationType
    {
        Happy,
        LittleHappy,
        Sad
    }

    private const string SIPrefixes = " kMGTPEZY";
    private const float BaseLineMaxY = 126;

    [SerializeField] private GameObject header;
    [SerializeField] private JackGraph[] teams;
    [SerializeField] private GameObject baseLine;
    [SerializeField] private Text baseLineText;
    [SerializeField] private GameObject onBattle;
    [SerializeField] private Image frame;
    [SerializeField] private Color[] frameColors;
    [SerializeField] private Image jackIcon;
    [SerializeField] private Sprite[] jackIconSprites;
    [SerializeField] private Image[] jackCircles;
    [SerializeField] private Sprite[] jackCircleSprites;
    [SerializeField] private Text jackText;
    [SerializeField] private string[] jackTextColors;

    public bool IsJacking { get; private set; }

    public void SetData(TaskQueue task, SiteInfo site, ResJackMapDetail data)
    {
        if (site.Master.Type == (int)JackMapMaster.Type.PlayerBase)
        {
            setJacking(site.nowTeam, MessageID.JackSiteStatusHome);
            return;
        }
        if (site.IsJacked)
        {
            setJacking(site.nowTeam, MessageID.JackSiteStatusJacking);
            return;
        }
        var popular = data.popularList.OrderByDescending(p => p.value).ToArray();
        if (popular.Length == 0) return;
        var maxValue = popular.First().value;
        // scale stands in for a top value of 0, and the base line marks the power of ten at or
        // below the top value. A top value of 3500 gives digits 3, a line moved by 126×1000/3500 =
        // 36 and the label "1k". A top value of 25 gives a line at 50.4 and the label "10".
        var scale = maxValue > 0 ? maxValue : 1;
        var digits = maxValue.ToString().Length - 1;
        baseLine.SetActive(true);
        baseLine.transform.AddLocalPositionY(BaseLineMaxY * Mathf.Pow(10, digits) / scale);
        baseLineText.text = Mathf.Pow(10, digits % 3) + SIPrefixes[digits / 3].ToString();
        for (var i = 0; i < popular.Length; i++)
        {
            // The upper half of the ranking is happy: indices 0 and 1 with either 3 or 4 teams.
            // Index 0 plays Happy, other happy ranks play LittleHappy, and the rest play Sad.
            var isHappy = i * 2 < popular.Length;
            var id = popular[i].teamId;
            teams[id].SetData(task, (float)popular[i].value / scale, i, isHappy);
            if (id == data.teamId) 
            {
                var animationType = isHappy ? i == 0 ? AnimationType.Happy : AnimationType.LittleHappy : AnimationType.Sad;
                teams[id].Animation.Play((int)(animationType));
            }
        }
    }

    private void setJacking(long teamId, MessageID message)
    {
        IsJacking = true;
        header.SetActive(false);
        onBattle.SetActive(false);
        jackIcon.transform.parent.gameObject.SetActive(true);
        frame.color = frameColors[teamId];
        jackIcon.sprite = jackIconSprites[teamId];
        jackCircles.ForEach(c => c.sprite = jackCircleSprites[teamId]);
        var teamName = JackTeamMaster.GetByPK(teamId).Name;
        jackText.text = MessageManager.GetMessage(message, teamName.SetColor(jackTextColors[teamId]));
    }
}
