/*
 * Runs the download scene. It brings local resources up to the server's revision, or downloads a
 * voice list when the scene was opened with a DownloadLoadParameter, while a bar and a percentage
 * show progress. Revision files are fetched one after another and zip archives are unpacked in
 * place. The count of finished files is stored together with the revision, so an interrupted run
 * resumes where it stopped, and a background thread deletes obsolete files meanwhile. In the
 * character selection tutorial the scene also takes the player's pick, and isSelectingChara links
 * the end of the download with the end of the pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Donuts.Common;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DownloadManager : SceneBase
{
#pragma warning disable 169
    [Header("通常パラメータ")]

    [SerializeField] private ImageString percent;
    [SerializeField] RectTransform barCover;
    [SerializeField] GameObject charaList;
    [SerializeField] DownloadCharaPanel charaDetail;
    [SerializeField] Button finishButton;
    [SerializeField] Text titleText;
    [SerializeField] string titleNormalText;
    [SerializeField] string titleFinishText;
    [SerializeField] Text totalFile;
    [SerializeField] Text textPercent;

    /// <summary>
    /// Confirmation prompt shown in the popup that Decide opens.
    /// </summary>
    private const string SelectConfirm = "คุณต้องการเลือกไอดอลคนนี้ใช่หรือไม่ ?";	

    const float ListViewHeight = 1465f;
    private const int ScenarioId = 2;
    [Header("チュートリアル用パラメータ")]
    [SerializeField] string titleTutorialText;
    [SerializeField] GameObject[] temporaryToggleObjects;
    [SerializeField] GameObject[] foreverDisableObjects;
    [SerializeField] RectTransform charaListView;
#pragma warning restore 169

    /// <summary>
    /// Set before each ZipUtil.Unzip call and cleared only by OnFinishUnzip; the download
    /// coroutines wait on it and continue only after that call.
    /// </summary>
    private bool unzipping;
    private int nowProgress = -1;
    /// <summary>
    /// 20 MiB (20 × 1024 × 1024 bytes). Once more than this has arrived since the last save,
    /// progress is flushed and free space is checked again.
    /// </summary>
    private const int ProgressSaveIntervalSize = 20971520;
    /// <summary>
    /// Bar width at 100%; updateProgress scales it, so a progress of 0.5 gives 270.
    /// </summary>
    private const int BarMaxSize = 540;
    /// <summary>
    /// True while the tutorial pick is pending. onFinish and onFinishAnimation each clear it, so
    /// whichever runs second sees false: onFinish then shows the completion popup, and
    /// onFinishAnimation then clicks the finish button.
    /// </summary>
    private bool isSelectingChara = false;

    protected override bool isAnimationScene
    {
        get { return true; }
    }
    protected override Title title
    {
        get { return Title.None; }
    }
    protected override BgmID bgm
    {
        get { return BgmID.Title; }
    }
    protected override Background background
    {
        get { return Background.None; }
    }
    public bool isFirstDownload { get; private set; }
    /// <summary>
    /// Number of revision files already handled; on resume the downloads skip that many leading
    /// entries.
    /// </summary>
    public int InterruptionDownloadProgress
    {
        get { return SaveManager.GetInt(SaveKey.downloadprogress, 0); }
        set { SaveManager.SetInt(SaveKey.downloadprogress, value); }
    }
    /// <summary>
    /// Revision the stored progress belongs to; a different server revision resets the progress to
    /// 0.
    /// </summary>
    public int InterruptionDownloadRev
    {
        get { return SaveManager.GetInt(SaveKey.downloadrev, 0); }
        set { SaveManager.SetInt(SaveKey.downloadrev, value); }
    }

    public bool GetSelectCharacter()
    {
        return isSelectingChara;
    }
    
    void Start()
    {
        TutorialManager tutorial = TutorialManager.Instance;
        percent.Initialize(ImageString.Type.MyPageLevel);  
        finishButton.AddTapSE();
        // Leaves the scene: a just-finished tutorial is ended, a running one continues through
        // StartTutorial, and otherwise Back returns to the previous scene.
        finishButton.onClick.AddListener(() =>
        {
        // Writing 40 marks that the tutorial pick has been made.
        if (tutorial.Kind == TutorialKind.SelectCharacter && PlayerPrefs.GetInt("tutorialCharacter") == 0)
						{									
							PlayerPrefs.SetInt("tutorialCharacter", 40);
						}
						
            LoadingIcon.Hide();
            if (tutorial.JustFinished)
            {
                tutorial.OnEndTutorial();
            }
            else if (tutorial.InTutorial)
            {
                tutorial.StartTutorial();
            }
            else
            {
                SceneManager.Instance.Back();
            }
        });
        
        startTask(() =>
            {
            SleepTimeManager.Instance.NeverSleep();
            DownloadRevision(onFinish, updateProgress);
            // DownloadRevision only sends the request and returns, so this sets the bar to 0
            // before any file arrives.
            updateProgress(0);
            InputBlocker.Instance.ForceRelease();
            // In the selection tutorial, a stored value of 40 sets up the pick layout; any other
            // value just flips between the list and the detail view.
            if (tutorial.Kind == TutorialKind.SelectCharacter)
            {
                if(PlayerPrefs.GetInt("tutorialCharacter") == 40)
				{
								initializeAsTutorial();
				} else
				{
					Toggle();
				}
                
            }
            else if (charaDetail.LastViewedIndex >= 0) {
                // LastViewedIndex defaults to 0, so on first entry the detail for character 0
                // opens; after Toggle has stored -1, Toggle runs instead.
                charaDetail.SetData(charaDetail.LastViewedIndex);
            }
            else {
                Toggle();
            }
        });
	}

    void startDownload()
    {
        DownloadLoadParameter param = SceneManager.Instance.LoadParameter as DownloadLoadParameter;
        if (param == null)
        {
            Request<NetworkModel.ResUpdateResource> req = ApiClient.Instance.MakeRequest<NetworkModel.ResUpdateResource>(
                new StringParam<long>("userRev", ResourceManager.Instance.Revision));
            req.OnSuccess += (res) =>
            {
                StartCoroutine(downloadRevision(res));
            };
            req.DoRetry = true;
            StartCoroutine(req.Connect());
        }
        else
        {
            Request<NetworkModel.ResDownloadVoice> req = ApiClient.Instance.MakeRequest<NetworkModel.ResDownloadVoice>();
            req.OnSuccess += (res) => { StartCoroutine(downloadVoice(res, param.MasterList)); };
            req.DoRetry = true;
            StartCoroutine(req.Connect());
        }
    }

    /// <summary>
    /// With no load parameter, it asks the server for updates since the local revision and runs the
    /// four-argument downloadRevision; otherwise it requests the voice path and runs downloadVoice.
    /// onFinish and onProgress are used only on the revision path; downloadVoice ends through this
    /// class's own onFinish.
    /// </summary>
    public void DownloadRevision(Action onFinish, Action<float> onProgress = null, Action onError = null)
    {
        // Default handler: a connection-failed popup whose OK repeats the whole call with the same
        // callbacks, so each failure offers another attempt.
        if (onError == null)
        {
            onError = delegate()
            {
                SimplePopup.OkMessageWindow(MessageID.ConnectionFailed,
                    () => { DownloadRevision(onFinish, onProgress, onError); });
            };
        }

        DownloadLoadParameter param = SceneManager.Instance.LoadParameter as DownloadLoadParameter;
        if (param == null)
        {
            StringParam<long> lastRevision = new StringParam<long>("userRev",
                ResourceManager.Instance.Revision);
            Request<NetworkModel.ResUpdateResource> req =
                ApiClient.Instance.MakeRequest<NetworkModel.ResUpdateResource>(lastRevision);
            req.OnSuccess += (res) =>
            {
                StartCoroutine(downloadRevision(res, onFinish, onProgress, onError));
            };
            // Removing the default error handling leaves onError as the only reaction to a failed
            // request.
            req.OnError -= req.DefaultError;
            req.OnError += delegate(Error _)
            {
                onError();
            };
            StartCoroutine(req.Connect());
        }
        else
        {
            Request<NetworkModel.ResDownloadVoice> req = ApiClient.Instance.MakeRequest<NetworkModel.ResDownloadVoice>();
            req.OnSuccess += (res) => { StartCoroutine(downloadVoice(res, param.MasterList)); };
            req.OnError -= req.DefaultError;
            req.OnError += delegate(Error _)
            {
                onError();
            };
            StartCoroutine(req.Connect());
        }
    }

    /// <summary>
    /// Variant started by startDownload. It also downloads the oneByOneModifyList entries and
    /// resets subRev at the end.
    /// </summary>
    IEnumerator downloadRevision(NetworkModel.ResUpdateResource res)
    {
        Player.Instance.DownloadConfig = res.downloadConfig;
        // Each warning waits for OK, then storage is checked again, so the loop repeats until
        // enough space is free.
        while (!MemoryManager.Instance.HasEnoughStorage())
        {
            yield return StartCoroutine(storageWarning());
        }

        res.CheckRevision(charaDetail);

        string basePath = ResourceManager.Instance.LocalFilePath;
        // Deletion runs on its own thread alongside the downloads and skips entries that resolve
        // outside the local folder; the coroutine waits for it before recording the new revision.
        Thread deleteThread = new Thread(() =>
        {
            foreach (string f in res.deleteList)
            {
                if (isInsideFolder(basePath, f))
                {
                    File.Delete(basePath + f);
                }
            }
        });
        deleteThread.Start();

        if (InterruptionDownloadRev != (int)res.revision)
        {
            InterruptionDownloadProgress = 0;
            InterruptionDownloadRev = (int)res.revision;
        }


        // Entries of oneByOneModifyList are downloaded only when a file with the same name already
        // exists locally, so they update existing files and never add new ones.
        var targets = new List<string>(res.modifyList);
        foreach (string path in res.oneByOneModifyList)
        {
            if (File.Exists(basePath + Path.GetFileName(path)))
            {
                targets.Add(path);
            }
        }

        int i = 0;
        float progress = 0;
        var len = (float)targets.Count;
        int progressSize = 0;
        foreach (string path in targets)
        {
            if (InterruptionDownloadProgress > i)
            {
                ++i;
                progress = i / len;
                // Capped at 0.99 so the bar reaches 100% only in onFinish; with 4 targets it shows
                // 0.25, 0.5, 0.75, then 0.99.
                updateProgress(Mathf.Min(progress, 0.99f));
            }
            else
            {
                string name = Path.GetFileName(path);
                string savePath = basePath + name;

                void saveFile(WWW www)
                {
                    progressSize += www.size;
                    File.WriteAllBytes(savePath, www.bytes);
                }

                yield return StartCoroutine(ResourceManager.Instance.DownloadResource(path, saveFile, showLoading: true));

                // The archive is unpacked into the local folder, waited on through the unzipping
                // flag, and then deleted.
                if (Path.GetExtension(name) == ".zip")
                {
                    unzipping = true;
                    ZipUtil.Unzip(savePath, ResourceManager.Instance.LocalFilePath);
                    while (unzipping)
                    {
                        yield return null;
                    }

                    File.Delete(savePath);
                }

                ++i;
                progress = i / len;
                updateProgress(Mathf.Min(progress, 0.99f));
                InterruptionDownloadProgress = i;

                // SaveManager.Save runs only after more than ProgressSaveIntervalSize bytes since
                // the last save, and the storage check repeats at the same points.
                if (progressSize > ProgressSaveIntervalSize)
                {
                    SaveManager.Save();
                    progressSize = 0;

                    while (!MemoryManager.Instance.HasEnoughStorage())
                    {
                        yield return StartCoroutine(storageWarning());
                    }
                }
            }
        }

        MasterConnector.ClearCache();
        MessageManager.Reload();

        while (deleteThread.IsAlive)
        {
            yield return null;
        }

        InterruptionDownloadProgress = 0;
        InterruptionDownloadRev = 0;
        ResourceManager.Instance.Revision = (int)res.revision;
        SaveManager.SetInt(SaveKey.subRev, 0);
        SoundManager.Instance.LoadCue(CueSheet.SE);
        onFinish();
    }

    /// <summary>
    /// Downloads every file of the voice list from res.path to its local file name; the bar follows
    /// bytes rather than file count.
    /// </summary>
    IEnumerator downloadVoice(NetworkModel.ResDownloadVoice res, List<VoiceDownloadMaster> masterList)
    {
        while (!MemoryManager.Instance.HasEnoughStorage())
        {
            yield return StartCoroutine(storageWarning());
        }

        res.CheckRevision(charaDetail);

        int progressSize = 0;
        int totalSize = masterList.Sum(m => m.Size);
        foreach (var m in masterList)
        {
            // A random value in the query string makes each request URL different.
            string url = res.path + m.GetFileName() + "?" + UnityEngine.Random.value;

            void saveFIle(WWW www)
            {
                progressSize += www.size;
                File.WriteAllBytes(m.GetLocalFileName(), www.bytes);
            }

            // This local function shares the class method's name and hides it, so the class method
            // is reached through this. The overall fraction is the bytes already received plus the
            // current file's share: with sizes 100 and 300, the first file received and the second
            // half done, it gives (100 + 0.5 × 300) / 400 = 0.625.
            void updateProgress(WWW www)
            {
                this.updateProgress((progressSize + www.progress * m.Size) / totalSize);
            }

            yield return StartCoroutine(ResourceManager.Instance.DownloadResource(url,
                saveFIle, updateProgress, showLoading: true));
        }

        onFinish();
    }

    /// <summary>
    /// Shows the low-storage popup and yields until its OK is pressed; the caller then checks space
    /// again.
    /// </summary>
    IEnumerator storageWarning()
    {
        bool wait = true;
        SimplePopup.OkMessageWindow(MessageID.DownloadStorageWarning, () => { wait = false; });
        while (wait)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Releases the coroutine waiting after ZipUtil.Unzip; it has to be called once unpacking is
    /// done.
    /// </summary>
    public void OnFinishUnzip()
    {
        unzipping = false;
    }

    /// <summary>
    /// Resolves both paths to full form and checks that the file lies under the folder with an
    /// ordinal, case-sensitive prefix test. With base /data/, a/b.png gives /data/a/b.png and
    /// passes, while ../x resolves to /x and fails. A null or empty base resolves against the
    /// current directory.
    /// </summary>
    private static bool isInsideFolder(string basePath, string file)
    {
        // The forced trailing separator keeps a sibling such as /data2 from matching the prefix
        // /data.
        string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath((basePath ?? string.Empty) + file);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    private void onFinish()
    {
        if(SaveManager.GetInt(SaveKey.rev, 0) > 0 && !SaveManager.HasKey(SaveKey.TrackedFirstDownload))
        {
            SaveManager.SetInt(SaveKey.TrackedFirstDownload, 1);
        }
        SleepTimeManager.Instance.SystemSetting();
        GC.Collect();

        updateProgress(1);
        // The pick is still pending, so only the flag is cleared and no popup appears;
        // onFinishAnimation later leaves through the finish button.
        if (isSelectingChara)
        {		
            isSelectingChara = false;
        }
        else
        {
            InputBlocker.Instance.ForceRelease();
            // After OK the title changes, the bar's parent is hidden and the finish button
            // appears.
            SimplePopup.OkMessageWindow(MessageID.DownloadComplete, () =>
            {
                titleText.text = titleFinishText;
                barCover.transform.parent.gameObject.SetActive(false);
                finishButton.gameObject.SetActive(true);
            });
        }
    }

    void updateProgress(float p)
    {
        barCover.SetSizeDeltaX(BarMaxSize * p);
        percent.SetText((int)(p * 100));
    }

    public void Toggle()
    {
        charaList.SetActive(!charaList.activeSelf);
        charaDetail.gameObject.SetActive(!charaDetail.gameObject.activeSelf);

        SoundManager.Instance.PlaySE(SE.ButtonTap);

        // Showing the list stores -1, so the next Start calls Toggle instead of reopening a
        // character.
        if (charaList.activeSelf) { charaDetail.LastViewedIndex = -1; }
    }

    /// <summary>
    /// Variant started by DownloadRevision. It polls each WWW itself to report per-file progress
    /// through onProgress and stops through onError at the first failed file. Progress is stored
    /// after every file, so a retry resumes at the failed one.
    /// </summary>
    IEnumerator downloadRevision(NetworkModel.ResUpdateResource res, Action onFinish, Action<float> onProgress, Action onError)
    {
        Player.Instance.DownloadConfig = res.downloadConfig;
        while (!MemoryManager.Instance.HasEnoughStorage())
        {
            yield return StartCoroutine(storageWarning());
        }

        res.CheckRevision(charaDetail);

        string basePath = ResourceManager.Instance.LocalFilePath;
        Thread deleteThread = new Thread(() =>
        {
            foreach (string f in res.deleteList)
            {
                if (isInsideFolder(basePath, f))
                {
                    File.Delete(basePath + f);
                }
            }
        });
        deleteThread.Start();

        if (InterruptionDownloadRev != (int)res.revision)
        {
            InterruptionDownloadProgress = 0;
            InterruptionDownloadRev = (int)res.revision;
        }
        int i = 0;
        float progress = 0;
        float lengthFile = res.modifyList.Length;
        int progressSize = 0;
        foreach (string path in res.modifyList)
        {
			
            // Files finished in an earlier run count toward progress but are not fetched.
            if (InterruptionDownloadProgress > i)
            {
                ++i;
                progress = (float)i / lengthFile;
                updateProgress(Mathf.Min(progress, 0.99f));
                continue;
            }

            string[] tmp = path.Split('/');
            string name = tmp[tmp.Length - 1];
            string ext = Path.GetExtension(name);
			
            // Shows the 1-based file number over the total, e.g. "3/10" for the third of ten.
            var current = (i + 1) + "/" + lengthFile.ToString();
            totalFile.text = current;
            // Files with these extensions are counted but not fetched here, and neither the bar
            // nor the stored progress moves for them.
            if (ext == ".caf" || ext == ".ogg" || ext == ".ssax")
            {
                ++i;
                continue;
            }

            // onProgress gets the current file's own fraction each frame. With updateProgress as
            // the callback, the bar shows the current file and then jumps to the overall fraction
            // once the file is saved.
            WWW www = ApiClient.Instance.CreateWWW(path);
            while (!www.isDone)
            {
                if (onProgress != null)
                {
                    onProgress(www.progress);
                }
                yield return 0;
            }
            // Ends the whole run; the files before this one stay counted in
            // InterruptionDownloadProgress.
            if (www.error != null)
            {
                onError();
                yield break;
            }
            yield return www;
            progressSize += www.size;

            string savePath = basePath + name;
            File.WriteAllBytes(savePath, www.bytes);

            if (Path.GetExtension(name) == ".zip")
            {
                unzipping = true;
                ZipUtil.Unzip(savePath, basePath);
                while (unzipping)
                {
                    yield return null;
                }
                File.Delete(savePath);

                // After an archive, the run waits 2 s, releases input blocking, waits 1 s more and
                // hides every SimplePopup found in the scene.
                yield return new WaitForSeconds(2f);
                InputBlocker.Instance.ForceRelease();

                yield return new WaitForSeconds(1.0f);
                var popups = FindObjectsOfType<SimplePopup>();
                foreach (var popup in popups)
                {
                    popup.Hide();
                }
            }

            ++i;
            progress = (float)i / lengthFile;
            updateProgress(Mathf.Min(progress, 0.99f));
            InterruptionDownloadProgress = i;

            if (progressSize > ProgressSaveIntervalSize)
            {
                SaveManager.Save();
                progressSize = 0;

                while (!MemoryManager.Instance.HasEnoughStorage())
                {
                    yield return StartCoroutine(storageWarning());
                }
            }
        }

        MasterConnector.ClearCache();
        MessageManager.Reload();

        while (deleteThread.IsAlive)
        {
            yield return null;
        }

        InterruptionDownloadProgress = 0;
        InterruptionDownloadRev = 0;

        ResourceManager.Instance.Revision = (int)res.revision;
        SoundManager.Instance.LoadCue(CueSheet.SE);

        onFinish();

        SleepTimeManager.Instance.SystemSetting();
        GC.Collect();
    }

    /// <summary>
    /// Sets up the tutorial pick: the scene moves to FarAway while the tutorial story plays and
    /// returns to 0 when it ends. temporaryToggleObjects flip here and flip back in
    /// onFinishAnimation; foreverDisableObjects stay off.
    /// </summary>
    void initializeAsTutorial()
    {
        isSelectingChara = true;
        charaList.SetActive(true);

        temporaryToggleObjects.ForEach(o => { o.SetActive(!o.activeSelf); });
        foreverDisableObjects.ForEach(o => { o.SetActive(false); });

        titleText.text = titleTutorialText;
        charaListView.SetSizeDeltaY(ListViewHeight);

        transform.SetLocalPositionY(FarAway);

        TutorialManager.Instance.PlayADV(() =>
        {
            transform.SetLocalPositionY(0);
        });
    }
    
	/// <summary>
	/// Button handler: asks for confirmation and sends the shown character as the pick when Yes is
	/// chosen.
	/// </summary>
	public void Decide()
	{
        SoundManager.Instance.PlaySE(SE.ButtonTap);

        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle();
            popup.AddTopInformation(SelectConfirm, 24, HelpHintID.None, true);
            popup.AddButton(MessageID.ButtonLabelYes, sendSelectId, MessageID.ButtonLabelNo);
        }, PopUpAlphaType.Light);
	}
    	
	/// <summary>
	/// On success, the returned status and cards are applied, the gacha animation plays for the
	/// first returned card, then scenario ScenarioId, then onFinishAnimation with the animation
	/// object. The character's name is also sent as a FavoriteIdol tag.
	/// </summary>
	private void sendSelectId()
	{
		DownloadCharaPanel.Data chara = charaDetail.CurrentCharacter;
        var req = ApiClient.Instance.MakeRequest<NetworkModel.ResTutorialCharacterSelect>(
            new StringParam<int>("characterId", chara.CharacterId));
        req.OnSuccess += (res) =>
        {
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
            Player.Instance.AddCards(res.userCardList, false);
            SingleGachaAnimation.Play(res.userCardList[0].cardId, (obj) =>
            {
				TutorialManager.Instance.PlayADV(ScenarioId, () =>
				{
					onFinishAnimation(obj);
				});
            }, Rarity.Silver);

            string cv = CharacterMaster.GetByPK(chara.CharacterId).CharacterName;
            OneSignal.SendTag("FavoriteIdol", cv);
        };
		
        StartCoroutine(req.Connect());
		
	}
	
	/// <summary>
	/// If the download is still running, the flag is cleared, the toggled objects and normal title
	/// are restored and the animation object is destroyed. If the download already ended, the
	/// finish button's click runs to leave the scene.
	/// </summary>
	private void onFinishAnimation(GameObject obj)
	{
		if (isSelectingChara) {
		isSelectingChara = false;
			temporaryToggleObjects.ForEach(o => { o.SetActive(!o.activeSelf); });
            titleText.text = titleNormalText;	
            Destroy(obj); 
		} else {
		finishButton.onClick.Invoke();
		}
	}
}
