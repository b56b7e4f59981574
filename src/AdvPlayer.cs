/*
 * Plays a scripted scene page by page: the static CreateInstance loads the script text, spawns the
 * player prefab and builds an analyzer, and Play walks the analyzer's Pages sequence with an
 * enumerator. Each page passes through fixed phases in order: background image, then effects
 * (start tag, spotlight, color, characters, optional transition), then media (voice, SE, item,
 * movie, music, title or subtitle), then the text frame, then a wait that ends in playNextPage.
 * Performer events move a page from the text frame into its wait or choice. The shared Mode field,
 * set by both button and performer callbacks, decides whether a tap reveals text, advances or is
 * ignored, while isAuto and fast-forward shorten waits. finishPlayer raises Finish, can destroy
 * the player and its log popup, and re-enables Ticker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CreateInstance must assign analyzer before Play runs, and Play must start the enumerator before
/// any path reaches playNextPage or reads currentPage.
/// </summary>
public class AdvPlayer : MonoBehaviour
{
    [SerializeField]
    private RawImage baseImage;
    [SerializeField]
    private Button screenButton;
    [SerializeField]
    private AdvControlButtonManager buttonControl;
    [SerializeField]
    private Image speedIcon;
    [SerializeField]
    private AdvPerformer performer;
    [SerializeField]
    private Sprite fasrForwardMark;
    [SerializeField]
    private Sprite autoMark;

    /// <summary>
    /// When true, finishPlayer clears Finish and destroys both this object and the log popup; when
    /// false only isFinished and Ticker change.
    /// </summary>
    public bool AutoDestroy = true;

    /// <summary>
    /// Frame counts passed to performer.WaitForFrame: TitleWaitFrame after an unvoiced title or
    /// subtitle, FastForwardFrame between fast-forwarded pages, AutoFrame as the auto-mode default
    /// wait and the wait after a voiced title.
    /// </summary>
    private const int TitleWaitFrame = 70;
    private const int FastForwardFrame = 4;
    private const int AutoFrame = 40;
    /// <summary>
    /// Seconds that a title page's voice is delayed when the page also has an SE key; without one
    /// the delay is 1 second.
    /// </summary>
    private const float TitleSEPlayTime = 1.7f;

    private AdvScriptAnalyzer analyzer;
    private IEnumerator<AdvPage> enumerator;
    private AdvPage currentPage;
    private Mode mode;
    /// <summary>
    /// Empty means no search; otherwise playPage skips every page whose End differs from this
    /// value. It is set from a page's Start tag and from a picked choice's tag.
    /// </summary>
    private string endTag = string.Empty;
    private bool isAuto;
    private AdvLogListPopup logListPopup;
    private string cueName;
    private string originalBgm;
    /// <summary>
    /// Read by OnDestroy to restore the BGM that was playing when Play ran.
    /// </summary>
    private bool isPlayOriginalBgm;
    private bool isStopSE;
    private SkipType skipType;
    /// <summary>
    /// Last rect written to the base image material, so playSpotlight sets the shader values only
    /// when a page brings a different rect.
    /// </summary>
    private AdvPage.SpotlightRect spotlight;
    /// <summary>
    /// During fast-forward these effects still play; any other effect is skipped and the page goes
    /// straight to its media phase.
    /// </summary>
    private readonly List<AdvPage.EffectType> noSkipEffects = new List<AdvPage.EffectType>(){
		AdvPage.EffectType.CrossFade,
		AdvPage.EffectType.FilterGray,
		AdvPage.EffectType.FilterSepia
	};
    /// <summary>
    /// Set once finishPlayer has run, after which playNextPage stops force-releasing the input
    /// blocker.
    /// </summary>
    private bool isFinished;

    public event Action Finish;

    /// <summary>
    /// Standby waits for a tap, TextRunning lets a tap reveal all text, Waiting counts down frames,
    /// FastForward advances every few frames, InTransition covers effects, frames and titles and
    /// ignores taps, SearchTag is held while a choice is open and ignores fast-forward.
    /// </summary>
    private enum Mode
    {
        FastForward,
        TextRunning,
        Standby,
        InTransition,
        SearchTag,
        Waiting
    }

    /// <summary>
    /// Only selects which confirmation message the skip popup shows.
    /// </summary>
    public enum SkipType
    {
        Normal,
        HasRecollection
    }

    /// <summary>
    /// Wires performer events and control buttons. When the text animation event fires during
    /// fast-forward, ShowText is called instead of entering TextRunning.
    /// </summary>
    private void Awake()
    {
        this.performer.OnTextAnimationFinished += (Action)(() =>
       {
           if (this.mode == Mode.FastForward)
           {
               this.performer.ShowText();
           }
           else
           {
               this.changeMode(Mode.TextRunning);
           }
       });
        // Both text events lead to playWaitPhase, which is how a page moves from its text frame to
        // its choice or wait.
        this.performer.OnTextCloseAnimationFinished += new Action(this.playWaitPhase);
        this.performer.OnTextUpdate += new Action(this.playWaitPhase);

        // The mode field starts at FastForward (the enum's zero value), so this call does change
        // the mode and hides the speed icon, since isAuto is still false.
        this.changeMode(Mode.Standby);
        this.buttonControl.SkipButton.onClick.AddListener(this.skipButtonCallback);
        this.buttonControl.FastForwardButton.onClick.AddListener(this.fastForwardButtonCallback);
        this.buttonControl.AutoButton.onClick.AddListener(this.autoButtonCallback);
        this.buttonControl.LogButton.onClick.AddListener(this.logButtonCallback);
    }

    /// <summary>
    /// Unloads the shared SE cue and the script's own cue, restores the saved BGM if asked, and
    /// returns the sleep setting to the system default.
    /// </summary>
    private void OnDestroy()
    {
        SoundManager.Instance.UnLoadCue(CueSheet.AdvSE);
        SoundManager.Instance.UnLoadCue(this.cueName);

        if (this.isPlayOriginalBgm)
        {
            SoundManager.Instance.PlayBGM(this.originalBgm, false);
        }

        SleepTimeManager.Instance.SystemSetting();
    }

    /// <summary>
    /// Auto and fast-forward are stopped first so nothing advances behind the popup. Yes ends the
    /// scene at once through finishPlayer, skipping any remaining pages; No just closes the popup.
    /// </summary>
    private void skipButtonCallback()
    {
        this.endFastForward();
        this.toggleAuto(false);

        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            MessageID messageId = (this.skipType == SkipType.HasRecollection) ?
                MessageID.ScenarioSkipConfirmWithRecollection : MessageID.ScenarioSkipConfirm;
            popup.AddTitle();
            popup.AddTopInformation(messageId);
            popup.AddButton(MessageID.ButtonLabelYes, () =>
            {
                this.finishPlayer();
            },
            MessageID.ButtonLabelNo);
        });
    }

    /// <summary>
    /// A press during FastForward ends it, and endFastForward also advances one page. Presses are
    /// ignored while a choice is open. In any other mode auto is turned off, the screen is kept
    /// awake and the next page starts immediately.
    /// </summary>
    private void fastForwardButtonCallback()
    {
        switch (this.mode)
        {
            case Mode.FastForward:
                this.endFastForward();
                break;

            case Mode.SearchTag:
                break;

            default: // if Mode is [Standby / TextRunning / InTransition / Waiting]
                this.toggleAuto(false);
                this.changeMode(Mode.FastForward);
                SleepTimeManager.Instance.NeverSleep();
                this.playNextPage();
                break;
        }
    }

    /// <summary>
    /// Turning auto on in Standby starts the next page at once; in Waiting, toggleAuto itself
    /// handles advancing.
    /// </summary>
    private void autoButtonCallback()
    {
        this.endFastForward();
        this.toggleAuto(!this.isAuto);

        if (this.mode == Mode.Standby)
        {
            this.playNextPage();
        }
    }

    /// <summary>
    /// Auto and fast-forward are stopped so the log is read while playback is paused.
    /// </summary>
    private void logButtonCallback()
    {
        this.toggleAuto(false);
        this.endFastForward();
        this.logListPopup.Show();
    }

    /// <summary>
    /// With the text window closed, a tap only reopens it. Otherwise FastForward stops and
    /// advances, TextRunning reveals the whole text, and Standby advances. Waiting advances only on
    /// a voiced page outside auto, because an unvoiced wait runs out by itself. InTransition and
    /// SearchTag ignore taps. Every tap that gets past the first check turns auto off.
    /// </summary>
    private void screenButtonCallback()
    {
        if (this.buttonControl.IsClosed)
        {
            buttonControl.OpenTextWindow();
            return;
        }

        switch (this.mode)
        {
            case Mode.FastForward:
                this.changeMode(Mode.Standby);
                this.playNextPage();
                break;

            case Mode.TextRunning:
                this.performer.ShowText();
                break;

            // Voiced pages get a very long WaitFrame from playVoice, so this tap is how they are
            // left when auto is off.
            case Mode.Waiting:
                if (!string.IsNullOrEmpty(this.currentPage.Voice) && !this.isAuto)
                {
                    this.playNextPage();
                }
                break;

            case Mode.Standby:
                this.playNextPage();
                break;
        }

        this.toggleAuto(false);
    }

    /// <summary>
    /// Resumes after the text window reopens: playWaitFrame had dropped to Standby because the
    /// window was closed, so the wait is rerun; fast-forward simply continues.
    /// </summary>
    private void textWindowOpenCallback()
    {
        if (this.mode == Mode.Standby)
        {
            this.playWaitFrame();
        }
        else if (this.mode == Mode.FastForward)
        {
            this.playNextPage();
        }
        else if (this.isAuto && this.mode == Mode.Waiting)
        {
            this.playWaitFrame();
        }
    }

    /// <summary>
    /// The icon always switches to the auto mark and is shown only while enabled. Further action
    /// happens only on an unvoiced page in Waiting.
    /// </summary>
    private void toggleAuto(bool isEnabled)
    {
        this.isAuto = isEnabled;
        this.speedIcon.sprite = this.autoMark;
        this.speedIcon.gameObject.SetActive(isEnabled);

        if (isEnabled)
        {
            SleepTimeManager.Instance.NeverSleep();
        }
        else
        {
            SleepTimeManager.Instance.SystemSetting();
        }

        // Voiced pages are left alone because playVoice's end callback decides when they advance.
        if (this.mode != Mode.Waiting)
        {
            return;
        }
        else if (!string.IsNullOrEmpty(this.currentPage.Voice))
        {
            return;
        }

        // Enabling auto advances at once, and so does a page whose text trims to empty (for
        // example "   "), since it has nothing to read.
        if (isEnabled || string.IsNullOrEmpty(this.currentPage.Text.Trim())) // release wait
        {
            this.playNextPage();
        }
        else
        {
            // Disabling auto on a page with text stops the performer's frame countdown and sets
            // Standby directly; the icon was already set above, so the next tap advances.
            this.performer.StopAllCoroutines();
            this.mode = Mode.Standby;
        }
    }

    /// <summary>
    /// Does nothing outside FastForward; otherwise it returns to Standby, restores the sleep
    /// setting and advances one page.
    /// </summary>
    private void endFastForward()
    {
        if (this.mode == Mode.FastForward)
        {
            this.changeMode(Mode.Standby);
            SleepTimeManager.Instance.SystemSetting();
            this.playNextPage();
        }
    }


    // Factory

    public static void CheckFirstView(int id, Action callback = null, bool callbackWithoutPlay = true)
    {
        // The save key is the FirstViewFlag name with the id appended. An unseen id outside the
        // tutorial loads "first_<id>.txt", and the callback then runs on Finish. Otherwise the
        // callback runs right away only if callbackWithoutPlay is true.
        string key = SaveKey.FirstViewFlag.ToString() + id;
        if (SaveManager.GetInt(key) == 0 && !TutorialManager.Instance.InTutorial)
        {
            AdvPlayer.CreateInstance("first_" + id + ".txt", (player) =>
            {
                Debug.LogWarning("first view " + "first_" + id + ".txt");
                player.FixBaseImageAlphaForFirstView();
                player.Finish += callback;
                player.Play(true, true, true, SkipType.Normal);
            });
            // The flag is written as soon as the load is requested, before the script is loaded or
            // played, so the scene is offered only once.
            SaveManager.SetInt(key, 1);
        }
        else if (callback != null)
        {
            if (callbackWithoutPlay)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Loads "&lt;fileName&gt;.enc" and builds the player. Ticker is disabled here and re-enabled
    /// in finishPlayer, or here when the text comes back empty; a loaded script that is never
    /// played keeps it off. Input stays blocked until the prefab callback runs or the text comes
    /// back empty.
    /// </summary>
    public static void CreateInstance(string fileName, Action<AdvPlayer> callback, Action onNoText = null, Func<string, string> textConverter = null)
    {
        Ticker.IsEnabled = false;
        InputBlocker.Instance.Block();
        // The name gets ".enc" appended. Empty or null text restores Ticker and input and calls
        // onNoText without creating any prefab.
        ResourceManager.Instance.LoadText(fileName + ".enc", (text) =>
        {
            if (string.IsNullOrEmpty(text))
            {
                Ticker.IsEnabled = true;
                InputBlocker.Instance.Release();
                if (onNoText != null)
                {
                    onNoText();
                }
                return;
            }

            if (textConverter != null)
            {
                text = textConverter(text);
            }

            ResourceManager.Instance.InstantiatePrefab<AdvPlayer>("Adv/AdvPlayer", (player) =>
            {
                SoundManager.Instance.LoadCue(CueSheet.AdvSE);

                // The cue name comes from the file name split on '_' and '.', e.g. "first_3.txt"
                // gives "first", "3", "txt" and the cue "first_3"; a name whose first part is
                // "tutorial" uses the cue "Tutorial".
                string[] fileNameParts = fileName.Split(new char[] { '_', '.' });
                if (fileNameParts[0] == "tutorial")
                {
                    player.cueName = "Tutorial";
                }
                else
                {
                    player.cueName = fileNameParts[0] + "_" + fileNameParts[1];
                }
                // The loaded cue handle is given to the analyzer along with the possibly converted
                // text.
                var acb = SoundManager.Instance.LoadCue(player.cueName);

                player.analyzer = new AdvScriptAnalyzer(text, acb);

                // When loading into MyPage, the page character is paused for the whole scene and
                // unpaused through Finish.
                if (SceneManager.Instance.LoadingScene == Scene.MyPage)
                {
                    MyPageChara chara = FindObjectOfType<MyPageChara>();
                    if (chara != null)
                    {
                        chara.Pause();
                        player.Finish += chara.Unpause;
                    }
                }

                callback(player);
                InputBlocker.Instance.Release();
            });
        });
    }

    /// <summary>
    /// Returns early when the mode is unchanged, leaving the icon as is. The icon shows the
    /// fast-forward mark in FastForward and the auto mark otherwise, and is visible while
    /// forwarding or in auto.
    /// </summary>
    private void changeMode(Mode newMode)
    {
        if (this.mode == newMode)
        {
            return;
        }

        this.mode = newMode;
        bool isForwarding = (newMode == Mode.FastForward);
        this.speedIcon.sprite = (isForwarding) ? this.fasrForwardMark : this.autoMark;
        this.speedIcon.gameObject.SetActive(isForwarding || this.isAuto);
    }

    /// <summary>
    /// Explicit data (the choice log) is added as given. With no argument, the current page is
    /// logged with its speaker, text and voice, unless its text trims to empty. Pages skipped by a
    /// tag search return before this call and are never logged.
    /// </summary>
    private void addListData(AdvLogListData data = null)
    {
        if (data != null)
        {
            this.logListPopup.AddData(data);
            return;
        }

        // when play previous pages (use for Advlogs)
        if (this.currentPage != null)
        {
            string speakerName = this.currentPage.SpeakerName;
            string text = this.currentPage.Text;
            string voice = this.currentPage.Voice;

            bool hasText = !string.IsNullOrEmpty(text.Trim());

            if (!hasText)
            {
                return;
            }

            data = new AdvLogListData(speakerName, text, voice);
            this.logListPopup.AddData(data);
        }
    }

    /// <summary>
    /// A zero-duration CrossFadeAlpha sets the base image alpha immediately.
    /// </summary>
    public void FixBaseImageAlphaForFirstView()
    {
        // base image alpha is 0.5 at first view
        this.baseImage.CrossFadeAlpha(0.5f, 0.0f, false);
    }

    /// <summary>
    /// Blocks input, hooks the screen tap, records the current BGM for OnDestroy, then queues the
    /// background preload and character setup. The last queued task creates the log popup, releases
    /// input, activates the object and plays the first page.
    /// </summary>
    public void Play(bool useBaseImage = true, bool enableAfterBgm = true, bool isStopSE = true, SkipType type = SkipType.HasRecollection)
    {
        InputBlocker.Instance.Block();

        this.screenButton.onClick.AddListener(this.screenButtonCallback);
        this.baseImage.gameObject.SetActive(useBaseImage);
        this.originalBgm = SoundManager.Instance.CurrentBgm;
        this.isPlayOriginalBgm = enableAfterBgm;
        this.isStopSE = isStopSE;
        this.skipType = type;

        TaskQueue tasks = new TaskQueue();

        // Given to the button control: the && binds first, so the performer's coroutines are
        // stopped when auto is Waiting, or whenever the mode is FastForward.
        this.buttonControl.Initialize(() =>
        {
            if (isAuto && this.mode == Mode.Waiting || this.mode == Mode.FastForward)
            {
                performer.StopAllCoroutines();
            }
        });
        this.buttonControl.TextWindowOpenCallback += textWindowOpenCallback;

        this.analyzer.PreLoadBackground(tasks);

        AdvChara.Initialize(tasks);

        // Runs after the preload tasks, so the first page plays only once backgrounds and
        // characters are ready.
        tasks.Enqueue(() =>
        {
            BasePopUp<AdvLogListPopup>.CreateInstance((popup) =>
           {
               InputBlocker.Instance.Release();

               this.logListPopup = popup;

               this.gameObject.SetActive(true);

               this.enumerator = this.analyzer.Pages().GetEnumerator();
               this.enumerator.MoveNext();
               this.playPage(this.enumerator.Current);
           });
        });

        tasks.Start();
    }

    /// <summary>
    /// Force-releasing input lifts any block left by a title or subtitle. Once the enumerator has
    /// no more pages, the scene ends through finishPlayer.
    /// </summary>
    private void playNextPage()
    {
        if (!this.isFinished)
        {
            InputBlocker.Instance.ForceRelease();
        }

        if (this.enumerator.MoveNext())
        {
            this.playPage(this.enumerator.Current);
        }
        else
        {
            this.finishPlayer();
        }
    }

    /// <summary>
    /// Every page played, whether it is shown or skipped, passes through here and becomes
    /// currentPage.
    /// </summary>
    private void playPage(AdvPage page)
    {
        this.currentPage = page;

        // Tag search, e.g. after picking a choice with tag "a": pages whose End is not "a" are
        // skipped recursively through playNextPage. The first match clears endTag and, unless
        // fast-forwarding, returns to Standby before it plays.
        if (this.endTag != string.Empty)
        {
            if (this.currentPage.End != this.endTag)
            {
                this.playNextPage();
                return;
            }
            else
            {
                if (this.mode != Mode.FastForward)
                {
                    this.changeMode(Mode.Standby);
                }

                this.endTag = string.Empty;
            }
        }

        this.addListData();

        this.playImage(() =>
        {
            performer.Refresh();
            playEffectPhase();
        });
    }

    /// <summary>
    /// Finish is raised before any destruction, so handlers such as the page character's Unpause or
    /// a first-view callback run while the player still exists. Ticker comes back on here whether
    /// or not the object is destroyed.
    /// </summary>
    private void finishPlayer()
    {
        if (this.isStopSE)
        {
            SoundManager.Instance.StopSE();
        }

        // Finish is cleared only when AutoDestroy is set; otherwise the same handlers would run
        // again on a later finish.
        if (this.Finish != null)
        {
            this.Finish();
        }

        if (this.AutoDestroy)
        {
            this.Finish = null;
            Destroy(this.gameObject);
            Destroy(this.logListPopup.gameObject);
        }

        this.isFinished = true;
        Ticker.IsEnabled = true;
    }

    /// <summary>
    /// The Start tag is recorded first, so the pages that follow are skipped until one ends with
    /// that tag. A transition effect delays the media phase until the performer calls back.
    /// </summary>
    private void playEffectPhase()
    {
        this.playStart();

        this.playSpotlight();
        this.playColor();
        this.playCharacter();

        if (this.currentPage.Effect != AdvPage.EffectType.None)
        {
            this.playEffect(this.playMoviePhase);
        }
        else
        {
            this.playMoviePhase();
        }
    }

    /// <summary>
    /// playMovie calls playNextPage itself, which replaces currentPage, so the saved page stops
    /// this page's phase from running music or text on top of the next page.
    /// </summary>
    private void playMoviePhase()
    {
        this.playVoice();
        this.playSE();
        this.playItem();
        AdvPage moviePage = this.currentPage;
        this.playMovie();
        if (moviePage.Movie != null)
        {
            return;
        }
        this.playMusic();

        // A title takes precedence over a subtitle; a page with neither goes straight to its text
        // frame.
        if (this.currentPage.Title.Count > 0)
        {
            this.playTitle();
        }
        else if (this.currentPage.SubTitle.Count > 0)
        {
            this.playSubTitle();
        }
        else
        {
            this.playFramePhase();
        }
    }

    /// <summary>
    /// Shows the text window, clears any subtitle and starts the text. The performer's text events
    /// then lead to playWaitPhase.
    /// </summary>
    private void playFramePhase()
    {
        this.buttonControl.Toggle(true);
        this.performer.ResetSubTitle();
        this.playText();
        this.playFrame();
    }

    /// <summary>
    /// Reached only through performer events; a page with choices opens them instead of waiting.
    /// </summary>
    private void playWaitPhase()
    {
        if (this.currentPage.Choice.Count > 0)
        {
            this.playChoice();
        }
        else
        {
            this.playWaitFrame();
        }
    }


    // Normal Page Play Method

    private void playStart()
    {
        // Records a non-null Start tag as endTag; a null Start leaves any earlier tag in place.
        if (this.currentPage.Start != null)
        {
            this.endTag = this.currentPage.Start;
        }
    }

    /// <summary>
    /// Pages without a voice are left alone. While the voice plays, the page's WaitFrame is raised
    /// so no countdown advances early. When the voice ends: a title page waits AutoFrame frames and
    /// releases input, fast-forward does nothing, outside auto the mode drops to Standby for a tap,
    /// auto in Waiting with the window open advances, and otherwise the original wait is restored.
    /// </summary>
    private void playVoice()
    {
        if (this.currentPage.Voice == null)
        {
            return;
        }

        // short.MaxValue (32767 frames) acts as an effectively endless wait for any playWaitFrame
        // run while the voice is still playing.
        int originalWaitFrame = this.currentPage.WaitFrame;
        this.currentPage.WaitFrame = short.MaxValue;

        this.StartCoroutine(this.waitTitleSE(() =>
        {
            SoundManager.Instance.PlayVoice(this.currentPage.Voice, () =>
           {
               if (this.currentPage.HasTitle)
               {
                   this.performer.WaitForFrame(AutoFrame, InputBlocker.Instance.Release);
                   this.currentPage.WaitFrame = AutoFrame;
                   this.playWaitFrame();
               }
               else if (this.mode == Mode.FastForward)
               {
                   return;
               }
               else if (!this.isAuto)
               {
                   this.mode = Mode.Standby;
               }
               else if (this.mode == Mode.Waiting && !this.buttonControl.IsClosed)
               {
                   this.playNextPage();
               }
               else
               {
                   this.currentPage.WaitFrame = originalWaitFrame;
               }
           });
        }));
    }

    /// <summary>
    /// On title pages the voice starts after 1.7 s if an SE key is set and 1.0 s if not, so it
    /// follows the title sound; other pages call back right away.
    /// </summary>
    private IEnumerator waitTitleSE(Action callback)
    {
        if (this.currentPage.HasTitle)
        {
            float delay = (this.currentPage.SoundEffect.Key != null) ? TitleSEPlayTime : 1.0f;
            yield return new WaitForSeconds(delay);
        }

        callback();
    }

    /// <summary>
    /// A Value of "ms" stops all SE and is checked before the key; otherwise a non-null key is
    /// played.
    /// </summary>
    private void playSE()
    {
        if (this.currentPage.SoundEffect.Value == "ms")
        {
            SoundManager.Instance.StopSE();
        }
        else if (this.currentPage.SoundEffect.Key != null)
        {
            SoundManager.Instance.PlaySE(this.currentPage.SoundEffect.Key);
        }
    }

    /// <summary>
    /// Outside fast-forward the mode becomes InTransition and the effect runs, calling back when
    /// done. In fast-forward the listed effects still run with the mode left as FastForward, and
    /// others skip to the media phase without using the callback.
    /// </summary>
    private void playEffect(Action callback)
    {
        if (this.mode != Mode.FastForward)
        {
            this.changeMode(Mode.InTransition);
        }
        else if (!this.noSkipEffects.Contains(this.currentPage.Effect))
        {
            this.playMoviePhase();
            return;
        }

        this.performer.Effect(this.currentPage.Effect, this.currentPage.EffectFileName, callback);
    }

    private void playColor()
    {
        if (this.currentPage.BackColor != null)
        {
            this.performer.BackColor((Color)this.currentPage.BackColor);
        }
    }

    /// <summary>
    /// The material values are written only when the page's rect differs from the last one applied.
    /// </summary>
    private void playSpotlight()
    {
        if (this.spotlight != this.currentPage.Spotlight)
        {
            this.spotlight = this.currentPage.Spotlight;
            Material material = this.baseImage.material;
            material.SetFloat("_Left", this.spotlight.Left);
            material.SetFloat("_Right", this.spotlight.Right);
            material.SetFloat("_Bottom", this.spotlight.Bottom);
            material.SetFloat("_Top", this.spotlight.Top);
        }
    }

    /// <summary>
    /// With a background, the rest of the page waits for the performer to finish drawing it;
    /// without one it continues immediately.
    /// </summary>
    private void playImage(Action onFinish)
    {
        if (this.currentPage.Background != null)
        {
            this.performer.BackGround(this.currentPage.Background, onFinish);
        }
        else
        {
            onFinish();
        }
    }

    /// <summary>
    /// SE is stopped and sleep is disabled around the movie call, then the next page starts
    /// directly, bypassing this page's text and wait.
    /// </summary>
    private void playMovie()
    {
        if (this.currentPage.Movie != null)
        {
            SoundManager.Instance.StopSE();
            SleepTimeManager.Instance.NeverSleep();
            GameUtility.PlayMovie(this.currentPage.Movie);
            SleepTimeManager.Instance.SystemSetting();
            this.playNextPage();
        }
    }

    private void playTitle()
    {
        // InTransition makes taps ignored, and input is blocked with the text window hidden.
        // Unvoiced titles release input after TitleWaitFrame; voiced ones leave it to playVoice's
        // end callback or to playNextPage's force release.
        this.changeMode(Mode.InTransition);
        InputBlocker.Instance.Block();
        this.buttonControl.Toggle(false);

        // A handler is added on every title page; the performer clears its handlers after each
        // title animation, so only this page's runs.
        this.performer.OnTitleAnimationFinished += () =>
        {
            if (this.currentPage.Voice == null)
            {
                this.performer.WaitForFrame(TitleWaitFrame, InputBlocker.Instance.Release);
                this.currentPage.SetWaitFrame(TitleWaitFrame);
                this.playWaitFrame();
            }
        };

        this.performer.Title(this.currentPage.Title);
    }

    /// <summary>
    /// A subtitle list holding a single " " means no subtitle and goes straight to the text frame.
    /// Otherwise it behaves like playTitle.
    /// </summary>
    private void playSubTitle()
    {
        if (this.currentPage.SubTitle.Count == 1 && this.currentPage.SubTitle[0] == " ")
        {
            this.playFramePhase();
            return;
        }

        this.changeMode(Mode.InTransition);
        InputBlocker.Instance.Block();
        this.buttonControl.Toggle(false);

        this.performer.OnTitleAnimationFinished += () =>
        {
            if (this.currentPage.Voice == null)
            {
                this.performer.WaitForFrame(TitleWaitFrame, InputBlocker.Instance.Release);
                this.currentPage.SetWaitFrame(TitleWaitFrame);
                this.playWaitFrame();
            }
        };

        this.performer.SubTitle(this.currentPage.SubTitle);
    }

    /// <summary>
    /// Null keeps the current BGM, a single space stops it, and any other value is played as the
    /// new BGM.
    /// </summary>
    private void playMusic()
    {
        if (this.currentPage.Music == null)
        {
            return;
        }

        if (this.currentPage.Music != " ")
        {
            SoundManager.Instance.PlayBGM(this.currentPage.Music, false);
        }
        else
        {
            SoundManager.Instance.StopBGM();
        }
    }

    /// <summary>
    /// Each Position entry is a set of string pairs; unknown keys are ignored and missing ones
    /// default to Position.Three, an empty file name and zero fades. For example
    /// {"position":"1","fileName":"x"} places "x" at the position cast from 1.
    /// </summary>
    private void playCharacter()
    {
        if (this.currentPage.Position != null)
        {
            foreach (var dic in this.currentPage.Position)
            {
                AdvChara.Position position = AdvChara.Position.Three;
                string fileName = string.Empty;
                int fadeIn = 0;
                int fadeOut = 0;

                foreach (var pair in dic)
                {
                    switch (pair.Key)
                    {
                        case "position":
                            position = (AdvChara.Position)int.Parse(pair.Value);
                            break;

                        case "fileName":
                            fileName = pair.Value;
                            break;

                        case "fadeIn":
                            fadeIn = int.Parse(pair.Value);
                            break;

                        case "fadeOut":
                            fadeOut = int.Parse(pair.Value);
                            break;
                    }
                }

                this.performer.Position(position, fileName, fadeIn, fadeOut);
            }
        }

        if (this.currentPage.Active != null)
        {
            // Each listed index is passed to performer.Active in the order given.
            foreach (int index in this.currentPage.Active)
            {
                this.performer.Active(index);
            }
        }
    }

    /// <summary>
    /// A null key leaves the item unchanged; ItemPosition.None hides it, and any other position
    /// shows the item there.
    /// </summary>
    private void playItem()
    {
        if (this.currentPage.Item.Key != null)
        {
            if (this.currentPage.Item.Value == AdvPage.ItemPosition.None)
            {
                this.performer.HideItem();
            }
            else
            {
                this.performer.Item(this.currentPage.Item.Key, this.currentPage.Item.Value);
            }
        }
    }

    /// <summary>
    /// In fast-forward the frame is drawn as TextFrame.None and the mode stays FastForward;
    /// otherwise the page's frame is shown under InTransition.
    /// </summary>
    private void playFrame()
    {
        if (this.mode != Mode.FastForward)
        {
            this.changeMode(Mode.InTransition);
            this.performer.Frame(this.currentPage.Frame);
        }
        else
        {
            this.performer.Frame(AdvPage.TextFrame.None);
        }
    }

    /// <summary>
    /// SearchTag makes taps and fast-forward ignored while the choice is open. A pick is logged
    /// with a trailing newline, its tag becomes endTag, and the next page starts, so pages are
    /// skipped until one ends with that tag.
    /// </summary>
    private void playChoice()
    {
        this.changeMode(Mode.SearchTag);

        this.performer.Choice(this.currentPage.Choice, (text, tag) =>
        {
            string logText = MessageManager.GetMessage(MessageID.AdvChoiceLog, text);
            var data = new AdvLogListData(null, logText + "\n");
            this.addListData(data);
            this.endTag = tag;
            this.playNextPage();
        });
    }

    private void playText()
    {
        if (this.currentPage.SpeakerName != null)
        {
            this.performer.SpeakerName(this.currentPage.SpeakerName);
        }

        this.performer.Text(this.currentPage.Text);
    }

    /// <summary>
    /// A closed window drops to Standby, and textWindowOpenCallback reruns this wait on reopen.
    /// Fast-forward waits FastForwardFrame frames and then advances.
    /// </summary>
    private void playWaitFrame()
    {
        if (this.buttonControl.IsClosed)
        {
            this.changeMode(Mode.Standby);
            return;
        }

        if (this.mode == Mode.FastForward)
        {
            this.performer.WaitForFrame(FastForwardFrame, this.playNextPage);
            return;
        }

        // The page's own WaitFrame wins when positive; otherwise auto uses AutoFrame. For example
        // WaitFrame 0 in auto waits 40 frames, WaitFrame 0 without auto gives 0 and waits in
        // Standby for a tap, and a title's 70 waits 70 frames either way.
        int autoWaitFrame = (this.isAuto) ? AutoFrame : 0;
        int waitFrame = (this.currentPage.WaitFrame > 0) ? this.currentPage.WaitFrame : autoWaitFrame;
        if (waitFrame > 0)
        {
            this.changeMode(Mode.Waiting);
            this.performer.WaitForFrame(waitFrame, () =>
           {
               this.changeMode(Mode.Standby);
               this.playNextPage();
           });
        }
        else // wait frame == 0 => Input Only
        {
            this.changeMode(Mode.Standby);
        }

        return;
    }
}
