/*
 * Sets up the side menu shared by event screens. Each button is looked up in menuButtons by its
 * Buttons enum value, and setButton gives it a tap sound and a click action and makes it visible.
 * Buttons that are not set up keep the active state they have in the scene. The common Initialize
 * adds the reward and ranking web views, the rule popup when there are rule pages, and the story
 * link and prize shop when the menu data allows them. Screens that need AddGacha or OpenRule call
 * them separately.
 */
using System;
using Donuts;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブライバル・ライブシンカ・NIFTY共通サイドメニュー
/// </summary>
public class EventSideMenu : MonoBehaviour
{
    /// <summary>
    /// サイドメニューのボタンインデックス
    /// </summary>
    private enum Buttons
    {
        /// <summary>報酬</summary>
        Reward = 0,
        /// <summary>ランキング</summary>
        Ranking = 1,
        /// <summary>イベントルール</summary>
        Rule = 2,
        /// <summary>ガチャ</summary>
        Gacha = 3,
        /// <summary>交換所</summary>
        PrizeShop = 4,
        /// <summary>ストーリー</summary>
        Story = 5,
        /// <summary>ヘルプ</summary>
        Help = 6,
    }

    /// <summary>各ボタン</summary>
    [SerializeField]
    private Button[] menuButtons;

    /// <summary>イベントルール</summary>
    [SerializeField]
    private EventRulePopup rulePopup;

    /// <summary>ガチャ回数表示ベース部分</summary>
    [SerializeField]
    private GameObject gachaCountBase;
    /// <summary>ガチャ回数テキスト</summary>
    [SerializeField]
    private Text gachaCountText;

    /// <summary>
    /// イベントルールポップアップの返却
    /// </summary>
    public EventRulePopup RulePopup
    {
        get
        {
            return rulePopup;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="rewardUrl">報酬URL</param>
    /// <param name="rankingUrl">ランキングURL</param>
    /// <param name="numRule">ルールの枚数</param>
    public void Initialize(string rewardUrl, string rankingUrl, long numRule = 0)
    {
        setButton(Buttons.Reward, () => WebViewManager.Instance.Open(rewardUrl, string.Empty));
        setButton(Buttons.Ranking, () => WebViewManager.Instance.Open(rankingUrl, string.Empty));
        // With numRule 0 the rule button is left untouched and the popup's NumberOfPages is not
        // set.
        if (numRule != 0)
        {
            rulePopup.NumberOfPages = numRule;
            // The rule button always opens the popup at the first page.
            setButton(Buttons.Rule, () => rulePopup.Show(0));
        }
    }
    /// <summary>
    /// 共通初期化
    /// </summary>
    /// <param name="menu">共通メニュー</param>
    /// <param name="eventType">イベントの種類</param>
    public void Initialize(NetworkModel.EventCommonMenu menu, OpenEventType eventType)
    {
        // The reward, ranking and rule buttons are set up by the first overload.
        Initialize(menu.rewardUrl, menu.rankingUrl, menu.numRule);
        if (!string.IsNullOrEmpty(menu.storyUrl))
        {
            setButton(Buttons.Story, () => WebViewManager.Instance.Open(menu.storyUrl, string.Empty));
        }
        if (menu.isPrizeShopReady)
        {
            setButton(Buttons.PrizeShop, () => {
                // The prize shop opens for event point rewards, passing this event type's number.
                var param = new PrizeShopLoadParameter(RewardType.EventPoint, (int)eventType);
                SceneManager.Instance.LoadScene(Scene.PrizeShop, param);
            });
        }
    }

    /// <summary>
    /// ボタン初期化
    /// </summary>
    /// <param name="button">処理するボタン</param>
    /// <param name="callback">処理</param>
    private void setButton(Buttons button, Action callback)
    {
        // The enum value is the array index, so menuButtons must follow the Buttons order, from
        // Reward at 0 to Help at 6.
        Button b = menuButtons[(int)button];
        b.AddTapSE();
        b.onClick.AddListener(() => callback());
        b.gameObject.SetActive(true);
    }

    /// <summary>
    /// ガチャ開始ボタンをアクティベート
    /// </summary>
    /// <param name="gachaPlayableCount">gachaPlayableCount</param>
    public void AddGacha(long gachaPlayableCount = 0)
    {
        Button b = menuButtons[(int)Buttons.Gacha];
        b.gameObject.SetActive(true);
        b.onClick.AddListener(() => {
            SceneManager.Instance.LoadScene(Scene.EventBoxGacha);
        });
        gachaCountText.text = gachaPlayableCount.ToString();
        // The count badge shows only when at least one play is available; the button itself is
        // shown either way.
        gachaCountBase.SetActive(gachaPlayableCount > 0);
    }

    /// <summary>
    /// ルールポップアップ
    /// </summary>
    /// <param name="page">指定ページまで進める</param>
    public void OpenRule(int page = 1)
    {
        // page is 1-based here while Show takes a 0-based index; for example, page 3 shows index
        // 2.
        rulePopup.Show(page - 1);
    }
}
