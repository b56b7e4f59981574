/*
 * Shared base for the special-lesson scenes. It resolves the chosen base and partner cards from
 * the player's session ids on every access, so each read reflects the current session and card
 * list. Either one is null when no owned card has the stored id.
 */
using System.Linq;
using UnityEngine;
using Donuts;
using Donuts.Common;
using NetworkModel;

public class SpecialLessonBase : SceneBase
{
    protected UserCard baseCard
    {
        get
        {
            var id = Player.Instance.GetSession<long>(SessionKey.SpecialLessonBase);
            return Player.Instance.UserCardList.FirstOrDefault(c => c.userCardId == id);
        }
    }

    protected UserCard partnerCard
    {
        get
        {
            var id = Player.Instance.GetSession<long>(SessionKey.SpecialLessonPartner);
            return Player.Instance.UserCardList.FirstOrDefault(c => c.userCardId == id);
        }
    }
}
