/*
 * Episode top scene. It requests the episode main data, copies the user status onto the player,
 * shows key and friend point counts, and wires the search button and an optional web view button.
 * It then loads the layer JSON named in the response and sets up one banner per category before
 * starting the task queue. Banners need both the stored response and that JSON, so they are built
 * inside the JSON callback.
 */
using System;
using Donuts.Network;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エピソード(ヘッダータブ部)
/// </summary>
public class EpisodeTopManager : SceneBase
{
    [SerializeField]
    EpisodeBanner[] banners;
    [SerializeField]
    Text newEpisodeKeyCountText;
    [SerializeField]
    Text episodeKeyCountText;
    [SerializeField]
    Text friendPointCountText;
    [SerializeField]
    GameObject newEpisodeKeyCount;
    [SerializeField]
    GameObject friendPointCount;
    [SerializeField]
    Button searchButton;
    [SerializeField]
    Button webViewButton;
    [SerializeField]
    Text webViewButtonText;
    [SerializeField]
    EpisodeSearchPopup searchPopup;

    /// <summary>
    /// Saved in the success handler so initializeBanners can put it into each banner's load
    /// parameter.
    /// </summary>
    NetworkModel.ResEpisodeMain res;

    protected override bool isOldDesign { get { return false; } }

    protected override Title firstViewId { get { return Title.ScenarioTop; } }

	/// <summary>
	/// エピソードトップ
	/// </summary>
    void Start()
    {
        var request = this.makeSceneRequest<NetworkModel.ResEpisodeMain>();
        request.OnSuccess += res =>
		{
			// 格納場所はレス
            this.res = res;

            // 友達ポイントを取得
            friendPointCount.SetActive( ScenarioReleaseMaster.Load().Any( m => m.Type == 2 ) );

            Copier.CopyProperty( res.userStatus, Player.Instance.UserStatus );
            episodeKeyCountText.text = Player.Instance.GetItemNum( 43 ).ToString();
            newEpisodeKeyCountText.text = Player.Instance.GetItemNum( 55 ).ToString();
            friendPointCountText.text = res.userStatus.friendPoint.ToString();

            searchPopup.Initialize();
            searchButton.AddTapSE();
            searchButton.onClick.AddListener( searchPopup.Show );

            // Webビューのリンクが返却された場合のみボタンをセットアップ
            var webViewUrl = res.webViewUrl;
            // Only a non-empty URL activates the button. Otherwise it stays as placed in the
            // scene, and the local copy is what the listener opens.
            if ( !string.IsNullOrEmpty( webViewUrl ) )
            {
                webViewButton.AddTapSE();
                webViewButtonText.text = MessageManager.GetMessage( MessageID.ButtonLabelEpisodeWebView );
                webViewButton.gameObject.SetActive( true );
                webViewButton.onClick.AddListener(
                    () => WebViewManager.Instance.Open( webViewUrl ) );
			}

            // The JSON arrives asynchronously. Each banner's texture load is queued on initTask
            // before startTask is called.
            ResourceManager.Instance.LoadJson<EpisodeLayer>(res.jsonFileName, json =>
            {
                initializeBanners( json );
                startTask();
            } );
        };
        // The request runs as a coroutine, and all setup happens in OnSuccess.
        StartCoroutine( request.Connect() );
    }

    void initializeBanners( EpisodeLayer jsonData )
    {
        // Each category's numeric value indexes both jsonData.layers and banners, so both need an
        // entry for every category in enum order.
        foreach(EpisodeCategory category in GameUtility.GetEnumValues<EpisodeCategory>())
        {
            var json = jsonData.layers[(int)category];
            var loadParam = new EpisodeLoadParameter(category, json, res);
            banners[(int)category].Initialize( initTask, loadParam );
        }
    }
}
