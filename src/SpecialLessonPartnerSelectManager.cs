/*
 * Scene for choosing the partner card for the stored base. It lists owned cards whose cardId is a
 * material for one of the base's evolutions, leaving out the base itself. A pick is refused when
 * the evolved card's extra cost would push a unit holding the base over the player's cost limit,
 * or when such a unit already holds the evolved card. Otherwise the partner is stored in the
 * session and the scene goes back.
 */
using System.Linq;
using UnityEngine;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;

public class SpecialLessonPartnerSelectManager : SpecialLessonIdolSelectBase
{
	#region properties

    protected override Title title { get { return Title.SpecialLessonPartnerSelect; } }
    /// <summary>
    /// Makes the shared list reject cards that are locked or in a unit.
    /// </summary>
    protected override bool isPartner { get { return true; } }

    #endregion

    #region event

    /// <summary>
    /// Material cardIds from every evolution entry whose base is the stored base card.
    /// </summary>
    private List<int> evolutionPartnerIdList = null;

    #endregion

    #region flow

    protected override void Start()
    {
        // Requires a base card. This scene is reached from the special lesson screen, whose
        // partner panel is disabled when there is no base.
        var evolutions = EvolutionMaster.FindAll(m => m.BaseCardId == baseCard.cardId); 
        evolutionPartnerIdList = evolutions.Select(m => m.MaterialCardId).ToList();

        // 合成可能なカードだけにフィルターする.
        cards = Player.Instance.UserCardList.Where(canLesson).ToList();
        // A base whose own cardId is a material would otherwise be offered as its own partner.
        cards.Remove(baseCard);

        // ベースのパネル.
        CardListLessonIdol.CreateInstance(initTask, baseCard, panel => { panel.transform.SetParent(transform, false); });

        base.Start();
    }

    protected override void onDecided(CardListData data)
    {
        if (!data.IsSelectable)
        {
            return;
        }

        // 進化確認.
        var evolutionMaster = EvolutionMaster.GetById(baseCard.cardId, data.Card.cardId);
        // Extra cost of the evolved card over the base. Example: base 10 and evolved 14 give 4.
        int costDiff = CardMaster.GetByPK(evolutionMaster.EvolutionCardId).Cost - baseCard.Master.Cost;

        // すでにパーティに編成されているかどうか.
        var units = Player.Instance.UserUnitList.Where(u => u.HasCard(baseCard));

        // コストが超えて編成してるチームがあったら.
        if(units.Any(u => u.GetTotalCost() + costDiff > Player.Instance.UserStatus.maxCharisma))
        {
            // ポップアップを表示.
            SimplePopup.OkMessageWindow(MessageID.SpecialLessonCostOverWarning); 
            return;
        }

        // すでにパーティに編成されているかどうか.
        if (units.Any(u => u.HasCardId(evolutionMaster.EvolutionCardId)))
        {
            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(MessageID.SpecialLessonCardDuplicateWarning);
                popup.AddButton(MessageID.ButtonLabelUnitEdit, 
                    () => { SceneManager.Instance.LoadScene(Scene.UnitEdit); },
                    MessageID.ButtonLabelCancel);
            });

            return;
        }

        // Playerにセッション保存.
        var key = SessionKey.SpecialLessonPartner;
        Player.Instance.SetSession(key, data.Card.userCardId);

        // 選択されなかったらセッション破棄.
        SceneManager.Instance.OnAbortLoad += () => Player.Instance.DeleteSession(key);

        SceneManager.Instance.Back();
    }

    #endregion

    #region private method

    private bool canLesson(UserCard c)
    {
        // cardId is cast to int to match the int list of material ids.
        return evolutionPartnerIdList.Contains((int)c.cardId);
    }

    #endregion
}
