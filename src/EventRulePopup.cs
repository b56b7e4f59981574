/*
 * A slide-in popup that pages through a series of event rule images. Show blocks input and queues
 * the one-time setup on a TaskQueue: loading NumberOfPages images named from baseFileName and
 * wiring the buttons. It then moves to the requested page and tweens the panel to y 0, releasing
 * input when the tween completes. Hide tweens the panel down to HideY; OnHideComplete then invokes
 * and clears the OnClose subscribers and releases input. The arrow buttons and a horizontal drag
 * all go through shiftRule, which clamps the page and updates the image, the arrow visibility and
 * the page number.
 */
using System;
using System.Collections.Generic;
using Donuts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// イベントゲーム説明スライドショー
/// </summary>
public class EventRulePopup : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>移動にかかる時間(秒)</summary>
    private const float MoveTime = 0.3f;
    /// <summary>退避位置</summary>
    private const int HideY = -640;

    /// <summary>イベントゲーム説明画像ファイル名</summary>
    [Header("例: pvp_live_1a_rule_{0:D2}.png")]
    [SerializeField]
    private string baseFileName;
    /// <summary>非表示用全画面透過ボタン</summary>
    [SerializeField]
    private Button overlay;
    /// <summary>閉じるボタン</summary>
    [SerializeField]
    private Button closeButton;
    /// <summary>用紙フレーム</summary>
    [SerializeField]
    private RawImage frame;
    /// <summary>イベントゲーム説明画像</summary>
    [SerializeField]
    private RawImage ruleImage;
    /// <summary>左に送るボタン</summary>
    [SerializeField]
    private Button arrowLeftButton;
    /// <summary>右に送るボタン</summary>
    [SerializeField]
    private Button arrowRightButton;
    /// <summary>現在のページ番号</summary>
    [SerializeField]
    private Text currentPageNum;
    /// <summary>最大ページ番号</summary>
    [SerializeField]
    private Text maxPageNum;

    /// <summary>ルール画像配列</summary>
    private List<Texture2D> ruleImages = new List<Texture2D>();
    /// <summary>現在ルールimgのindex番号</summary>
    private int currentIndex;
    /// <summary>このポップアップの処理を一度でも実行したかどうか</summary>
    private bool initialized;

    /// <summary>画面外に出たときに発火するコールバック</summary>
    private Action onClose;
    /// <summary>
    /// 画面外に出たときに発火するコールバック
    /// </summary>
    public event Action OnClose
    {
        add
        {
            onClose += value;
        }
        remove
        {
            onClose -= value;
        }
    }

    /// <summary>ルール画像総数</summary>
    public long NumberOfPages { get; set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="queue">処理キュー</param>
    private void initialize(TaskQueue queue)
    {
        // Setup runs only once, so later Show calls reuse the loaded images and listeners. A
        // NumberOfPages changed after the first Show has no effect.
        if (initialized)
        {
            return;
        }

        overlay.onClick.AddListener(Hide);
        overlay.AddCancelSE();

        arrowLeftButton.AddTapSE();
        arrowRightButton.AddTapSE();

        for (int i = 1; i <= NumberOfPages; i++)
        {
            // Pages are numbered from 1 in file names. For example, the pattern
            // "pvp_live_1a_rule_{0:D2}.png" with i = 3 gives "pvp_live_1a_rule_03.png".
            string fileName = string.Format(baseFileName, i);
            // Each loaded texture is appended to ruleImages, so a page index is its position in
            // that list.
            queue.EnqueueLoadTexture(fileName, (t) => ruleImages.Add(t));
        }
        // This step is queued after the loads, so the first page is shown once the images are in
        // place. It calls Next itself so the queue can continue.
        queue.Enqueue(() =>
        {
            shiftRule(Carousel.MoveDir.None);
            queue.Next();
        });

        arrowLeftButton.onClick.AddListener(() => shiftRule(Carousel.MoveDir.Left));
        arrowRightButton.onClick.AddListener(() => shiftRule(Carousel.MoveDir.Right));
        maxPageNum.text = "/ " + NumberOfPages.ToString();

        closeButton.AddCancelSE();
        closeButton.onClick.AddListener(Hide);

        initialized = true;
    }

    /// <summary>
    /// ルールページ内で指定方向へスライド
    /// </summary>
    /// <param name="direction">方向</param>
    private void shiftRule(Carousel.MoveDir direction)
    {
        // The clamp keeps the index within the loaded pages, so moving past the first or last page
        // stays where it is.
        currentIndex = Mathf.Clamp(currentIndex + (int)direction, 0, ruleImages.Count - 1);
        ruleImage.texture = ruleImages[currentIndex];
        // Each arrow is hidden at its own end of the pages.
        arrowLeftButton.gameObject.SetActive(currentIndex != 0);
        arrowRightButton.gameObject.SetActive(currentIndex != ruleImages.Count - 1);
        // The page number shown is 1-based.
        currentPageNum.text = (currentIndex + 1).ToString();
    }

    /// <summary>
    /// スライドしてきて表示
    /// </summary>
    /// <param name="index">表示されるイベントゲーム説明番号</param>
    public void Show(int index = 0)
    {
        // Input stays blocked until the slide-in tween's onComplete calls Release on the blocker.
        InputBlocker.Instance.Block();

        overlay.gameObject.SetActive(true);

        // A new queue is made on every Show. After the first call, initialize adds nothing, so
        // only the show step runs.
        var queue = new TaskQueue();
        initialize(queue);
        queue.Enqueue(() =>
        {
            // With index 0 the page viewed last time stays. Otherwise the popup resets to the
            // first page and shifts right repeatedly, stopping at index or at the last loaded
            // page.
            if (index > 0)
            {
                currentIndex = 0;
                while (currentIndex < index && currentIndex < ruleImages.Count - 1)
                {
                    shiftRule(Carousel.MoveDir.Right);
                }
            }
            // iTween calls the method named by onComplete on the onCompleteTarget object, here
            // Release on the input blocker.
            iTween.MoveTo(gameObject, iTween.Hash(
                "y", 0,
                "time", MoveTime,
                "easeType", iTween.EaseType.easeOutBack,
                "onComplete", "Release",
                "onCompleteTarget", InputBlocker.Instance.gameObject
            ));
        });
        queue.Start();
    }

    /// <summary>
    /// スライドして退避
    /// </summary>
    public void Hide()
    {
        // The overlay is hidden first so it can't be tapped again during the slide-out.
        overlay.gameObject.SetActive(false);

        // タップ無効
        InputBlocker.Instance.Block();

        iTween.MoveTo(gameObject, iTween.Hash(
            "y", HideY,
            "time", MoveTime,
            "easetype", iTween.EaseType.easeInBack,
            "onComplete", "OnHideComplete",
            "onCompleteTarget", gameObject
        ));
    }

    /// <summary>
    /// 退避完了後の処理
    /// </summary>
    public void OnHideComplete()
    {
        // Subscribers are cleared after one call, so each OnClose registration fires for a single
        // close.
        if (onClose != null)
        {
            onClose();
            onClose = null;
        }

        // Releases the block that Hide set.
        InputBlocker.Instance.Release();
    }

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    /// <param name="eventData">-</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// ドラッグ中
    /// </summary>
    /// <param name="ped">-</param>
    public void OnDrag(PointerEventData ped)
    {
    }

    /// <summary>
    /// ドラッグ終了
    /// </summary>
    /// <param name="eventData">-</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // フリック判定
        float fixX = eventData.pressPosition.x - eventData.position.x;
        Carousel.MoveDir m;
        // A drag to the left (press x greater than release x) moves to the next page. For example,
        // press at 400 and release at 250 gives 150, so Right. Any other drag, including zero
        // distance, moves back.
        if (fixX > 0)
        {
            // 右
            m = Carousel.MoveDir.Right;
        }
        else
        {
            // 左
            m = Carousel.MoveDir.Left;
        }
        shiftRule(m);
    }
}
