/*
 * Tracks the server's tutorial state and turns it into scenes and scenario playback. UpdateState
 * stores the flag and ID, and Kind is the ID cast to TutorialKind. StartTutorial loads the scene
 * for the current kind. PlayADV picks a scenario file, blocks input until the player is created,
 * then plays it and runs endAction when it finishes. EndTutorial plays the closing scenario,
 * reports the end, and logs in again before loading MyPage.
 */
using System;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UnityEngine;

public class TutorialManager : SingletonBase<TutorialManager>
{
    long tutorialId;

    public bool InTutorial { get; private set; }
    public TutorialKind Kind { get { return (TutorialKind)tutorialId; } }

    bool justFinished = false;
    /// <summary>
    /// Read-once flag: the first read after the tutorial ends returns true and clears it, so each
    /// later read returns false until UpdateState sets it again.
    /// </summary>
    public bool JustFinished {
        get
        {
            if (justFinished) {
                justFinished = false;
                return true;
            }

            return false;
        }
    }

    public void StartTutorial()
    {
        switch (Kind)
        {
            case TutorialKind.PrologueADV:
            case TutorialKind.SelectTypeADV:
            case TutorialKind.SelectType:
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Tutorial, null);
                break;

            case TutorialKind.SelectMap:
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Map, new MapLoadParameter(MapType.Normal));
                break;

            case TutorialKind.SelectCharacter:
                // Compares the stored "tutorialCharacter" value against 40. If it matches and a
                // DownloadManager exists, Title loads only when GetSelectCharacter returns false.
                // If no DownloadManager exists, Download loads. Any other stored value loads
                // Title.
                if (UnityEngine.PlayerPrefs.GetInt("tutorialCharacter") == 40){
                    if (GameObject.FindObjectOfType<DownloadManager>()){
                        DownloadManager downloadManager = GameObject.FindObjectOfType<DownloadManager>();
                        if (!downloadManager.GetSelectCharacter()){
                            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Title, null);
                        }
                    }else{
                        SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Download, null);
                    }
                }else{
                    SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Title, null);
                }
                break;

            case TutorialKind.BattlePre:
            case TutorialKind.BattlePre2:
                var param = new StoryPreBossBattleLoadParameter(0, null);
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PreBossBattle, param);
                break;

            case TutorialKind.BattleResult:
            case TutorialKind.LiveSongSelect:
            case TutorialKind.LiveGuestSelect:
            case TutorialKind.LiveUnitSelect:
            case TutorialKind.LivePlay:
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.SongSelect, null);
                break;

            case TutorialKind.Gacha:
            case TutorialKind.GachaResult:
            case TutorialKind.LiveResult:
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Gacha, null);
                break;

            default:
                break;
        }
    }

    public void PlayADV(TutorialKind kind, int scenarioId, Action endAction = null, bool enableAfterBGM = true)
    {
        // Stays true except for SelectType, which keeps the player alive after it finishes.
        bool autoDestroyPlayer = true;

        TutorialPointerManager.Instance.Hide();

        string scenarioName = string.Empty;
        bool useBackground = true;
        bool isStopSE = false;

        AdvPlayer.SkipType skipType = AdvPlayer.SkipType.HasRecollection;

        switch (kind)
        {
            case TutorialKind.PrologueADV:
                // PrologueADV with scenario 1 uses a fixed scout file and keeps the
                // HasRecollection skip type; any other ID uses the generated tutorial name with
                // Normal skip and no background.
                if(scenarioId == 1) {
                    scenarioName = "scout_000_00_01.txt";
                }else{
                    scenarioName = string.Format("tutorial_{0:000}_{1:00}.txt", (int)kind, scenarioId);
                    skipType = AdvPlayer.SkipType.Normal;
                    useBackground = false;
                }
                break;

            case TutorialKind.SelectTypeADV:
                scenarioName = "tutorial_002_01.txt";
                skipType = AdvPlayer.SkipType.Normal;
                break;

            case TutorialKind.SelectType:
                scenarioName = "scout_000_00_02.txt";
                autoDestroyPlayer = false;
                isStopSE = true;
                break;

            default:
                // A kind with value 5 and scenario 2 formats to "tutorial_005_02.txt": kind is
                // padded to three digits and scenario to two.
                scenarioName = string.Format("tutorial_{0:000}_{1:00}.txt", (int)kind, scenarioId);
                skipType = AdvPlayer.SkipType.Normal;
                useBackground = false;
                break;
        }
        Debug.LogWarning("play scenarioName " + scenarioName);
        if (string.IsNullOrEmpty(scenarioName)){
            return;
        }
            

        // Input stays blocked from here until the player instance arrives in the callback.
        InputBlocker.Instance.Block();
        AdvPlayer.CreateInstance(scenarioName, player =>
        {
            InputBlocker.Instance.Release();
            player.AutoDestroy = autoDestroyPlayer;
            // endAction may be null; it is only added to Finish.
            player.Finish += endAction;
            player.Play(useBackground, enableAfterBGM, isStopSE, skipType);
        });
    }

    public void PlayADV(TutorialKind kind, Action endAction = null)
    {
        PlayADV(kind, 1, endAction);
    }

    public void PlayADV(int scenarioId, Action endAction = null)
    {
        PlayADV(Kind, scenarioId, endAction);
    }

    public void PlayADV(Action endAction = null, bool enableAfterBGM = true)
    {
        // Plays scenario 1 of the current Kind; most scene code uses this overload.
        PlayADV(Kind, 1, endAction, enableAfterBGM);
    }
    
    public void UpdateState(NetworkModel.Tutorial tutorial)
    {
        // justFinished is set only on a change from in-tutorial to not-in-tutorial, not when the
        // flag is already false.
        if (InTutorial && !tutorial.tutorialFlg) justFinished = true;
        InTutorial = tutorial.tutorialFlg;
        tutorialId = tutorial.tutorialId;
    }
    
    public void EndTutorial()
    {
        AdvPlayer.CreateInstance("scout_000_00_03.txt", player =>
        {
            player.AutoDestroy = false;
            player.Finish += () =>
            {
                var request = ApiClient.Instance.MakeRequest<NetworkModel.ResTutorialEnd>();
                // The end request succeeding triggers a fresh login (OnEndTutorial), which
                // rebuilds Player from the login response before the move to MyPage.
                request.OnSuccess += (res) => OnEndTutorial();
                ResourceManager.Instance.StartCoroutine(request.Connect());
            };

            player.Play(true, true, true, AdvPlayer.SkipType.Normal);
        });
    }

    public void OnEndTutorial()
    {
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResLogin>();
        request.OnSuccess += (res) =>
        {
            Player.Instance.Create(res);
            TutorialPointerManager.Instance.Hide();
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage, null);
        };

        ResourceManager.Instance.StartCoroutine(request.Connect());
    }
}
