/*
 * Runs the song select screen. Start reads the saved selection and sets up multi-panic,
 * card-limited or normal mode, and each ends in initialize. initialize requests that mode's data
 * and, on success, sets up gauges, category tabs, the sort menu and the chart nodes. Changing
 * difficulty or category saves the carousel's pickup index for the current category and rebuilds
 * the nodes through updateNodes, which blocks input while the old nodes fade out. createNodes
 * filters, sorts and instantiates chart nodes, then passes them to the carousel in a queued step.
 * A chosen chart goes through decide by its category, and OnDestroy writes the selection back to
 * storage.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 楽曲選択画面 マネージャクラス
/// </summary>
public partial class SongSelectManager : LiveStageSceneBase
{
    private const string TutorialBgm = "StarGlitter_1";
    private const float FadeTime = 0.5f;
    /// <summary>
    /// Added to the last floor button's world x; the sum is then applied as the message bar's local
    /// x.
    /// </summary>
    private const float MultiPanicMessageBarOffset = 450f;

    [SerializeField]
    GameObject messageBarContainer;

    [SerializeField]
    MessageBar messageBar;

    [SerializeField]
    DifficultyButton[] difficultyButtons;

    [SerializeField]
    SongSelectInfo info;

    [SerializeField]
    ChartSortFilterButton sortFilterButton;

    [SerializeField]
    ChartSortFilterMenu sortFilterMenu;

    [SerializeField]
    GameObject noChartAttention;

    [SerializeField]
    GameObject listPickup;

    [SerializeField]
    EventRulePopup panicTuneRulePopup;

    [SerializeField]
    SongSelectCategoryLayoutManager categoryLayoutManager;

    [SerializeField]
    Carousel carousel;

    [SerializeField]
    ChartNode nodeBase;

    [SerializeField]
    UnityEngine.UI.Image infoBottom;

    [SerializeField]
    GameObject multiPanicRoot;

    [SerializeField]
    SongSelectPlaceButton[] placeButtons;

    [SerializeField]
    MultiPanicTuneDisplay multiPanicTuneDisplay;

    [SerializeField]
    GameObject[] helpOpeners;

    private readonly Vector2 TutorialArrowPosition = new Vector2(0f, 170f);

    NetworkModel.ResLiveStageMain data;

    /// <summary>
    /// 現在選択している難易度
    /// </summary>
    Difficulty currentDifficulty = Difficulty.hard;

    /// <summary>
    /// BGM
    /// </summary>
    protected override BgmID bgm
    {
        // Returns BgmID.None; music on this screen follows the focused chart, which SongSelectInfo
        // plays after each pick.
        get { return BgmID.None; }
    }

    /// <summary>
    /// Loaded in Start and saved in OnDestroy. It holds the last category, the difficulty and a
    /// pickup index per category.
    /// </summary>
    LiveStageSongSelectStatus songSelectStatus;

    int currentCategoryIndex
    {
        // Always read from the layout manager, so its CurrentCategory must be set by Initialize
        // before this is used.
        get { return (int)categoryLayoutManager.CurrentCategory; }
    }

    void Start()
    {
        songSelectStatus = LiveStageSongSelectStatus.Load();

        // The saved category picks the mode. Any category other than MultiPanic and CardLimited
        // uses the normal setup.
        switch ((ChartCategory)songSelectStatus.Category)
        {
            case ChartCategory.MultiPanic:
                initializeMultiPanic();
                break;

            case ChartCategory.CardLimited:
                initializeCardLimited();
                break;

            default:
                initializeNormal();
                break;
        }
    }

    /// <summary>
    /// マルチパニックのセットアップ
    /// </summary>
    private void initializeMultiPanic()
    {
        // 下部UIの非表示
        infoBottom.enabled = false;

        multiPanicRoot.SetActive(true);
        helpOpeners [0].SetActive(false);
        helpOpeners [1].SetActive(true);

        // 階層ボタンの初期化
        var place = ExlivePanicRuleMaster.Load();
        // Buttons are paired with floor entries by position, so place needs at least
        // placeButtons.Length entries.
        for (int i = 0; i < placeButtons.Length; i++)
        {
            placeButtons [i].Initialize(initTask, place [i]);
        }

        // 記憶されている階層を表示
        var current = setMultiPanicLayout();
        multiPanicTuneDisplay.Change(current);

        // IndexOf finds the remembered floor in place, and that same index picks the matching
        // button.
        var selectedButton = placeButtons[place.IndexOf(current)];
		selectedButton.SetSelected(true);

        // メッセージバーのローカル位置を変更
        float x = placeButtons.Last().transform.position.x + MultiPanicMessageBarOffset;
        messageBarContainer.transform.SetLocalPositionX(x);

        // No onLoaded callback is passed, so no difficulty buttons are set up in multi-panic mode.
        initialize<NetworkModel.ResMultiPanicLiveMain>(null);
    }

    /// <summary>
    /// カードリミテッド用のセットアップ
    /// </summary>
    private void initializeCardLimited()
    {
        initialize<NetworkModel.ResCardLimitedLiveMain>(null);
    }

    /// <summary>
    /// ノーマルのセットアップ
    /// </summary>
    private void initializeNormal()
    {
        // ライブ楽曲選択画面の情報取得、nextNumber
        initialize<NetworkModel.ResLiveStageMain>(() =>
        {
            // Index 0 is skipped; each button sits at the index of its Difficulty value. The clamp
            // below to at least 1 keeps the selection off slot 0.
            for (int i = 1; i < difficultyButtons.Length; i++)
            {
                difficultyButtons[i].Initialize(data.chartList, (Difficulty)i, changeDifficulty);
            }

            // チュートリアル中は強制的にEs固定
            if (TutorialManager.Instance.InTutorial)
            {
                currentDifficulty = Difficulty.easy;
                // Hides every button from normal through panic, leaving only easy visible.
                for (Difficulty i = Difficulty.normal; i <= Difficulty.panic; i++)
                {
                    difficultyButtons[(int)i].gameObject.SetActive(false);
                }
            }
            else
            {
                // The saved value is kept within 1 and panic; e.g. a stored 0 becomes 1.
                currentDifficulty = (Difficulty)Mathf.Clamp(songSelectStatus.Difficulty, 1, (int)Difficulty.panic);
            }

            DifficultyButton button = difficultyButtons[(int)currentDifficulty];
            button.SetSelected(true);

            // Shows the container of the difficulty buttons once a selection is set.
            button.transform.parent.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Asks T's API (normal, multi-panic or card-limited) for the charts, then sets up the gauges,
    /// categories and sort menu; onLoaded runs before the chart nodes are made.
    /// </summary>
    void initialize<T>(System.Action onLoaded) where T : NetworkModel.ResLiveStageMain
    {
        // The type T decides which request is made. The response types used here derive from
        // ResLiveStageMain, so the success handler treats them alike.
        var request = makeSceneRequest<T>();
        request.OnSuccess += res =>
        {
            // Kept for createNodes, decide and the popups, which read the chart list and event
            // info from it.
            data = res;
            messageBar.UpdateText(res.message);
            if (res.userStatus != null)
            {
                Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
            }
            showGauge();
            // An event in progress brings its own point gauges.
            if (res.userEventStatus != null)
            {
                Player.Instance.EventCP.UpdateForNextNumber(res.userEventStatus.eventCp, res.eventInfo);
                initEventGauge(res.userEventStatus, res.eventInfo);
            }
            initializeSelectablePanicTune(res.panicTuneInfo);
            // Must run before createNodes, because UpdateLayout and the chart filtering there read
            // CurrentCategory.
            categoryLayoutManager.Initialize(res, (ChartCategory)songSelectStatus.Category);
            sortFilterButton.Initialize();
            sortFilterMenu.RefreshNodes = updateNodes;
            if (onLoaded != null)
            {
                // Runs before createNodes so that normal mode's chosen difficulty is already set
                // when charts are filtered.
                onLoaded();
            }
            // isFadeIn is false, so the first list appears without a fade.
            createNodes(initTask, false);
            startTask(() =>
            {
                if (TutorialManager.Instance.InTutorial)
                {
                    TutorialManager.Instance.PlayADV(TutorialKind.LiveSongSelect, () =>
                    {
                        TutorialPointerManager.Instance.Show(TutorialArrowPosition);
                    });
                }
            });
        };
        StartCoroutine(request.Connect());
    }

    void changeDifficulty(Difficulty difficulty)
    {
        // Clears the selected state on every assigned button; null slots are skipped.
        difficultyButtons.Where(b => b != null).ForEach(b => b.SetSelected(false));

        // Saves the pickup index under the category being left, so createNodes can restore it on
        // return.
        songSelectStatus.PickupIds[currentCategoryIndex] = carousel.PickupIndex;

        currentDifficulty = difficulty;
        updateNodes();

    }

    public void ChangeCategory(int categoryIndex)
    {
        songSelectStatus.PickupIds[currentCategoryIndex] = carousel.PickupIndex;

        categoryLayoutManager.ChangeCategory(categoryIndex);
        updateNodes();
    }

    void updateNodes()
    {
        InputBlocker.Instance.Block();

        // While nodes are shown, each one fades out, and only the picked-up node's callback
        // rebuilds, so the new list is made once. With no nodes the rebuild runs at once. Either
        // way input stays blocked until the queued Release runs.
        if (carousel.Nodes != null)
        {
            for (int i = 0; i < carousel.Nodes.Length; i++)
            {
                var node = (ChartNode)carousel.Nodes [i];

                node.Fader.FadeOut(() =>
                {
                    if (node.IsPickuped)
                    {
                        var q = new TaskQueue();
                        createNodes(q, true);
                        q.Enqueue(InputBlocker.Instance.Release);
                        q.Start();
                    }
                });
            }
        }
        else
        {
            var task = new TaskQueue();
            createNodes(task, true);
            task.Enqueue(InputBlocker.Instance.Release);
            task.Start();
        }
    }

    /// <summary>
    /// Rebuilds the chart list. It repaints the category layout, keeps charts of the current
    /// difficulty and category, filters and sorts them, and makes one node per chart. The step that
    /// hands the nodes to the carousel runs only when the given task reaches it.
    /// </summary>
    void createNodes(TaskQueue task, bool isFadeIn)
    {
        categoryLayoutManager.UpdateLayout();

        var charts = data.chartList.Where(c => c.Master.Difficulty == (int)currentDifficulty
                                               && c.Master.Category == currentCategoryIndex);

        // Sort and filter apply only to Normal and Macaroon outside the tutorial; every other list
        // is ordered by Lineup.
        bool showFilterSortButton = categoryLayoutManager.CurrentCategory == ChartCategory.Normal
                                    || categoryLayoutManager.CurrentCategory == ChartCategory.Macaroon;

        showFilterSortButton &= !TutorialManager.Instance.InTutorial;

        // チュートリアル中はソート不可能
        sortFilterButton.gameObject.SetActive(showFilterSortButton);
        if (showFilterSortButton)
        {
            // Reads the saved sort and filter state from the session, using a new default state
            // when none is stored.
            var state = Player.Instance.GetSession<ChartSortFilterState>(
                            SessionKey.ChartSortFilterState, new ChartSortFilterState(), false);

            var filter = state.GetFilter();
            charts = charts.Where(filter);

            var keySelector = state.GetSortKeySelector();
            charts = state.IsOrderAsc() ?
                charts.OrderBy(keySelector) :
                charts.OrderByDescending(keySelector);

            sortFilterButton.UpdateLabel(state);
        }
        else
        {
            charts = charts.OrderBy(c => c.MusicMaster.Lineup);
        }

        var nodes = charts.Select(c =>
        {
            var node = Instantiate(nodeBase);
            // Focusing a node refreshes the info panel and the panic tune button for its chart;
            // decide runs when the chart is chosen.
            node.Initialize((cha) =>
            {
                info.UpdateInfo(cha);
                selectablePanicTuneButton.UpdateInvalid(cha);
            }, decide);
            node.SetData(c);

            return node;
        }).ToArray();

        if (nodes.Length > 0)
        {
            noChartAttention.SetActive(false);
            listPickup.SetActive(true);
            info.gameObject.SetActive(true);

            task.Enqueue(() =>
            {
                // 現在ピックアップされているIndexを更新
                if (carousel.Nodes != null)
                {
                    // The chart picked before the rebuild is looked up in the new list, so focus
                    // stays on it across a difficulty change. A negative index (not found) becomes
                    // 0.
                    var node = (ChartNode)carousel.PickupNode;
                    int index = nodes.FirstIndexOf(n => n.IsSameChart(node));
                    songSelectStatus.PickupIds[currentCategoryIndex] = Mathf.Max(0, index);
                }

                int pickupIndex = songSelectStatus.PickupIds[currentCategoryIndex];
                // Clamped to the list; e.g. a saved 7 with 5 nodes picks index 4.
                carousel.Initialize(nodes, Mathf.Clamp(pickupIndex, 0, nodes.Length - 1), false);

                if (isFadeIn)
                {
                    nodes.ForEach(n => n.Fader.FadeIn());
                }

                // Lets the queue move on to its next step, such as the input release added by
                // updateNodes.
                task.Next();
            });
        }
        else
        {
            // With no charts, the list, info panel and panic tune button are hidden and the BGM
            // stops. The background resets once the queue reaches the step below.
            carousel.SetEmpty();

            noChartAttention.SetActive(true);
            listPickup.SetActive(false);
            info.gameObject.SetActive(false);

            // 選択できるパニックチューンボタンを消します
            selectablePanicTuneButton.SetEmpty();

            // BGMを止めます
            SoundManager.Instance.StopBGM();

            task.Enqueue(() =>
            {
                // 背景をデフォルトに戻す
                BackgroundManager.Instance.SetBackground(Background.None);

                task.Next();
            });
        }
    }

    /// <summary>
    /// 楽曲選択
    /// </summary>
    /// <param name="chart"></param>
    void decide(NetworkModel.Chart chart)
    {
        // The chart goes into the session before branching, so each path, including the popup
        // ones, can read it.
        Player.Instance.SetSession(SessionKey.LiveStageChart, chart);

        switch (chart.Category)
        {
            case ChartCategory.Macaroon:
                Player.Instance.SetSession(SessionKey.LiveStagePointName, MessageManager.GetMessage(MessageID.TryPoint));
                // Macaroon charts are paid with event CP at a chosen rate; a shortage opens the
                // event CP gauge's recovery popup.
                showCpConsumeRateSelectPopup(
                    chart,
                    CpConsumeSelect.Type.CP,
                    data.eventInfo.eventCpConsumeRateList,
                    eventCpGauge.ShowRecoveryPopup);
                break;

            case ChartCategory.NewSong:
                Player.Instance.SetSession(SessionKey.LiveStagePointName, data.eventInfo.eventItemName);
                // NewSong charts are paid with event live points; a shortage shows a warning
                // naming the event item.
                showCpConsumeRateSelectPopup(
                    chart,
                    CpConsumeSelect.Type.Point,
                    data.eventInfo.livePointConsumeRateList,
                    () =>
                {
                    var msgId = MessageID.NextNumberConsumeWarningPoint;
                    SimplePopup.OkMessageWindow(MessageManager.GetMessage(msgId, data.eventInfo.eventItemName));
                });
                break;

            default:
                // 必要CP > 保有CP
                if (chart.Master.ResourceNum > Player.Instance.GetCurrentCharisma())
                {
                    // Not enough charisma for the chart's cost: the recovery item popup opens and
                    // the point name and scene change are skipped.
                    ItemUseListPopup.CreateCpRecoveryItemPopup();
                    return;
                }

                Player.Instance.SetSession(SessionKey.LiveStagePointName, MessageManager.GetMessage(MessageID.CP));
                if (!chart.isPlayablePanicTune)
                {
                    // An empty PanicTune is stored when the chart cannot play a panic tune.
                    Player.Instance.SetSession(SessionKey.LiveStagePanicTune, new NetworkModel.PanicTune());
                }

                // The nodes that are not picked up are passed in to fade out on the way to guest
                // selection.
                loadSceneWithFadeOut<CarouselNode>(Scene.GuestSelect, carousel.Nodes.Where(n => !((ChartNode)n).IsPickuped));
                break;
        }
    }

    /// <summary>
    /// Checks the balance twice: first against the base cost before the popup opens, then against
    /// cost times the chosen rate. For example, cost 10 at rate 3 needs 30 points, and only then is
    /// the panic tune scene loaded with that rate.
    /// </summary>
    void showCpConsumeRateSelectPopup(NetworkModel.Chart chart, CpConsumeSelect.Type type, long[] rates, System.Action onShortage)
    {
        System.Func<long> getCurrentPoint;

        if (type == CpConsumeSelect.Type.CP)
        {
            // The balance is read through a delegate, so each check sees the value current at that
            // moment rather than one taken earlier.
            getCurrentPoint = () => eventCpGauge.CurrentStar;
        }
        else
        {
            getCurrentPoint = () => data.userEventStatus.numLivePoint;
        }

        if (getCurrentPoint() < chart.Master.ResourceNum)
        {
            onShortage();
            return;
        }

        BasePopUp<CpConsumeSelectPopup>.CreateInstance(popup =>
        {
            var isp = popup.GetComponentInChildren<CpConsumeSelect>();

            isp.SetType(type, data.eventInfo.eventItemName, rates);
            isp.SetData(chart.Master.ResourceNum, getCurrentPoint(), rate =>
             {
                 if (getCurrentPoint() < chart.Master.ResourceNum * rate)
                 {
                     onShortage();
                     return;
                 }

                 PanicTuneLoadParameter parameter = new PanicTuneLoadParameter(rate);
                 SceneManager.Instance.LoadScene(Scene.NextNumberLivePanicTune, parameter);
             });

            popup.Show();
        }, PopUpAlphaType.Light);
    }

    void OnDestroy()
    {
        // Saves difficulty, category and the current pickup index so that Start can restore them
        // next time.
        songSelectStatus.Difficulty = (int)currentDifficulty;
        songSelectStatus.Category = currentCategoryIndex;
        songSelectStatus.PickupIds[currentCategoryIndex] = carousel.PickupIndex;
        songSelectStatus.Save();
    }
}
