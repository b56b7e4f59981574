/*
 * Scene for choosing the base card of a special lesson. It lists only cards that at least one
 * other owned card could evolve. Picking a card stores it as the base, drops any partner chosen
 * earlier and returns to the previous scene.
 */
using System.Linq;
using UnityEngine;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class SpecialLessonBaseSelectManager : SpecialLessonIdolSelectBase
{
    private UserCard[] userCardList = null;

	protected override Title title { get { return Title.SpecialLessonBaseSelect; } }

    protected override void Start()
    {
        // Kept in a field so canLesson can search the candidates. cards must be filled before
        // base.Start, which builds the status bar and list from it.
        userCardList = Player.Instance.UserCardList;

        // 合成可能なカードだけにフィルターする.
        cards = userCardList.Where(canLesson).ToList();

        base.Start();
    }

    protected override void onDecided(CardListData data)
    {
        if (data.IsSelectable)
        {
            Player.Instance.SetSession(SessionKey.SpecialLessonBase, data.Card.userCardId);
            // The partner was chosen for the old base, so it is cleared whenever the base changes.
            Player.Instance.DeleteSession(SessionKey.SpecialLessonPartner);
            SceneManager.Instance.Back();
        }
    }

    // 進化ベースにできるかどうか.
    private bool canLesson(UserCard card)
    {
        // Excludes the card itself by userCardId, so a card cannot be its own material but another
        // copy with the same cardId can.
        var candidates = userCardList.Where(c => c.userCardId != card.userCardId).ToList();
        var evolutions = EvolutionMaster.FindAll(m => m.BaseCardId == card.cardId);
        // Eligible when some evolution entry for this card lists a material cardId that another
        // owned card has.
        return evolutions.Any(m => candidates.Any(c => c.cardId == m.MaterialCardId));
    }
}
