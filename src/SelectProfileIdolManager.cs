/*
 * Scene for choosing the player's profile card. Start enqueues the status bar and card list
 * creation on initTask, then runs the queue. The card list is single-select and allows cards
 * already used in units, event units or the profile. Deciding on a card sends its id to the
 * server. On success the scene looks up the returned card, sends a notification tag with its
 * character name, updates the local profile id and goes back.
 */
using Donuts.Network;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using System.Linq;

/// <summary>
/// プロフィールアイドル選択シーンマネージャ.
/// </summary>
public class SelectProfileIdolManager : SceneBase
{
    protected override Title title { get { return Title.SelectProfileIdol; } }

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
        // Both setup steps only enqueue work on initTask, so they must come before startTask runs
        // the queue.
        setStatusBar();
        setCardList();
        startTask();
    }
    /// <summary>
    /// ステータスバーを配置する.
    /// </summary>
    private void setStatusBar()
    {
        StatusBar.CreateInstance(initTask, statusBar =>
        {
            statusBar.transform.SetParent(transform, false);
            var current = Player.Instance.UserStatus.cardNum;
            var max = Player.Instance.UserStatus.maxCardNum;
            // The card counts are cast to int for the members item.
            statusBar.AddItem(StatusItem.Type.Members, (int)current, (int)max);
        });
    }
    /// <summary>
    /// カードリストを配置する.
    /// </summary>
    protected void setCardList()
    {
        CardListPage.CreateInstance(initTask, Player.Instance.UserCardList, cardList =>
        {
            cardList.transform.SetParent(transform, false);
            // Single selection, so deciding on one card fires OnDecided for that card.
            cardList.ListManager.Config.IsMultiSelect = false;
            cardList.ListManager.Config.CanSelectUseUnit = true;
            cardList.ListManager.Config.CanSelectEventUnit = true;
            cardList.ListManager.Config.CanSelectUseProfile = true;
            cardList.ListManager.Config.ShowUseProfileLabel = false;
            cardList.ListManager.OnDecided += onDecided;
        });
    }
    /// <summary>
    /// カード決定時処理.
    /// </summary>
    private void onDecided(CardListData data)
    {
        // Non-selectable cards send no request.
        if (!data.IsSelectable)
        {
            return;
        }
        var param = new StringParam<long>("userCardId", data.Card.userCardId);
        var request = ApiClient.Instance.MakeRequest<ResProfileCardEdit>(param);
        request.OnSuccess += (ResProfileCardEdit res) =>
        {
            // Looks up the id the server returned, not the one requested. First throws if that
            // card is missing from the local list.
            var card = Player.Instance.UserCardList.First(c => c.userCardId == res.newProfileCardId);
            OneSignal.SendTag("FavoriteIdol", card.Master.CharacterMaster.CharacterName);
            // The local profile id is updated before leaving the scene.
            Player.Instance.UserStatus.UpdateProfileCardId(res.newProfileCardId);
            SceneManager.Instance.Back();
        };
        StartCoroutine(request.Connect());
    }
}
