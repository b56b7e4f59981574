/*
 * Sets up the card-limited live top screen. The start button switches the song-select category to
 * card-limited and loads song select, and the unit edit button loads unit editing. A scene request
 * fills the side menu and then starts the initial task queue. Start is enabled only when at least
 * one of the player's units matches ExliveLimitConditionMaster.IsMatch.
 */
using System.Linq;
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
public class CardLimitedLiveTopManager : SceneBase
{
    [SerializeField]
    private EventSideMenu sideMenu;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button unitEditButton;
    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }
    private void Start()
    {
        startButton.onClick.AddListener(delegate
        {
            LiveStageSongSelectStatus.UpdateCategory(ChartCategory.CardLimited);
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.SongSelect);
        });
        startButton.AddTapSE();
        // Any returns false for an empty unit list, so a player with no units gets a disabled
        // start button.
        startButton.interactable = Player.Instance.UserUnitList.Any(ExliveLimitConditionMaster.IsMatch);
        unitEditButton.onClick.AddListener(delegate
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.UnitEdit);
        });
        unitEditButton.AddTapSE();
        var req = this.makeSceneRequest<ResCardLimitedLiveTop>();
        req.OnSuccess += delegate (ResCardLimitedLiveTop res)
        {
            sideMenu.Initialize(res.rewardUrl, res.rankingUrl, res.numRule);
            startTask(null);
        };
        StartCoroutine(req.Connect());
    }
}
