/*
 * Fills the status panel of the PerforMatch top screen from the main response. It shows team rank
 * and points, personal rank and total points, win and loss counts, straight wins, the first event
 * unit's attack and HP, and the points still needed for the next reward. Several ImageString
 * widths are reduced by fixed constants before their numbers are set.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchStatusPanel : PerforMatchTopBase
{
   /// <summary>
   /// The values match the integer matchResultType sent in the response: None is 0, Win is 1 and
   /// Lose is 2.
   /// </summary>
   public enum Result
    {
        None,
        Win,
        Lose,
    }

    [SerializeField]
    [Header("ヘッダー")]
    private Image rankImg;

    [SerializeField]
    private ImageString headerTeamPoint;

    [SerializeField]
    private ImageString headerPersonalRank;

    [SerializeField]
    private ImageString headerToalPoint;

    [SerializeField]
    private Sprite[] rankImages;

    [SerializeField]
    [Space(5)]
    [Header("個人ステータス")]
    private ImageString personalWin;

    [SerializeField]
    private ImageString personalLose;

    [SerializeField]
    private ImageString personalAtk;

    [SerializeField]
    private ImageString personalHp;

    [SerializeField]
    private ImageString straightWinCount;
    
    private Result result;

    [SerializeField]
    [Header("報酬パネル")]
    [Space(5)]
    private RewardIcon rewardIcon;

    [SerializeField]
    private Text rewardText;

    [SerializeField]
    private ImageString rewardPoint;

    private const int TeamPointWidth = 5;
    private const int TotalPointWidth = 2;
    private const int UnitStatusWidth = 2;
    private const int RewardPointWidth = 3;

    public override void Initialize(TaskQueue task, ResTeamBattleMain res)
    {
        var teamStatus = res.teamBattleTop.teamBattleTeamStatus;
        // The team rank is used directly as the index, so rankImages needs an entry at index rank.
        rankImg.sprite = rankImages[teamStatus.rank]; 
        // Width is lowered from its current value, so each Initialize call on the same panel
        // narrows it again.
        headerTeamPoint.Width -= TeamPointWidth;
        headerTeamPoint.SetText(teamStatus.teamPoint);
        headerPersonalRank.SetText(res.teamBattleUserStatus.numEventRanking);
        headerToalPoint.Initialize(ImageString.Type.PvpTopReward);
        headerToalPoint.Width -= TotalPointWidth;
        headerToalPoint.SetText(res.teamBattleUserStatus.numEventPoint);
        
        MatchResultInfo[] results = res.teamBattleUserStatus.matchResultInfo;
        
        personalAtk.Initialize(ImageString.Type.MyPageLevel);
        personalHp.Initialize(ImageString.Type.MyPageLevel);
        // Each result entry sets the text for its own type. If two entries share a type, the later
        // one is shown; a type that never appears leaves its field unchanged.
        foreach (var r in results)
        {
            switch (r.matchResultType)
            {
                case (int)Result.Win:
                    personalWin.SetText(r.matchResultNum);
                    break;
                case (int)Result.Lose:
                    personalLose.SetText(r.matchResultNum);
                    break;
                case (int)Result.None:
                default:
                    break;
            }
        }
        if (res.teamBattleUserStatus.straightWins > 0)
        {
            straightWinCount.SetText(res.teamBattleUserStatus.straightWins);
        }
        else
        {
            // 勝利数がまだ0の場合は表示切る
            // なので親が持っているSTRAIGHTマークが一緒に消える。
            straightWinCount.transform.parent.gameObject.SetActive(false);
        }
        // First throws if the event unit list is empty.
        var unit = Player.Instance.UserEventUnitList.First();
        personalAtk.Width -= UnitStatusWidth;
        personalHp.Width -= UnitStatusWidth;
        personalAtk.SetText(unit.GetTotalAtk());
        personalHp.SetText(unit.GetTotalHP());
        
        var reward = res.teamBattleUserStatus.nextReward;
        if (reward != null)
        {
            var rewardData = new RewardData(reward);
            rewardIcon.SetData(rewardData);
            rewardText.text = rewardData.Name + " × " + rewardData.Num;
            rewardPoint.Width -= RewardPointWidth;
            rewardPoint.Initialize(ImageString.Type.PvpTopReward);
            // Shows the points still needed to reach the border: a border of 5000 with 3200 event
            // points displays 1800.
            rewardPoint.SetText(reward.border - res.teamBattleUserStatus.numEventPoint);
            }
        else
        {
            // Without a next reward, the icon, the text and the point display are all hidden.
            rewardIcon.gameObject.SetActive(false);
            rewardPoint.gameObject.SetActive(false);
            rewardText.gameObject.SetActive(false);
        }
    }
}
