/*
 * Opens the player info scene for the user named in the load parameter, or for the local player
 * when none is given. It requests that player's info and builds the page from the reply. For the
 * local player, it also copies the returned status into the local status, wires the profile idol
 * and home image buttons, and sets up the background picker. Objects meant for the other case are
 * hidden, and startTask runs only after all setup has been queued on initTask.
 */
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoManager : SceneBase
{
    [SerializeField]
    private GameObject[] playerOnlyObjects;

    [SerializeField]
    private GameObject[] otherPlayerOnlyObjects;

    [SerializeField]
    private RawImage characterImage;

    [SerializeField]
    private Button changeProfileIdolButton;

    [SerializeField]
    private Button changeHomeImageButton;

    [SerializeField]
    private SelectBackgroundManager selectBackgroundManager;

    [SerializeField]
    private PlayerInfoPanel infoPanel;

    protected override bool isOldDesign
    {
        get { return false; }
    }

    protected override string backgroundByFileName
    {
        get { return Player.Instance.GetBackgroundFileName(); }
    }

    protected override Title firstViewId
    {
        get { return Title.PlayerInfo; }
    }

    private void Start()
    {
        var param = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as PlayerInfoLoadParameter;
        var userId = param == null ? Player.Instance.UserStatus.userId : param.UserId;

        var request = this.makeSceneRequest<NetworkModel.ResPlayerInfo>
        (
            new StringParam<long>("userId", userId)
        );

        request.OnSuccess += res =>
        {
            // Own versus other is decided by the id in the reply, not by the id in the request.
            var isMyInfo = res.userStatus.userId == Player.Instance.UserStatus.userId;
            if (isMyInfo)
            {
                Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
                createButtons();
                selectBackgroundManager.Initialize(initTask);
            }

            createIdolPanel(res.userStatus.profileCardId);

            infoPanel.Initialize(res, initTask);

            // The own page hides the objects meant for other players, and any other player's page
            // hides the objects meant only for the local player.
            var hiddenObjects = isMyInfo ? otherPlayerOnlyObjects : playerOnlyObjects;
            hiddenObjects.ForEach(o => o.SetActive(false));

            startTask();
        };
        StartCoroutine(request.Connect());
    }

    private void createIdolPanel(long profileCardId)
    {
        var fileName = CardMaster.GetOrDefault(profileCardId).GetStandUpIllustFileName();
        // The texture is assigned once the queued load finishes.
        initTask.EnqueueLoadTexture(fileName, t => { characterImage.texture = t; });
    }

    private void createButtons()
    {
        changeProfileIdolButton.AddTapSE();
        changeProfileIdolButton.onClick.AddListener(() =>
        {
            Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.SelectProfileIdol);
        });
        changeHomeImageButton.AddTapSE();
        changeHomeImageButton.onClick.AddListener(() =>
        {
            // Only shows the background picker, which was already initialized in the request's
            // success handler.
            selectBackgroundManager.gameObject.SetActive(true);
        });
    }
}
