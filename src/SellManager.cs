/*
 * Lists the player's cards for selling, shows the picked card's details and keeps a status bar of
 * the selection count and total price. Start registers the status bar, the button row and the card
 * list on initTask, and the card-list events drive the info panel, the status bar and the enabled
 * state of the check-all and sell buttons. Tapping sell opens a confirmation popup with warnings.
 * A selection that holds a gold card gets a second confirmation before sellConnection sends the
 * selected ids. After the server answers, the sold cards are removed and the list is reloaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using NetworkModel;

public class SellManager : SceneBase
{
    #region properties

    /// <summary>
    /// Scene title used by the SceneBase base class for this screen.
    /// </summary>
    protected override Title title { get { return Title.Sell; } }

    #endregion


    #region events

    [SerializeField] private Image infoPanel = null;
    [SerializeField] private Text cardName = null;
    [SerializeField] private Text level = null;
    [SerializeField] private Text hp = null;
    [SerializeField] private Text atk = null;
    [SerializeField] private Text skill = null;
    [SerializeField] private Text leaderSkill = null;
    [SerializeField] private Image leaderSkillLocked = null;
    [SerializeField] private Text gold = null;

    [SerializeField] private ButtonGroupManager buttonGroupManager = null;

    /// <summary>
    /// Set in the StatusBar creation callback; updateStatusBar and sellConnection read it.
    /// </summary>
    private StatusBar status = null;
    /// <summary>
    /// Kept so the card-list callbacks can flip its label and enabled state.
    /// </summary>
    private CommandButton checkAll = null;
    /// <summary>
    /// Set in the CardListPage callback; every later handler reads the selection through it.
    /// </summary>
    private CardListManager cardList = null;

    #endregion

    #region flow

    private void Start()
    {
        StatusBar.CreateInstance(initTask, s =>
        {
            status = s;
            status.transform.SetParent(transform, false);
            // Members starts as owned card count against the player's card limit, and
            // sellConnection later overwrites it with the server's cardNum.
            status.AddItem(StatusItem.Type.Members, Player.Instance.UserCardList.Length, Player.Instance.UserStatus.maxCardNum);
            status.AddItem(StatusItem.Type.SelectedSellIdol, 0, 0);
            status.AddItem(StatusItem.Type.TotalSellG, 0, 0);
        });

        // Captured by the OnSelectChange handler below, so it must be assigned by the button-group
        // callback before any selection change fires.
        CommandButton sellButton = null;
        buttonGroupManager.AddButtonGroup(initTask,
            button =>
            {
                button.SetUnitEdit();
            },
            button =>
            {
                checkAll = button;
                button.SetCheckAll(true);
                button.ButtonTapped += () =>
                {
                    // With anything selected the button clears every check, otherwise it checks
                    // all, so one button both selects and deselects.
                    if(cardList.IsSelected())
                    {
                        cardList.RemoveCheckAll();
                    }
                    else
                    {
                        cardList.CheckAll();
                    }
                    updateStatusBar();
                };
            },
            button =>
            {
                sellButton = button;
                button.ChangeType(Title.Sell, MessageID.ButtonLabelSell);
                button.Disable();
                button.ButtonTapped += onTapSell;
            });

        // Every owned card is listed, and locked ones are made unselectable just below.
        CardListPage.CreateInstance(initTask, Player.Instance.UserCardList, c =>
        {
            c.transform.SetParent(transform, false);
            c.ShowInfoPanel = false;
            // After a filter change the previously shown card may no longer be listed, so the info
            // panel is blanked.
            c.FilterButton.OnDecide += () => { clearInfo(); };
            cardList = c.ListManager;
            cardList.OnPickuped += data => { updateInfo(data.Card); };
            cardList.OnPickuped += _ => { updateStatusBar(); };
            // Locked cards cannot be chosen for sale.
            cardList.Config.CanSelectLocked = false;
            cardList.OnSelectChange += isSelected =>
            {
                // Sell is only tappable while at least one card is selected.
                sellButton.IsEnabled = isSelected;
                checkAll.SetCheckAll(!isSelected);
            };
            cardList.OnPickuped += _ =>
            {
                bool isSomeSelectable = (0 < cardList.SelectableDataCount);
                bool isSomeSelected = cardList.IsSelected();
                // Check-all stays enabled while anything is selectable, and otherwise only while
                // something is selected so it can still clear. Example: 0 selectable and 2
                // selected gives enabled, 0 selectable and 0 selected gives disabled.
                checkAll.IsEnabled = isSomeSelectable ? true : isSomeSelected;
                checkAll.SetCheckAll(!isSomeSelected);
            };
        });

        startTask();
    }

    private void updateInfo(UserCard card)
    {
        cardName.text = card.Master.CardName;
        // Shown as current level over maximum, e.g. "30/50".
        level.text = card.level + "/" + card.LevelMax;
        hp.text = card.hp.ToString();
        atk.text = card.atk.ToString();
        skill.text = card.Master.SkillMemberMaster.SkillName;
        leaderSkill.text = card.Master.SkillLeaderMaster.SkillName;
        leaderSkillLocked.gameObject.SetActive(card.IsLeaderSkillLocked());
        // The "#,0" format adds group separators, e.g. 12345 becomes "12,345".
        gold.text = card.GetPrice().ToString("#,0");
    }

    private void clearInfo()
    {
        // Blanks every Text under the info panel rather than naming each field, so Text children
        // added later are cleared too.
        infoPanel.GetComponentsInChildren<Text>().ForEach(t => t.text = string.Empty);
        leaderSkillLocked.gameObject.SetActive(false);
    }

    private void updateStatusBar()
    {
        var selectedDatas = cardList.GetSelectedData();
        // Sums the sell price of each selected card, e.g. prices 100 and 250 give a count of 2 and
        // a total of 350.
        int totalMoney = selectedDatas.Select(d => d.Card.GetPrice()).Sum();
        status.ChangeValue(StatusItem.Type.SelectedSellIdol, selectedDatas.Count);
        status.ChangeValue(StatusItem.Type.TotalSellG, totalMoney);
    }

    #endregion

    #region callbacks

    private void onTapSell()
    {
        // ゴールドの額を計算する.
        var selectedDatas = cardList.GetSelectedData();
        int sellMoney = selectedDatas.Select(d => d.Card.GetPrice()).Sum();
        // Player money after the sale, compared below against the server's gold cap.
        int totalMoney = (int)Player.Instance.UserStatus.money + sellMoney;

        // Sum of each selected card's Payback_7thpt value, shown in the popup.
        int achievePoint = selectedDatas.Sum(d => d.Card.Master.Payback_7thpt);
        // The comparison is >=, so gold cards count as silver too. The else-if below therefore
        // shows only the gold warning when both are present.
        bool containsSilver = selectedDatas.Any(c => c.Card.Master.Rarity >= Rarity.Silver);
        bool containsGold = selectedDatas.Any(c =>c.Card.Master.Rarity >= Rarity.Gold);
        // True when the money after the sale would exceed the server's MaxGold value.
        bool isMax = totalMoney > ServerConstKey.MaxGold.GetValue();

        // 確認用.
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle();

            // 売りますか？
            string str = MessageManager.GetMessage(MessageID.SellConfirm);

            // 金の警告.
            if (containsGold)
            {
                str += "\n" + MessageManager.GetMessage(MessageID.SellWarningContainsGold);
            }

            // 銀の警告.
            else if (containsSilver)
            {
                str += "\n" + MessageManager.GetMessage(MessageID.SellWarningContainsSilver);
            }

            // ゴールド上限.
            if (isMax) str += "\n" + MessageManager.GetMessage(MessageID.SellWarningMax);
            popup.AddTopInformation(str.ToRed(RedType.ExceptFirst));

            // Summary of selected count, gold gained and points, taken from the selection at tap
            // time.
            popup.AddLessonOrSellArea(selectedDatas.Count.ToString(), sellMoney, achievePoint);
            // Yes goes through sellConfirm, which may ask a second time before anything is sent.
            popup.AddButton(MessageID.ButtonLabelYes, sellConfirm, MessageID.ButtonLabelNo);
        });
    }

    #endregion

    #region connect

    private void sellConfirm()
    {
        // 金確認.
        var containsGold = cardList.GetSelectedData().Any(c => c.Card.Master.Rarity >= Rarity.Gold);

        if (!containsGold)
        {
            sellConnection();
            return;
        }

        // 確認用.
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTitle();
            popup.AddTopInformation(MessageID.SellReconfirmWithGold);
            popup.AddButton(MessageID.ButtonLabelYes, sellConnection, MessageID.ButtonLabelNo);
        });
    }

    /// <summary>
    /// Sends the selected user card ids and brings the screen up to date with the server's answer.
    /// </summary>
    private void sellConnection()
    {
        // idsを生成.
        long[] ids = cardList.GetSelectedData().Select(c => c.Card.userCardId).ToArray();

        // コネクション.
        CommonConnection.Instance.SellCards(
            res =>
            {
                // Member count comes from the server's cardNum rather than local arithmetic.
                status.ChangeValue(StatusItem.Type.Members, res.userStatus.cardNum);
                clearInfo();
                // The sold entries are removed before the reload, and updateStatusBar is passed as
                // the reload callback so the counts are recomputed only after the list is rebuilt.
                cardList.RemoveSelectedDatas();
                cardList.Reload(updateStatusBar);
            },
            ids);
    }

    #endregion
}
