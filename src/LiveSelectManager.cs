/*
 * Runs the live select screen. A scene request supplies the live event list, and each entry
 * becomes a banner button. Each banner loads the scene the server names, is enabled by the entry's
 * open flag, and gets its image through the initial task queue. That queue starts once all banners
 * are set. The idle list button and its locked overlay are wired straight away. The lock shows
 * while the OpenIng session flag is off and explains the open condition when tapped.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
public class LiveSelectManager : SceneBase
{
    [SerializeField]
    private Button[] banners;
    [SerializeField]
    private Button goIdleList;
    [SerializeField]
    private Button goIdleListLock;
    [SerializeField]
    private GaugeManager gauge;
    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }
    protected override Title firstViewId
    {
        get
        {
            return Title.IngLiveSelect;
        }
    }
    private void Start()
    {
        var request = this.makeSceneRequest<ResLiveSelect>();
        request.OnSuccess += (res) =>
        {
            // Each event takes the banner at its own index, so the list may not be longer than
            // banners. Banners beyond the list are left as they are.
            for (int i = 0; i < res.liveEventList.Length; i++)
            {
                setBanner(banners[i], res.liveEventList[i]);
            }
            startTask(null);
        };
        StartCoroutine(request.Connect());
        goIdleList.onClick.AddListener(delegate
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.IngCharacterSelect);
        });
        goIdleList.AddTapSE();
        goIdleListLock.gameObject.SetActive(!Player.Instance.GetSession(SessionKey.OpenIng, false, false));
        goIdleListLock.onClick.AddListener(delegate
        {
            SimplePopup.OkMessageWindow(MessageID.IngOpenCondition, null);
        });
        goIdleListLock.AddTapSE();
        gauge.StartUpdate();
        // On entering this screen, a saved category whose value is at or above MultiPanic is reset
        // to Normal.
        if (LiveStageSongSelectStatus.Load().Category >= (int)ChartCategory.MultiPanic)
        {
            LiveStageSongSelectStatus.UpdateCategory(ChartCategory.Normal);
        }
    }
    private void setBanner(Button button, LiveEvent data)
    {
        button.onClick.AddListener(delegate
        {
            ServerCallbackAnalyzer.LoadScene(data.sceneName, false);
        });
        button.AddTapSE();
        button.interactable = data.isOpen;
        initTask.EnqueueLoadTexture(data.bannerPath, delegate (Texture2D tex)
        {
            button.GetComponent<RawImage>().texture = tex;
        });
    }
}
