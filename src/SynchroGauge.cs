/*
 * Shows the synchro gauge and the point and damage multipliers from a next-number event status,
 * plus an optional effect label. setGauge picks sprites by phase, one phase per 100 rate. In max
 * mode the rate panel is hidden, a blinker runs, and a timer calls endMaxMode when it ends; the
 * extend button is usable only then. The extend flow goes OnClickExtendButton to confirm, then
 * synchroExtendConnection, which either moves the timer end or ends max mode. UsePanicTune must
 * run before ChangeCategory and Fade, since both read the panicTune field it sets.
 */
using System;
using UnityEngine;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UnityEngine.UI;
using PopupPart = PopupPartBeforeAfter;

public class SynchroGauge : MonoBehaviour {

    private const int MaxSynchroPhaseRate = 100;
    private const float MaxGaugeWidth = 239.3f;

    [SerializeField]
    private Sprite[] gaugeBases;

    [SerializeField]
    private Sprite[] gauges;

    [SerializeField]
    private Image gaugeBase;

    [SerializeField]
    private Image gaugeUnder;

    [SerializeField]
    private Image gaugeOver;

    [SerializeField]
    private RectTransform gaugeUnderRect;

    [SerializeField]
    private RectTransform gaugeOverRect;

    [SerializeField]
    private Text synchroGaugeRate;

    [SerializeField]
    private Text eventPointGetRate;

    [SerializeField]
    private Text livePointGetRate;

    [SerializeField]
    private Text damageRate;

    [SerializeField]
    private RawImage panicTuneLabel;

    [SerializeField]
    private RawImage livePointLabel;

    [SerializeField]
    private GameObject panicTuneBase;

    [SerializeField]
    private GameObject rates;

    [SerializeField]
    private GameObject eventPoint;

    [SerializeField]
    private GameObject livePoint;

    [SerializeField]
    private GameObject rateBase;

    [SerializeField]
    private AdditiveBlinkerBase blinker;

    [SerializeField]
    private Button synchroExtendButton;

    [SerializeField]
    private EventGaugeRecoveryTimer timer;

    [SerializeField]
    private Hoverer hoverer;


    private NetworkModel.PanicTune panicTune;

    /// <summary>
    /// hasHoverer only matters in max mode, where it turns on the hover effect.
    /// </summary>
    public void SetData(TaskQueue queue, NetworkModel.UserEventStatusForNextNumberLive status, bool hasHoverer = false) {

        eventPointGetRate.text = status.eventPointGetRate.ToString();
        livePointGetRate.text = status.livePointGetRate.ToString();
        damageRate.text = status.damageRate.ToString();

        setGauge(status.synchroGaugeRate, status.isMaxMode);

        queue.EnqueueLoadTexture("nnlive_synchro_livepoint.png", t => livePointLabel.texture = t);

        if (status.isMaxMode) {
            rateBase.gameObject.SetActive(false);

            blinker.StartBlink(0.25f, 1f);

            timer.gameObject.SetActive(true);
            // When the max-mode timer runs out, endMaxMode resets the display to normal rates.
            timer.OnFinish += endMaxMode;
            timer.Initialize(status.maxModeEndTime);

            if (hasHoverer) {
                hoverer.gameObject.SetActive(true);
                hoverer.StartHover();
            }
        }

        synchroExtendButton.AddTapSE();
        synchroExtendButton.interactable = status.isMaxMode;
    }

    public void UsePanicTune(TaskQueue queue) {
        panicTune = Player.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune);

        if (panicTune != null) {
            queue.EnqueueLoadTexture(panicTune.GetFileName(), t => panicTuneLabel.texture = t);
            panicTuneBase.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Example: rate 250 gives phase 2, the base and lower sprites from index 2 at full width, and
    /// the upper sprite from index 3 at 239.3 × 0.5 = 119.65 wide; rate 300 gives phase 3 with the
    /// upper width 0. The gauges array needs an entry at phase + 1.
    /// </summary>
    private void setGauge(long rate, bool isMaxMode) {

        int type = (int)rate / MaxSynchroPhaseRate;
        gaugeBase.sprite = gaugeBases[type];

        //フィーバーモード中は緑固定のためここでリターン
        if (isMaxMode) {
            return;
        }

        gaugeUnder.sprite = gauges[type];
        gaugeOver.sprite = gauges[type + 1];

        synchroGaugeRate.text = rate.ToString();

        gaugeUnderRect.sizeDelta = new Vector2(MaxGaugeWidth, gaugeUnderRect.sizeDelta.y);
        float point = MaxGaugeWidth * ((rate % MaxSynchroPhaseRate) / 100f);
        gaugeOverRect.sizeDelta = new Vector2(point, gaugeOverRect.sizeDelta.y);
    }

    /// <summary>
    /// チャートカテゴリによってパネル表示切り替え
    /// </summary>
    /// <param name="category"></param>
    public void ChangeCategory(ChartCategory category) {
        // Macaroon charts or effect 1 show the live point panel; new songs without effect 1 show
        // the event point panel; any other case hides both.
        var isMacaroon = category == ChartCategory.Macaroon;
        var isNewSong = category == ChartCategory.NewSong;

        //ライブポイント効果のパニチュ使用時はライブポイントを表示する
        var hasPanicTune = panicTune != null && panicTune.effectId == 1;

        livePoint.SetActive(isMacaroon || hasPanicTune);
        eventPoint.SetActive(isNewSong && !hasPanicTune);
    }

    /// <summary>
    /// 獲得量パネル切り替え
    /// </summary>
    public void Fade() {
        // With an effect in use, the effect label alternates with the rates panel; otherwise the
        // event and live point panels alternate.
        if (panicTune != null) {
            GameUtility.AlternateFade(0.2f, 1.6f, this, panicTuneBase, rates);
        } else {
            GameUtility.AlternateFade(0.2f, 1.6f, this, eventPoint, livePoint);
        }
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// おうだん延長ボタン
    /// </summary>
    public void OnClickExtendButton() {
        // If coins are below the server price, a shortage popup offers the coin purchase scene;
        // otherwise a confirm popup shows coins before and after, and Yes sends the extend
        // request.
        var money = Player.Instance.UserStatus.coin;
        int price = ServerConstKey.NnliveExtendPrice.GetValue();
        if (money < price) {
            BasePopUp<SimplePopup>.CreateInstance(popup => {
                popup.AddTopInformation(MessageID.GachaErrorCoinShortage);
                popup.AddButton(MessageID.ButtonLabelYes,
                    () => SceneManager.Instance.LoadScene(Scene.CoinPurchase),
                    MessageID.ButtonLabelNo, null, false, false, false);
            },
            PopUpAlphaType.Light);
        } else {
            BasePopUp<SimplePopup>.CreateInstance(popup => {
                popup.AddTitle();
                popup.AddTopInformation(MessageID.NextNumberSynchroExtendConfirm, price);
                popup.AddBeforeAfterArea(PopupPart.Type.Coin, money, money - price);
                popup.AddButton(MessageID.ButtonLabelYes, synchroExtendConnection,
                    MessageID.ButtonLabelNo, null, false, false, false);
            },
            PopUpAlphaType.Light);
        }
    }

    private void synchroExtendConnection() {
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResNextNumberSynchroExtend>();
        request.OnSuccess += res => {

            // If the server says max mode is already over, the display is reset and the user
            // status is not copied.
            if (!res.userEventStatus.isMaxMode) {
                endMaxMode();
                return;
            }

            timer.UpdateRecoveryEndTime(res.userEventStatus.maxModeEndTime);
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);

            BasePopUp<SimplePopup>.CreateInstance(popup => {
                popup.AddTopInformation(MessageID.NextNumberSynchroExtended);
                // The before value is rebuilt as price plus the new balance. Example: price 100
                // and a new balance of 400 show 500 → 400.
                long coin = ServerConstKey.NnliveExtendPrice.GetValue() + res.userStatus.coin;
                popup.AddBeforeAfterArea(
                    PopupPart.Type.Coin, coin, res.userStatus.coin);
                popup.AddButton(MessageID.ButtonLabelOK, null);
            },
            PopUpAlphaType.Light);
        };

        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// Shared by the timer finish and the extend response. The rates reset to "1" and setGauge(0,
    /// false) gives phase 0 with an empty upper bar.
    /// </summary>
    private void endMaxMode() {
        synchroExtendButton.interactable = false;
        timer.gameObject.SetActive(false);
        hoverer.gameObject.SetActive(false);

        eventPointGetRate.text = "1";
        livePointGetRate.text = "1";
        damageRate.text = "1";
        setGauge(0, false);
        rateBase.gameObject.SetActive(true);
        blinker.StopBlink();
    }
}
