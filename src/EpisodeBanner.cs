/*
 * Sets up one episode-category banner. It counts the episode ids found under its layer, shows the
 * total, opened and read counts, queues the screenshot texture, and makes a tap load the Episode
 * scene with the same load parameter.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeBanner : MonoBehaviour
{
    [SerializeField]
    Text totalEpisodeCountText;
    [SerializeField]
    Text openEpisodeCountText;
    [SerializeField]
    Text readEpisodeCountText;
    [SerializeField]
    RawImage bannerImage;
    [SerializeField]
    Button bannerButton;

    public void Initialize( TaskQueue queue, EpisodeLoadParameter loadParameter )
    {
        var json = loadParameter.JsonData;
        var episodeInfo = loadParameter.EpisodeInfo;

        var episodeIds = json.GetEpisodeIdsRecursively();

        // Only ids inside this layer's tree are counted. The opened label adds both counts: for
        // example, 2 matching newIds and 3 matching openIds show 5 opened and 3 read.
        var openCount = episodeInfo.newIds.Count( id => episodeIds.Contains( id ) );
        var readCount = episodeInfo.openIds.Count( id => episodeIds.Contains( id ) );

        totalEpisodeCountText.text = episodeIds.Count().ToString();
        openEpisodeCountText.text = ( readCount + openCount ).ToString();
        readEpisodeCountText.text = readCount.ToString();

        // The texture is assigned only when the queue runs the load, not during this call.
        queue.EnqueueLoadTexture( json.screenShotPath, t => bannerImage.texture = t );

        bannerButton.AddTapSE();
        bannerButton.onClick.AddListener(
            () => SceneManager.Instance.LoadScene( Scene.Episode, loadParameter ) );
    }
}
