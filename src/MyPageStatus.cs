/*
 * Fills the my-page status header from a my-page response and the player's stored user status:
 * player level with its experience gauge, the "ing" level with its gauge or a lock, the lesson
 * ticket panel, and the coin and money counts. Initialize is the entry point, and it sets isSale
 * from the badge list before setCoin runs, because the sale balloon and the coin detail popup both
 * read that field. Each gauge is a transform slid along X: its authored X counts as empty and X =
 * 0 as full.
 */
using System.Linq;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class MyPageStatus : MonoBehaviour {

    [SerializeField]
    private Button levelButton;

    [SerializeField]
    private Text level;

    [SerializeField]
    private GameObject levelGauge;

    [SerializeField]
    private LessonTicketPanel ticketPanel;

    [SerializeField]
    private Button ingLevelButton;

    [SerializeField]
    private Text ingLevel;

    [SerializeField]
    private GameObject ingLevelGauge;

    [SerializeField]
    private Button ingStatusLock;

    [SerializeField]
    private Button coinButton;

    [SerializeField]
    private Text coin;

    [SerializeField]
    private Text money;

    [SerializeField]
    private GaugeManager charismaGauge;

    [SerializeField]
    private Button coinAlert;

    [SerializeField]
    private Button saleBalloon;

    private bool isSale;


    public void Initialize(NetworkModel.ResMyPage res) {
        // Must run before setCoin below, which uses isSale to show the sale balloon and to toggle
        // it inside the coin popup.
        isSale = res.badgeList.Any(i => i == (int)MyPageBadgeType.SaleCoin);

        SetPlayerLevel();
        charismaGauge.StartUpdate();

        setIngInfo(res.ingInfo);

        setCoin();
        money.text = Player.Instance.UserStatus.money.ToString("#,0");
    }


    /// <summary>
    /// Shows the level and moves the experience gauge toward 0 by the progress within the current
    /// level; at the last master level the gauge goes straight to 0 (full).
    /// </summary>
    public void SetPlayerLevel() {
        var playerLevel = Player.Instance.UserStatus.level;
        level.text = playerLevel.ToString();

        levelButton.AddTapSE();
        levelButton.onClick.AddListener(() => SceneManager.Instance.LoadScene(Scene.PlayerInfo));

        float posX = 0f;
        var levelMaster = MasterBase<UserLevelMaster>.Load();
        if (playerLevel < levelMaster.Last().Level) {
            // The entry at index level-1 gives the accumulated baseline and the entry at index
            // level gives the experience for the next step. Example: baseline 100, next 50, exp
            // 125 gives rate 0.5, so a gauge authored at X = -200 moves to -100; Mathf.Lerp clamps
            // the rate to 0..1.
            var baseExp = levelMaster[(int)playerLevel - 1].AccumulateExp;
            var nextNecessaryExp = levelMaster[(int)playerLevel].NecessaryExp;
            var currentExp = (float)Player.Instance.UserStatus.exp;
            var rate = (currentExp - baseExp) / nextNecessaryExp;
            posX = Mathf.Lerp(levelGauge.transform.localPosition.x, 0f, rate);
        }

        levelGauge.transform.SetLocalPositionX(posX);
    }

    private void setIngInfo(NetworkModel.IngStatusForMyPage ingInfo) {
        // Without ing info only the lock is shown; the return also skips the ing level, the ticket
        // panel setup and the ing gauge.
        if (ingInfo == null) {
            ((ingStatusLock.transform.parent)).gameObject.SetActive(true);
            ingStatusLock.AddTapSE();
            ingStatusLock.onClick.AddListener(() => SimplePopup.OkMessageWindow(MessageID.IngOpenCondition));

            return;
        }
        ingLevel.text = ingInfo.ingTotalLevel.ToString();

        ingLevelButton.AddTapSE();
        ingLevelButton.onClick.AddListener(delegate {
            BasePopUp<IngPlayerInfoPopup>.CreateInstance(popup => {
                var manager = popup.GetComponentInChildren<IngPlayerInfoPopupManager>();
                manager.Initialize(ingInfo);
                popup.Show();
            },
            PopUpAlphaType.Light);
        });

        // Tapping the ticket panel opens the lesson ticket popup, which gets a callback that
        // refreshes this panel's ticket count.
        ticketPanel.Initialize(() => {
            BasePopUp<LessonTicketPopup>.CreateInstance(popup => {
                var manager = popup.GetComponentInChildren<LessonTicketPopupManager>();
                manager.Initialize(() => ticketPanel.UpdateTicket());
                popup.Show();
            },
            PopUpAlphaType.Light);
        });

        float posX = 0f;
        // At max level posX stays 0, so the gauge shows as full; otherwise the server-given
        // nextLevelRate is interpolated as for the player level.
        if (!ingInfo.isLevelMax) {
            posX = Mathf.Lerp(ingLevelGauge.transform.localPosition.x, 0f, ingInfo.nextLevelRate);
        }

        ingLevelGauge.transform.SetLocalPositionX(posX);
    }

    /// <summary>
    /// The coin button is always wired, while the sale balloon and the coin alert are shown and
    /// wired only when flagged; all three open the same coin detail popup.
    /// </summary>
    private void setCoin() {
        coin.text = Player.Instance.UserStatus.coin.ToString();
        setCoinButton(coinButton);

        if (isSale) {
            saleBalloon.gameObject.SetActive(true);
            setCoinButton(saleBalloon);
        }

        var isCoinAlertOn = Player.Instance.IsCoinAlertOn();
        if (isCoinAlertOn) {
            coinAlert.gameObject.SetActive(true);
            setCoinButton(coinAlert);
        }
    }

    private void setCoinButton(Button button) {
        button.AddTapSE();
        button.onClick.AddListener(() => {
            BasePopUp<CoinDetailPopup>.CreateInstance(popup => {
                popup.ToggleSaleBalloon(isSale);
                popup.Show();
            },
            PopUpAlphaType.Light);
        });
    }
}
