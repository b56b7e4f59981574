/*
 * Carousel page showing a player's appeal unit. Cards are sorted by group and then position, and
 * matched in that order to the icon slots; each slot opens the card's detail popup on tap or long
 * tap when it holds a card. The page also shows attack per group, total attack and total HP, and a
 * button that lists the live skills of each group's position-1 card.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAppealUnitNode : AbstractPlayerInfoNode
{
    [Serializable]
    public class CardComponent
    {
        public CardIcon CardIcon;
        public Button Button;
        public LongTapController LongTapController;
    }

    [SerializeField]
    private CardComponent[] cardComponents;

    [SerializeField]
    private Text[] attackTexts;

    [SerializeField]
    private Text totalAtkText;

    [SerializeField]
    private Text totalHpText;

    [SerializeField]
    private Button showLiveLeaderSkillButton;

    public override void Initialize(NetworkModel.ResPlayerInfo res, TaskQueue initTask, PlayerInfoPanel panel)
    {
        this.panel = panel;
        
        var cards = res.userAppealUnit.unitCardList.OrderBy(c => c.group).ThenBy(c => c.position).ToList();
        
        // Zip pairs only up to the shorter of the cards and the slots; any extra items on either
        // side are left untouched.
        cards.Zip(cardComponents, (card, component) =>
        {
            component.CardIcon.SetData(CardMaster.GetByPK(card.cardId));
            component.Button.AddTapSE();
            component.Button.onClick.AddListener(() =>
            {
                createIdolDetailPopup(card);
            });
            // A cardId of 0 marks an empty position, which then reacts to neither tap nor long
            // tap.
            component.Button.interactable = card.cardId != 0;
            component.LongTapController.OnLongTap.AddListener(() =>
            {
                createIdolDetailPopup(card);
            });
            component.LongTapController.enabled = card.cardId != 0;

            return card;
        }).Execute();

        var groups = cards.GroupBy(u => u.group);

        groups.ForEach(g =>
        {
            // The group value indexes attackTexts directly, so every group number must fit within
            // that array.
            attackTexts[g.Key].text = g.Sum(c => c.atk).ToString();
        });

        totalAtkText.text = cards.Sum(c => c.atk).ToString();
        totalHpText.text = cards.Sum(c => c.hp).ToString();

        // Lazy: the leader ids are worked out on each tap, one position-1 card per group in group
        // order.
        var leaderIds = groups.Select(g => g.FirstOrDefault(c => c.position == 1).cardId);
        showLiveLeaderSkillButton.AddTapSE();
        showLiveLeaderSkillButton.onClick.AddListener(() =>
        {
            LiveSkillPopup.CreateInstance(leaderIds.ToArray(), ChartType.all, true);
        });
    }

    private void createIdolDetailPopup(NetworkModel.PlayerUnitCard card)
    {
        BasePopUp<IdolDetailPopup>.CreateInstance(popup =>
        {
            popup.Manager.SetPlayerCard(card);
            popup.Manager.DisableFetchLargeImage();
            popup.Show();
        });
    }
}
