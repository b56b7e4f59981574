/*
 * Runs the event unit edit scene. It loads the first event unit into the slot grid and lists every
 * card with attack or HP, hiding the cards already placed. Listed cards are draggable; tapping one
 * opens its skill popup and picking one up shows its stats in the status bar. Auto edit refills
 * the grid, and decide posts the slot ids under a fixed unit name. After a successful reply, it
 * stores the result and leaves the scene.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public partial class PerforMatchUnitManager : PerforMatchSceneBase
{
    /// <summary>
    /// Unit name sent with every save.
    /// </summary>
    private const string EventUnitName = "イベントユニット01";
    
    [SerializeField]
    private Transform canvas;

    [SerializeField]
    private Button autoEditBtn;

    [SerializeField]
    private Button decideBtn;

    [SerializeField]
    private PerforMatchUnitInfo unitInfo;

    [SerializeField]
    private CardListPage cardList;
    
    [SerializeField]
    private Text statusBarHP;
    
    [SerializeField]
    private Text statusBarAtk;
    
    [SerializeField]
    private Text statusBarType;

    [SerializeField]
    private Sprite popupTitleSkill;

    /// <summary>
    /// Taken from the load parameters; it decides where the scene goes after a successful save.
    /// </summary>
    private bool isFirst;
    
    /// <summary>
    /// Set to true by auto edit.
    /// </summary>
    public bool IsChanged { get; set; }

    private List<NetworkModel.UserCard> allCards;

    private List<NetworkModel.UserCard> savedUnit;

    private CardFilter savedFilter;
    
    void Start()
    {
        // Without a parameter of this type, the scene is never initialized.
        var param = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as PerforMatchUnitLoadParameters;
        if (param != null)
        {
            isFirst = param.IsFirst;
            initialize();
        }
    }

    private void initialize()
    {
        setupUnitTypeIcon(-1);
        
        // Expects at least one event unit; only the first one is edited.
        var eventUnit = Player.Instance.UserEventUnitList[0];

        // Cards with neither attack nor HP are left out of the list and out of auto edit.
        allCards = Player.Instance.UserCardList.Where(c => c.atk > 0 || c.hp > 0).ToList();

        var useIds = eventUnit.ActiveList.Select(c => c.userCardId);
        // Cards already in the saved unit are passed as hidden, so they don't appear both in a
        // slot and in the list.
        var firstHiddenCards = allCards.Where(c => useIds.Contains(c.userCardId));

        autoEditBtn.onClick.AddListener(onTapAutoEdit);
        autoEditBtn.AddTapSE();
        decideBtn.onClick.AddListener(connectUnit);
        decideBtn.AddTapSE();
        
        cardList.ActiveSortFilterCategory = SortFilterCategory.UnitEdit;
        cardList.ShowInfoPanel = false;
        cardList.ListManager.Config.IsDraggable = true;
        cardList.ListManager.Config.IsMultiSelect = false;
        cardList.ListManager.Config.ShowUseProfileLabel = false;
        cardList.ListManager.Config.ShowUseUnitLabel = false;
        cardList.ListManager.Config.ShowUseEventUnitLabel = false;
        cardList.Initialize();

        // List building is queued on the init task, and MakeList receives initTask.Next to
        // continue the queue when it finishes.
        initTask.Enqueue(() =>
        {
            cardList.MakeList(allCards, initTask.Next, null, firstHiddenCards);
        });

        // Deciding on a listed card opens a popup with that card's skill details.
        cardList.ListManager.OnDecided += (data) =>
        {
            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTitle(popupTitleSkill);
                popup.AddSkillDetail(data.Card);
            });
        };
        
        cardList.ListManager.OnPickuped += data =>
        {
            statusBarHP.text = data.Card.hp.ToString();
            statusBarAtk.text = data.Card.atk.ToString();
            statusBarType.text = data.Card.Master.CardTypeMaster.TypeName;
        };

        // Queues the slot card textures on the same task before the queue starts.
        unitInfo.Initialize(initTask, eventUnit);

        startTask();
    }
    
    /// <summary>
    /// Fills the nine slots with the strongest cards, one per character (as a drop allows), scored
    /// as the unit edit's balance setting does: HP plus three times attack. The chosen cards are
    /// hidden from the list and the others shown again.
    /// </summary>
    private void onTapAutoEdit()
    {
        var unit = new List<NetworkModel.UserCard>();
        // Example: HP 1000 with attack 500 scores 2500 and outranks HP 2000 with attack 100, which
        // scores 2300.
        foreach (var card in allCards.OrderByDescending(c => c.hp + c.atk * 3))
        {
            // Cards sharing a FacialImageId with a chosen card are skipped; with fewer than nine
            // distinct ones, the trailing slots stay empty.
            if (unit.All(c => c.Master.FacialImageId != card.Master.FacialImageId))
            {
                unit.Add(card);
                if (unit.Count == 9)
                {
                    break;
                }
            }
        }
        unitInfo.SetCards(unit);
        cardList.MakeList(allCards, null, null, unit);
        IsChanged = true;
    }

    private void connectUnit()
    {
        // Positions are a leading 0 followed by the nine slot ids, with 0 for empty slots.
        var request = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<NetworkModel.ResTeamBattleUnitEdit>
        (
            new StringParam<string>("unitName", EventUnitName),
            new ListParam<long>("position", unitInfo.GetCardIds())
        );
        request.OnSuccess += res =>
        {
            // The returned unit replaces the player's event unit list, and RemoveFromSession is
            // called on it with the lesson partner key.
            Player.Instance.UpdateEventUserList(res.teamBattleUserUnit);
            res.teamBattleUserUnit.RemoveFromSession(SessionKey.SpecialLessonPartner);

            // On a first visit the scene goes on to the match top; otherwise it returns to the
            // previous scene.
            if (isFirst)
            {
                Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PerforMatchTop);
            }
            else
            {
                Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.Back();
            }

        };
        // Nothing changes locally until the request succeeds.
        StartCoroutine(request.Connect());
    }
}
