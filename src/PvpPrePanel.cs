/*
 * Fills one side of the pre-live screen, either the local player or the rival, depending on the
 * serialized type. Each side sets up its own name, level, rank, voltage and star panel. Both sides
 * then queue the leader card's name background and stand-up illustration on the shared task queue,
 * so those images appear when the queue runs them. The rival side also handles rank-less rivals
 * and restyles the panel for a rare boss. ShowAnimation plays all show tweens. When the last one
 * finishes, it releases input, starts the star fade on the player's side and runs the optional
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using NetworkModel;
using Donuts;

public class PvpPrePanel : MonoBehaviour
{
    private enum Type
    {
        Me,
        Enemy
    }

    [SerializeField]
    private Type type;
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text unitName;
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private RawImage charaNameLogo;
    [SerializeField]
    private RawImage chara;
    [SerializeField]
    private ImageString level;
    [SerializeField]
    private ImageString rank;
    [SerializeField]
    private Image noRank;
    [SerializeField]
    private PvpVoltagePanel voltagePanel;
    [SerializeField]
    private PvpPreLiveHololliumPanel hololliumPanel;
    [SerializeField]
    private FrameTween[] showAnimations;
    [SerializeField]
    private Image[] rareBossImages;
    [SerializeField]
    private Sprite[] rareBossSprites;
    [SerializeField]
    private Sprite rareBossHololliumSprite;
    [SerializeField]
    private Color rareBossColor;

    public PvpPreLiveHololliumPanel HololliumPanel
    {
        get { return hololliumPanel; }
    }

    /// <summary>
    /// starCount is used only on the player's side, where it sets how many star buttons start
    /// enabled. The rival's side ignores it.
    /// </summary>
    public void Initialize(TaskQueue task, ResPvpUserEventStatusBase data, long starCount = -1)
    {
        long leaderId = 0;
        CardMaster master = null;
        level.Initialize(ImageString.Type.MyPageLevel);
        rank.Initialize(ImageString.Type.PvpRank);

        if (type == Type.Enemy)
        {
            // The rival's star panel uses the three-argument base Initialize with a count of -1,
            // and it never calls the player-only setup in PvpPreLiveHololliumPanel.
            leaderId = initializeEnemy(data as ResPvpEventStatus);
            hololliumPanel.Initialize(data, 0, -1);
        }
        else
        {
            // On this side, data must be a UserPvPEventStatus, because its userEventRanking is
            // read below.
            var statusData = data as UserPvPEventStatus;
            hololliumPanel.Initialize(data, starCount);
            var unit = Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit, null, false);
            leaderId = unit.GetLeader().UserCard.cardId;
            unitName.text = unit.unitName;
            userName.text = Player.Instance.UserStatus.userName;
            voltagePanel.Initialize(data, false);
            level.SetText(Player.Instance.UserStatus.level);
            rank.SetText(statusData.userEventRanking);
        }

        master = CardMaster.GetByPK(leaderId);
        task.EnqueueLoadTexture(master.GetNameBGFileName(), tex =>
        {
            charaNameLogo.texture = tex;
        });

        task.EnqueueLoadTexture(master.GetStandUpIllustFileName(), tex =>
        {
            chara.texture = tex;
        });
    }

    private long initializeEnemy(ResPvpEventStatus data)
    {
        var statusData = data as RivalPvpEventStatus;
        // Only a rival that is a real user has a rank to show. Any other rival type hides the rank
        // number and shows the no-rank image.
        if(statusData.rivalType == (int)RivalType.User)
        {
            rank.SetText(statusData.eventRanking);
        }
        else
        {
            rank.gameObject.SetActive(false);
            noRank.enabled = true;
            if(statusData.rivalType == (int)RivalType.RareBoss)
            {
                for (int i = 0; i < rareBossImages.Length; i++)
                {
                    // Replaces the sprites slot by slot, so rareBossSprites needs at least as many
                    // entries as rareBossImages.
                    rareBossImages[i].sprite = rareBossSprites[i];
                }
                hololliumPanel.ChangeHololliumOnSprite(rareBossHololliumSprite);
                nameLabel.color = rareBossColor;
            }
        }

        

        var leaderId = statusData.unitLeaderCardId;
        voltagePanel.Initialize(statusData, true);
        userName.text = statusData.UserName;
        unitName.text = statusData.unitName;
        level.SetText(statusData.Level);
        return leaderId;
    }

    public void ShowAnimation(System.Action callback = null)
    {
        InputBlocker.Instance.Block();
        // Only the last tween's finish is listened to, so the input release and the callback run
        // once, when that tween reports finishing.
        var anim = showAnimations.Last();
        anim.OnShowFinish.AddListener(() =>
        {
            InputBlocker.Instance.Release();
            if (type == Type.Me)
            {
                hololliumPanel.StartStarFade();
            }
            if(callback != null)
            {
                callback();
            }
        });
        // All tweens start together, and input stays blocked until the last one finishes.
        showAnimations.ForEach(t => t.StartTween());
    }
}
