/*
 * Shows the icon for the special event currently running. The event type number selects an image
 * from imageFileNames; the image is loaded through the caller's TaskQueue and then set blinking. A
 * tap opens the given URL in a web view for the webview event type, and otherwise loads the scene
 * at the same index of TargetScenes. Type None hides the icon instead.
 */
using Donuts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 開催中イベント選択アイコン
/// </summary>
public class EventIcon : AdditiveBlinkerBase
{
    /// <summary>イベントの画像ラインナップ</summary>
    [SerializeField]
    private string[] imageFileNames;

    /// <summary>ボタン</summary>
    [SerializeField]
    private Button button;

    /// <summary>
    /// イベントの種類で遷移先のシーンが変わる
    /// </summary>
    private readonly Scene[] TargetScenes = new Scene[]
    {
        Scene.None,             // イベント閲覧不可
        Scene.PvpTop,           // ライブライバル
        Scene.None,             // ライブシンカ
        Scene.SongSelect,       // NIFTY
        Scene.PerforMatchEntry, // シンデレラレース
        Scene.None,             // イベントwebview
        Scene.NextNumberLiveTop, // ミリPIT
        Scene.JackTop
    };

    /// <summary>
    /// 開催中の特別イベント以下の初期設定をする
    /// </summary>
    /// <param name="openEventType">設定番号</param>
    /// <param name="task">処理キュー</param>
    /// <param name="url">URL</param>
    public void Initialize(long openEventType, TaskQueue task, string url = null)
    {
        var type = (OpenEventType)openEventType;
        if (type == OpenEventType.None)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        // The raw type number indexes imageFileNames directly, so the serialized array needs an
        // entry at every event type that is used.
        task.EnqueueLoadTexture(imageFileNames[openEventType], (tex) => {
            SetSprite(tex.ToSprite());
            // The sprite is set, the color reset and the blink started only after the texture has
            // finished loading.
            initializeColor();
            startBlink(0.25f, 1f);
        });

        button.AddTapSE();
        button.onClick.AddListener(delegate
        {
            // イベントの種類から遷移先シーンを決める
            if (type == OpenEventType.EventWebview)
            {
                WebViewManager.Instance.Open(url, string.Empty);
            }
            else
            {
                // The same type number indexes TargetScenes; entries holding Scene.None are passed
                // to LoadScene as they are.
                SceneManager.Instance.LoadScene(TargetScenes[openEventType]);
            }
        });
        button.name = type.ToString();
    }
}
