/*
 * Drives the scout map scene in one of two modes. Start reads the load parameter to pick
 * normal/daily or legend mode, queues the map background, and sends one server request. On
 * success, every map icon of that mode becomes a UnitCity through showCity. Each enabled city gets
 * a click action from showList that opens an AreaListPopup over a cover with the list animation.
 * Once startTask runs, the map zooms to zoomPosition, and scenario playback, sharing or legend
 * cut-ins follow. These steps share state through zoomPosition, cutinFlg, hasNewAnimation,
 * twitterEpisodeId and the static CheckTwitterShare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Donuts;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using NetworkModel;
using CommonScene;
using SoundDonuts;

/// <summary>
/// スカウトマップのメインマネージャー
/// </summary>
public class MapManager : SceneBase
{
    /// <summary>航海キャラのキャラ差分インデックス</summary>
    private const int CutinCharaIndex = 5;
    /// <summary>捜査キャラのキャラ差分インデックス</summary>
    private const int WindowCharaIndex = 2;

    /// <summary>
    /// A listener is added by whichever mode method runs: createNormalCities, createDailyCities or
    /// connectLegend.
    /// </summary>
    [SerializeField]
    private Button helpButton;
    /// <summary>シーンのタイトル</summary>
    [SerializeField]
    private Text title;
    /// <summary>エリアの切り替えボタン</summary>
    [SerializeField]
    private MapButtons mapButtons;
    /// <summary>マップそのもの</summary>
    [SerializeField]
    private MapPanel mapPanel;
    /// <summary>エリアそのもの</summary>
    [SerializeField]
    private UnitCity cityBase;
    /// <summary>エリアの一覧アニメーション</summary>
    [SerializeField]
    private AreaBGAnimation showListAnimation;
    /// <summary>エリアの一覧表示用の暗幕</summary>
    [SerializeField]
    private Button popupCover;

    /// <summary>伝説航海用のキャラクターアニメ</summary>
    [SerializeField]
    private SsSprite legendAnimeCutin;
    /// <summary>伝説捜査用のキャラクターアニメ</summary>
    [SerializeField]
    private SsSprite legendAnimeWindow;

    [SerializeField]
    public Sprite VoiceDownloadSprite;

    [SerializeField]
    public Sprite VoiceDeleteSprite;

    /// <summary>デイリー航海用の説明記述</summary>
    [SerializeField]
    private MapDailyInfomation dailyInfo;

    /// <summary>
    /// Static, so it keeps its value across scene loads. connectNormal clears it unless the next
    /// story has no battle, and playAdv clears it before sharing, so the share runs at most once
    /// per set.
    /// </summary>
    public static bool CheckTwitterShare;
    /// <summary>
    /// City id of the story just before the next one, used both for the share and for the clear
    /// scenario file name.
    /// </summary>
    private int twitterEpisodeId;

    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }

    public Button PopupCover
    {
        get
        {
            return this.popupCover;
        }
    }

    /// <summary>表示モード</summary>
    private MapType mapType;
    /// <summary>マップをズームする時のターゲット位置</summary>
    private Vector3 zoomPosition;
    /// <summary>
    /// Copied from the normal-mode response. When true, finishing a scenario reloads this scene in
    /// legend mode.
    /// </summary>
    private bool cutinFlg;
    /// <summary>
    /// Set when any city plays its first-time animation. In that case the clear scenario is skipped
    /// in startTask, because the city's animation-finish handler calls playAdv, which still
    /// performs a pending share first.
    /// </summary>
    private bool hasNewAnimation;

    private void Start()
    {
        // A missing parameter or one of another type gives null here, which leaves mapType at its
        // default. connectNormal treats that default as "not chosen yet".
        MapLoadParameter param = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as MapLoadParameter;
        mapType = (param == null) ? default(MapType) : param.MapType;
        mapPanel.Initialize(initTask, (mapType != MapType.Legend) ? "bg_001.jpg" : "bg_044.jpg");

        if (mapType != MapType.Legend)
        {
            connectNormal();
        }
        else
        {
            connectLegend();
        }
    }

    /// <summary>
    /// エリアを表示して、アニメーションの終了コールバックを設定する
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="type"></param>
    /// <param name="callback"></param>
    private UnitCity showCity(MapIconMaster icon, CityType type, Action callback = null)
    {
        // zoomPosition is overwritten by every city that is not Disabled, so the last such city in
        // master order decides where the map zooms. If there is none, it stays at zero.
        Vector2 pos = new Vector2(icon.PositionX, icon.PositionY);

        if (type != CityType.Disabled)
        {
            zoomPosition = pos;
        }

        UnitCity city = Instantiate(cityBase);
        city.transform.localPosition = pos;
        // worldPositionStays is false, so the position set above is kept as the local position
        // under the map panel.
        city.transform.SetParent(this.mapPanel.transform, false);
        city.CreateCity(initTask, icon, type, callback);

        return city;
    }

    private Action showList(MapIconMaster icon, Action<AreaListPopup> dataSetter)
    {
        // Nothing happens until the city is tapped. Input stays blocked from the tap until the
        // list animation reaches its finish frame.
        return () =>
        {
            InputBlocker.Instance.Block();
            BasePopUp<AreaListPopup>.CreateInstance((popup) =>
            {
                if (!Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
                {
                    // Old listeners are removed first, so opening several lists in a row does not
                    // stack close handlers on the cover.
                    popupCover.onClick.RemoveAllListeners();
                    popupCover.onClick.AddListener(() =>
                    {
                        popup.HideImmediately();
                        SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);
                    });
                    popup.OnClose += () =>
                    {
                        this.showListAnimation.gameObject.SetActive(false);
                        this.popupCover.gameObject.SetActive(false);
                    };
                }

                // Input is released and the popup's child tween starts only at the animation's
                // callback frame, not when the popup is created.
                showListAnimation.Show(() =>
                {
                    InputBlocker.Instance.Release();
                    popup.StartChildTween();
                });

                // Initialize runs before dataSetter, so the mode-specific data is applied to a
                // popup that is already initialized.
                popup.Initialize(this, icon);
                dataSetter(popup);
            }, PopUpAlphaType.Light);
        };
    }

    #region ノーマル・デイリー

    private void connectNormal()
    {
        Request<ResStorySelect> req = makeSceneRequest<ResStorySelect>();
        req.OnSuccess += (res) =>
        {
            cutinFlg = res.cutinFlg;

            // For example, with a highest story id of 120 in the master data, a next story id of
            // 120 or more counts as having the last story, and then daily mode becomes available.
            bool hasLastStory = res.nextStoryId >= StoryMaster.Load().Max(m => m.StoryId);
            // Only when no mode was passed in: the fallback is Daily after the last story and
            // Normal before it, but a mode saved in the session overrides it. The result is then
            // saved back for the next visit.
            if (mapType == default(MapType))
            {
                mapType = (hasLastStory) ? MapType.Daily : MapType.Normal;
                mapType = Donuts.Common.SingletonBase<Player>.Instance.GetSession<MapType>(SessionKey.LastMapType, mapType, false);
            }
            Donuts.Common.SingletonBase<Player>.Instance.SetSession(SessionKey.LastMapType, mapType);
            mapButtons.SetData(mapType, res.hasLegend, hasLastStory);

            Returner.Instance.OnBackButtonTapped += () =>
            {
                SceneManager.Instance.LoadScene(Scene.MyPage, null, false, false);
            };

            if (mapType == MapType.Normal)
            {
                createNormalCities(res.nextStoryId);
            }
            else
            {
                createDailyCities(res.currentDayOfWeek);
            }

            startTask(() =>
            {
                //タイトル画面でのチュートリアルがまだ終わってないなら、ここで終わらせる
                if (Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
                {
                    Donuts.Common.SingletonBase<TutorialManager>.Instance.PlayADV(null, true);
                }

                if (mapType == MapType.Daily)
                {
                    AdvPlayer.CheckFirstView(2014);
                }

                // The map centers on the chosen city. With no enabled city it centers on the
                // origin, because clamp(-0) is 0.
                mapPanel.AnimateMap(zoomPosition);

                // Sharing stays pending only if the next story has no battle. For example, with a
                // next story of 15 the episode is the city of story 14, and city 7 gives
                // "scout_clear007.txt".
                CheckTwitterShare = CheckTwitterShare && StoryMaster.GetByPK(res.nextStoryId).BattleFlg == 0;
                if (CheckTwitterShare)
                {
                    twitterEpisodeId = StoryMaster.GetByPK(res.nextStoryId - 1).CityId;

                    if (!hasNewAnimation)
                    {
                        playAdv("scout_clear" + twitterEpisodeId.ToString("000") + ".txt");
                    }
                }
            });
        };
        StartCoroutine(req.Connect());
    }

    private void createNormalCities(long nextStoryId)
    {
        helpButton.onClick.AddListener(() =>
        {
            Donuts.Common.SingletonMonoBehaviour<WebViewManager>.Instance.OpenHelp(HelpID.Scout, HelpSubID.None);
        });

        // Only icons whose MapType is 1 are used. A city with no matching stories gets no unit at
        // all.
        IEnumerable<MapIconMaster> cities = MapIconMaster.FindAll(m => m.MapType == 1);
        foreach (MapIconMaster city in cities)
        {
            Action onClicked = null;

            Func<StoryMaster, bool> func = s => s.CityId == city.CityId;
            Func<StoryMaster, StoryData> func2 = s => new StoryData(s, nextStoryId);
            // During the tutorial only story 0 is listed; otherwise story 0 is excluded.
            StoryData[] cityStories = (from s in StoryMaster.FindAll(func)
                        where (Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial ? (s.StoryId == 0) : (s.StoryId != 0))
                        select s).Select(func2).ToArray<StoryData>();
            if (cityStories.Length == 0)
            {
                continue;
            }

            CityType cityType = getCityType(cityStories, nextStoryId);
            // Disabled cities are still placed on the map but get no click action.
            if (cityType != CityType.Disabled)
            {
                onClicked = showList(city, popup =>
                {
                    popup.SetData(cityStories);
                });
            }

            UnitCity unit = showCity(city, cityType, onClicked);
            if (cityType == CityType.NewWithAnime)
            {
                hasNewAnimation = true;
                // The scenario named after the city's first story plays only after the city's own
                // appearance animation ends.
                unit.OnAnimationFinished += () =>
                {
                    playAdv("scout_next" + cityStories[0].CityId.ToString("000") + ".txt");
                };
            }
        }
    }

    /// <summary>
    /// Compares the city's range of story ids with the next story. For stories 10 to 14: a next
    /// story of 15 gives Clear, 9 gives Disabled, 12 gives Next, and 10 gives New or NewWithAnime.
    /// So a city counts as new only while the next story is its first one.
    /// </summary>
    private CityType getCityType(StoryData[] stories, long nextStoryId)
    {
        int beginId = stories.Min(s => s.StoryId);
        int finishId = stories.Max(s => s.StoryId);

        if (finishId < nextStoryId)
        {
            return CityType.Clear;
        }

        if (beginId > nextStoryId)
        {
            return CityType.Disabled;
        }

        if (beginId < nextStoryId)
        {
            return CityType.Next;
        }

        //ここから、最終的には分かりにくいけど New or NewWithAnime を返す
        string key = string.Format("city{0}", stories[0].CityId);

        //SaveManagerに、アニメーション再生済みの記録を保持する
        if (SaveManager.GetInt(key, 0) == 0)
        {
            // Inside the tutorial the record is not saved, so the animation plays again on the
            // next visit after the tutorial.
            if (!Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
            {
                SaveManager.SetInt(key, 1);
            }
            return CityType.NewWithAnime;
        }

        return CityType.New;
    }

    private void createDailyCities(long dayOfWeek)
    {
        title.text = MessageManager.GetMessage(MessageID.SceneTitleDailyScout);
        helpButton.onClick.AddListener(() =>
        {
            Donuts.Common.SingletonMonoBehaviour<WebViewManager>.Instance.OpenHelp(HelpID.Scout, HelpSubID.DailyScout);
        });

        // dayOfWeek comes from the server response. Every icon whose MapType is 2 is drawn, as
        // Daily with a list if it has stories for that day, otherwise as Disabled.
        IEnumerable<DailyStoryMaster> stories = DailyStoryMaster.FindAll(s => s.Week == dayOfWeek);
        foreach (MapIconMaster city in MapIconMaster.FindAll(m => m.MapType == 2))
        {
            Func<DailyStoryMaster, bool> func = s => s.CityId == city.CityId;
            Func<DailyStoryMaster, StoryData> func2 = s => new StoryData(s);
            StoryData[] cityStories = (from p in stories where func(p) select p).Select(func2).ToArray<StoryData>();
            if (cityStories.Any())
            {
                Action onClicked = showList(city, popup => 
                {
                    popup.SetData(cityStories);
                });
                showCity(city, CityType.Daily, onClicked);
            }
            else
            {
                showCity(city, CityType.Disabled, null);
            }
        }
    }

    #endregion

    /// <summary>
    /// If a share is pending, the flag is cleared before sharing, so the call that replays this
    /// method after the share goes straight to playback instead of looping.
    /// </summary>
    private void playAdv(string advFileName)
    {
        if (CheckTwitterShare)
        {
            CheckTwitterShare = false;
            SNSManager.ScenarioClearTwitterShare(twitterEpisodeId, () =>
            {
                playAdv(advFileName);
            });
            return;
        }

        AdvPlayer.CreateInstance(advFileName, player =>
        {
            // Finish and the third argument both lead to onNewAnimationFinished, so the legend
            // reload can follow the scenario.
            player.Finish += onNewAnimationFinished;
            player.Play();
        }, onNewAnimationFinished);
    }

    private void onNewAnimationFinished()
    {
        if (cutinFlg)
        {
            // Reloads this same scene, now with an explicit Legend mode, so the saved mode and
            // default mode logic in connectNormal is bypassed.
            MapLoadParameter param = new MapLoadParameter(MapType.Legend);
            SceneManager.Instance.LoadScene(Scene.Map, param, false, true);
        }
    }

    #region 伝説
    private void connectLegend()
    {
        title.text = MessageManager.GetMessage(MessageID.SceneTitleLegendBoss);
        helpButton.onClick.AddListener(() =>
        {
            Donuts.Common.SingletonMonoBehaviour<WebViewManager>.Instance.OpenHelp(HelpID.Legend, HelpSubID.None);
        });

        Request<ResLegendStageMain> req = makeSceneRequest<ResLegendStageMain>();
        req.OnSuccess += (res) =>
        {
            // Icons whose MapType is 4. A city with legends is Clear once any of them has
            // scenarioFlg set, otherwise New.
            IEnumerable<MapIconMaster> cities = MapIconMaster.FindAll(m => m.MapType == 4);
            foreach (MapIconMaster city in cities)
            {
                Func<NetworkModel.UserLegend, bool> func = l => l.Master.CityId == city.CityId;
                NetworkModel.UserLegend[] cityLegends = (from l in res.userLegendList where func(l) select l).ToArray<NetworkModel.UserLegend>();
                if (cityLegends.Any<NetworkModel.UserLegend>())
                {
                    CityType cityType = (!cityLegends.Any(l => l.scenarioFlg) ? CityType.New : CityType.Clear);
                    Action onClicked = showList(city, popup =>
                    {
                        popup.SetData(cityLegends);
                    });
                    showCity(city, cityType, onClicked);
                }
                else
                {
                    showCity(city, CityType.Disabled);
                }
            }

            mapButtons.SetData(mapType, true, res.hasDaily);
            startTask(() =>
            {
                // With no legends only a message is shown. No cut-ins play and the map is not
                // zoomed.
                if (res.userLegendList.Length == 0)
                {
                    SimplePopup.OkMessageWindow(MessageID.LegendStageNotExist);
                }
                else
                {
                    // Only legends with cutinFlg set are queued, and they are played one after
                    // another.
                    playLegendAnime(new Queue<NetworkModel.UserLegend>(from l in res.userLegendList where l.cutinFlg select l));
                }
            });
        };
        StartCoroutine(req.Connect());
    }

    /// <summary>
    /// Plays one legend's window and cut-in, then calls itself with the rest of the queue. For each
    /// legend it blocks input, loads the boss illustration, plays the window at the city, then
    /// plays the cut-in, then releases input and recurses. Once the queue is empty, both sprite
    /// objects are destroyed and the map zooms.
    /// </summary>
    private void playLegendAnime(Queue<NetworkModel.UserLegend> legends)
    {
        if (legends.Count == 0)
        {
            Destroy(this.legendAnimeWindow.gameObject);
            Destroy(this.legendAnimeCutin.gameObject);

            mapPanel.AnimateMap(zoomPosition);
            AdvPlayer.CheckFirstView(1080);
            return;
        }

        NetworkModel.UserLegend legend = legends.Dequeue();
        InputBlocker.Instance.Block();

        CardMaster master = CardMaster.GetByPK(legend.bossId);
        string pictPath = master.GetStandUpIllustFileName();
        Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(pictPath, (tex) =>
        {
            SoundManager.Instance.PlaySE(SE.AreaSelectShowLegend);
            MapIconMaster icon = MapIconMaster.GetByPK(legend.Master.CityId);
            Vector2 pos = new Vector2(icon.PositionX, icon.PositionY);

            // The icon position is in map-panel units, so it is scaled by the panel's x scale. For
            // example, (200,100) at scale 0.5 gives (100,50).
            legendAnimeWindow.transform.position = pos * mapPanel.transform.localScale.x;
            GameUtility.Replay(legendAnimeWindow);
            legendAnimeWindow.SetTextureAtIndex(WindowCharaIndex, tex);
            // The finish handlers are assigned, not added, so each round replaces the previous
            // legend's handlers instead of stacking them.
            legendAnimeWindow.AnimationFinished = _ =>
            {
                GameUtility.Replay(legendAnimeCutin);
                legendAnimeCutin.SetTextureAtIndex(CutinCharaIndex, tex, true);
            };
            legendAnimeCutin.AnimationFinished = _ =>
            {
                InputBlocker.Instance.Release();
                playLegendAnime(legends);
            };
        });
    }

    #endregion
}
