/*
 * Wraps a Spine SkeletonAnimation for the game's characters. It plays and reserves animations on
 * tracks and turns Spine end and custom events into one-shot end callbacks and event callbacks. It
 * also derives playback speed from BPM and builds skeleton data at runtime from loaded text and
 * texture files. The loading chain always starts in createAtlasAsset: page textures are loaded
 * through a TaskQueue, then skeleton JSON is combined with separately loaded event and motion JSON
 * and wrapped in a SkeletonDataAsset. CreateAnimMixCustomFromResource then swaps in a skin taken
 * from a second skeleton. SetAtlasRegionAttacher hooks rebuilds so that listed slots take regions
 * from another atlas.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using Donuts.Datas.MiniJSON;
using System;
using System.Collections.Generic;

public class SpineController : MonoBehaviour {
    /// <summary>
    /// 指定したtrackに紐付くスロット情報を新しいものに置き換えるテーブル
    /// </summary>
    public class SlotRegionPair {
        /// <summary>
        /// One entry for atlasRegionAttacherApply: the slot to find on the rendered skeleton and
        /// the atlas region name to put in it.
        /// </summary>
        public SlotRegionPair(string slot, string region) {
            Slot = slot;
            Region = region;
        }
        /// <summary> スロット名 </summary>
        public string Slot { get; private set; }
        /// <summary> 新しいスロット情報 </summary>
        public string Region { get; private set; }
    }

    /// <summary>AnimationController 状態.</summary>
    public enum Track
    {
        Main = 0,
        Hair = 1,
        Mouth = 2,
    }
    /// <summary>変換テーブル構造体</summary>
    private struct customSkinPair {
        public string sourceAttachmentPath;
        public string targetSlot;
        public string targetAttachment;
    }

    /// <summary>1分(60秒)の定義.</summary>
    private const float OneMinutesTime = 60f;
    /// <summary>キャラの1モーションの基準時間（0.5秒）.</summary>
    private const float OneBeatMotionTime = 0.5f;

    [SerializeField] private SkeletonAnimation spineSkelton = null;
    [SerializeField] private SkeletonRenderer skeletonRenderer = null;
    [SerializeField] private Shader shaderSkeleton = null;
    private MeshRenderer meshRender = null;
    /// <summary>
    /// Shared by both SetAnimAndReserve overloads and changeAnimation. A later call overwrites it,
    /// so a pending changeAnimation plays the newest name.
    /// </summary>
    private string reserveAnimName = null;
    private Bone headBone = null;
    private AtlasAsset atlasRegionAttacherAtlasAsset = null;
    private SlotRegionPair[] atlasRegionAttacherAttachments = null;

    /// <summary>
    /// Holds a single one-shot end handler. SetAnim and the two-argument SetAnimAndReserve assign
    /// to it, replacing anything added through OnAnimationEnd, and OnEndEvent clears it after
    /// calling it.
    /// </summary>
    private event Action onAnimationEnd = null;
    private event Action<int, string> onEventCallback = null;


    /// <summary>キャラクターアニメーション終了時のイベント.</summary>
    public event Action OnAnimationEnd {
        add {
            this.onAnimationEnd += value;
        }
        remove {
            this.onAnimationEnd -= value;
        }
    }

    /// <summary>キャラクターが呼んだイベントの戻り .</summary>
    public event Action<int, string> OnEventCallback {
        add {
            this.onEventCallback += value;
        }
        remove {
            this.onEventCallback -= value;
        }
    }

    /// <summary>キャラクターのスプライト(頭)のワールド座標を取得.</summary>
    public Vector2 HeadBonePosition {
        get {
            // The "head" bone is looked up once and cached for later reads.
            if(headBone == null) {
                headBone = spineSkelton.skeleton.FindBone("head");
            }

            // Bone world coordinates plus this object's local position. SpineParticleController
            // uses this to follow the head.
            return new Vector2(headBone.WorldX + this.transform.localPosition.x,
                headBone.WorldY + this.transform.localPosition.y);
        }
    }

    readonly string JsonFileExtResources = ".json";
    readonly string AtlasFileExtResources = ".atlas";
    readonly string JsonFileExtAssetBundle = ".json.txt";
    readonly string AtlasFileExtAssetBundle = ".atlas.txt";

    /// <summary>
    /// Kept apart from the live timeScale so UnPause can restore the BPM speed after Pause sets it
    /// to 0.
    /// </summary>
    private float animTimeScale = 1.0f;

    /// <summary>関節キャラを再生成する(初期化).</summary>
    /// <param name="animName">モーションの名前</param>
    public void InitializeChar(string animName, float bpm = 120f) {
        // Each call adds another subscription to the Spine state's End and Event.
        spineSkelton.AnimationState.End += OnEndEvent;
        spineSkelton.AnimationState.Event += onEvent;

        //モーション開始、リストに登録
        SetAnim(animName);

        //キャラの再生速度をbpmから計算
        SetTimeScaleFromBPM(bpm);
    }

    /// <summary>アニメーションの再生.</summary>
    /// <param name="animName">モーションの名前</param>
    /// <param name="trackNo">再生時のトラック番号</param>
    /// <param name="loopFlag">ループさせるか.</param>
    /// <param name="callback">アニメーション終了時に呼ぶコールバック</param>
    public void SetAnim(string animName, int trackNo = (int)Track.Main, bool loopFlag = true, Action callback = null) {
        spineSkelton.AnimationState.SetAnimation(trackNo, animName, loopFlag);
        // This is an assignment, not an addition, so passing null clears any pending end handler.
        this.onAnimationEnd = callback;
    }

    /// <summary>
    /// 任意のアニメーション再生完了時に、指定の再生時間経過後、別のアニメーションに切り替える。
    /// </summary>
    /// <param name="playAnimName">メインで再生するアニメーション名</param>
    /// <param name="reserveAnimName">待機時間経過後に実行するアニメーション名</param>
    /// <param name="time">切り替えまでの待機時間</param>
    /// <param name="isFlip">行動の左右判定</param>
    /// <param name="trackNo">アニメーションの優先度</param>
    public void SetAnimAndReserve(string playAnimName, string reserveAnimName, float time, bool isFlip = false, int trackNo = (int)Track.Main) {
        // The first animation loops until changeAnimation swaps in the reserved one on the same
        // track after time seconds.
        spineSkelton.AnimationState.SetAnimation(trackNo, playAnimName, true);

        this.reserveAnimName = reserveAnimName;
        SetFlipX(isFlip);
        // WaitForSeconds inside changeAnimation follows Unity's Time.timeScale, not the skeleton's
        // timeScale.
        StartCoroutine(changeAnimation(time, trackNo));
    }

    /// <summary>
    /// ミスなどを発生したときのキャラクター再生.
    /// </summary>
    /// <param name="animName">モーションの名前</param>
    /// <param name="resreveAnimName">並列再生するモーション名</param>
    public void SetAnimAndReserve(string playAnimName, string reserveAnimName) {
        // Plays once on the Main track. The end handler set below starts the reserved loop with no
        // extra wait.
        spineSkelton.AnimationState.SetAnimation((int)Track.Main, playAnimName, false);

        this.reserveAnimName = reserveAnimName;
        onAnimationEnd = delegate () {
            StartCoroutine(this.changeAnimation(0f));
        };
    }


    /// <summary>指定した時間待機してから、指定したアニメーションをループ再生する.</summary>
    /// <returns>The animation.</returns>
    /// <param name="waitTime">待機時間.</param>
    private IEnumerator changeAnimation(float waitTime, int trackNo = (int)Track.Main) {
        yield return(new WaitForSeconds(waitTime));

        spineSkelton.AnimationState.SetAnimation(trackNo, reserveAnimName, true);
    }

    /// <summary>Clears the anim tracks.</summary>
    /// <param name="trackNo">トラック番号.</param>
    public void ClearTrack(int trackNo) {
        spineSkelton.AnimationState.ClearTrack(trackNo);
    }

    /// <summary>Sets the mix.</summary>
    /// <param name="fromName">モーションの名前(変更前).</param>
    /// <param name="toName">モーションの名前(変更後).</param>
    /// <param name="duration">モーション切替の時間.</param>
    public void SetMix(string fromName, string toName, float duration) {
        spineSkelton.AnimationState.Data.SetMix(fromName, toName, duration);
    }

    /// <summary>再生予約の解除.</summary>
    public void CancelReserveAnim() {
        // Stops every coroutine on this component. In this class that means any pending
        // changeAnimation, so its reserved animation never plays.
        StopAllCoroutines();
    }

    /// <summary>Raises the end event event.</summary>
    public void OnEndEvent(Spine.AnimationState state, int trackIndex) {
        // Cleared after calling, so each handler runs at most once per registration.
        if(onAnimationEnd != null) {
            onAnimationEnd();
            onAnimationEnd = null;
        }
    }

    /// <summary>Raises the event event.</summary>
    public void onEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        // Events with no string are ignored.
        if(string.IsNullOrEmpty(e.String)) {
            return;
        }

        // A nonzero int is treated as a track number: the named animation plays once on that
        // track. Because of this, an event can never target track 0 this way. Int 0 instead
        // forwards the track and string to OnEventCallback.
        if(e.Int != 0) {
            spineSkelton.AnimationState.SetAnimation(e.Int, e.String, false);
        } else {
            if(onEventCallback != null) {
                onEventCallback(trackIndex, e.String);
            }
        }
    }

    /// <summary>Pause this instance.</summary>
    public void Pause() {
        spineSkelton.timeScale = 0f;
    }

    /// <summary>Unps the ause.</summary>
    public void UnPause() {
        spineSkelton.timeScale = animTimeScale;
    }

    /// <summary>Sets the flip x.</summary>
    /// <param name="isFlip">反転するか.</param>
    public void SetFlipX(bool isFlip) {
        spineSkelton.skeleton.FlipX = isFlip;
    }

    /// <summary>キャラのスピードをbpmから計算してセットする.</summary>
    /// <param name="bpm">Beats per minute.</param>
    public void SetTimeScaleFromBPM(float bpm) {
        //キャラのモーションのスピードを設定
        animTimeScale = bpm / OneMinutesTime * OneBeatMotionTime;
        spineSkelton.timeScale = animTimeScale;
    }

    public void SetLayer(OrderInLayer layer) {
        if(meshRender == null) {
            // The MeshRenderer is fetched once and cached.
            meshRender = spineSkelton.GetComponent<MeshRenderer>();
        }
        //描画するレイヤーを変更
        meshRender.sortingOrder = (int)layer;
    }

    /// <summary>
    /// Loads an atlas text, creates a material for each page texture and passes the finished
    /// AtlasAsset to callback once every page has loaded.
    /// </summary>
    private void createAtlasAsset(string atlasFileName, Action<AtlasAsset> callback) {
        ResourceManager.Instance.LoadText(atlasFileName, (string atlasText) => {
            var pageFiles = new List<string>();
            AtlasAsset atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();

            var queue = new TaskQueue();

            atlasAsset.SetText = atlasText;

            // find the atlas page file names
            atlasText = atlasText.Replace("\r", string.Empty);
            string[] lines = atlasText.Split('\n');
            // Each page name is the line after a blank line. For "\npage1.png\n..." that gives
            // "page1". Stopping at Length − 1 means a blank last line adds nothing.
            for(int i = 0; i < lines.Length - 1; i++) {
                if(lines[i].Trim() == string.Empty) {
                    pageFiles.Add(System.IO.Path.GetFileNameWithoutExtension(lines[i + 1].Trim()));
                }
            }
            atlasAsset.materials = new Material[pageFiles.Count];

            for(int i = 0; i < pageFiles.Count; i++) {
                // A per-iteration copy, because the for variable is shared by all closures.
                // Without it, every callback would see the final index.
                int matNo = i;

                // The texture loaded is the page name plus ".enc". Each load callback calls
                // queue.Next to move on to the next page.
                queue.EnqueueLoadTexture(pageFiles[matNo] + ".enc", (Texture2D tex) => {
                    var material = new Material(shaderSkeleton);
                    material.mainTexture = tex;
                    // The texture is named after its page so spine-unity can pair each material
                    // with its atlas page by texture name.
                    material.mainTexture.name = pageFiles[matNo];

                    atlasAsset.materials[matNo] = material;
                    queue.Next();
                });
            }

            // Queued after all page loads, so callback receives a fully filled materials array.
            queue.Enqueue(() => {
                callback(atlasAsset);
            });

            queue.Start();
        });
    }

    /// <summary> spineのデータアセットを作成する. </summary>
    /// <param name="textJson">jsonテキスト.</param>
    /// <param name="atlasAsset">AltasAssetデータ.</param>
    /// <param name="scale">スケール.</param>
    private SkeletonDataAsset CreateDataAsset(string textJson, AtlasAsset atlasAsset, float scale) {
        // Wraps JSON text and one atlas into skeleton data, with empty mix tables and a default
        // mix of 0.2 seconds.
        SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        skeletonDataAsset.atlasAssets = new AtlasAsset[1];
        skeletonDataAsset.atlasAssets[0] = atlasAsset;
        skeletonDataAsset.skeletonJsonText = textJson;
        skeletonDataAsset.fromAnimation = new string[0];
        skeletonDataAsset.toAnimation = new string[0];
        skeletonDataAsset.duration = new float[0];
        skeletonDataAsset.defaultMix = 0.2f;

        // The given scale is multiplied by 0.01, so scale 1 gives 0.01.
        skeletonDataAsset.scale = scale * 0.01f;
        return skeletonDataAsset;
    }

    /// <summary>Creates the custom skin.</summary>
    /// <returns>Skinインスタンス.</returns>
    /// <param name="skeletonSrc">スケルトンデータの元.</param>
    /// <param name="skinName">実装するスキン名のキー.</param>
    /// <param name="skeleton">Skeletonインスタンス</param>
    private Skin createCustomSkin(SkeletonDataAsset skeletonSrc, string skinName, Skeleton skeleton) {

        //json解析処理
        var skeletonDic = Json.Deserialize(skeletonSrc.skeletonJsonText) as Dictionary<string, object>;
        foreach(var loopData in skeletonDic) {

            if(loopData.Key == "skins") {
                var skinsDict = (Dictionary<string, object>)skeletonDic[loopData.Key];
                foreach(var loopSkinData in skinsDict) {

                    if(loopSkinData.Key == skinName) {

                        //スキン変換テーブル作成
                        List<customSkinPair> table = createSkinPairList((Dictionary<string, object>)skinsDict[loopSkinData.Key], skinName);

                        //スキンコンポーネントに登録
                        var newSkin = new Skin("CustomSkin");
                        for(int i = 0; i < table.Count; ++i) {
                            // 元テキスト内に存在するモーション情報を取得.
                            // (３行下で解説) 元のtextJson内に記載されている、モーションメッシュ情報を渡す。
                            Spine.Attachment sourceAttachment = SpineAttachment.GetAttachment(table[i].sourceAttachmentPath, skeletonSrc);

                            // Skinにアタッチを追加.
                            // 対象Skin内に対し、指定スロットへアタッチメントを追加する。
                            newSkin.AddAttachment(skeleton.FindSlotIndex(table[i].targetSlot),
                                                  table[i].targetAttachment, sourceAttachment);
                        }

                        // Skin追加処理終了
                        table.Clear();
                        return newSkin;
                    }
                }
            }
        }

        // 無かったらNull.
        return null;
    }

    /// <summary>
    /// Flattens one skin's slot-to-attachments map into rows. Example: skin "00", slot "arm",
    /// attachment "arm_a" gives source path "00/arm/arm_a", target slot "arm" and attachment
    /// "arm_a".
    /// </summary>
    private List<customSkinPair> createSkinPairList(Dictionary<string, object> srcAttachDict, string skinName) {

        List<customSkinPair> table = new List<customSkinPair>();

        foreach(var setData in srcAttachDict) {
            foreach(var atachData in ((Dictionary<string, object>)srcAttachDict[setData.Key])) {

                customSkinPair add = new customSkinPair();
                add.sourceAttachmentPath = skinName + '/' + setData.Key + '/' + atachData.Key;
                add.targetSlot = setData.Key;
                add.targetAttachment = atachData.Key;

                table.Add(add);
            }
        }

        return table;
    }

    /// <summary>SkeletonDataを作成する.</summary>
    /// <param name="jsonName">jsonファイル名</param>
    /// <param name="atlasName">Atlasファイル名</param>
    /// <param name="scale">拡大率</param>
    /// <param name="callback">コールバック</param>
    private void createSkeletonDataAssetFromResource(string jsonName, string atlasName, float scale, Action<SkeletonDataAsset> callback) {
        // The atlas is loaded first, then the JSON, and only then is the data asset built.
        createAtlasAsset(atlasName, (AtlasAsset atlasAsset) => {
            var queue = new TaskQueue();

            string textJson = null;
            queue.EnqueueLoadText(jsonName, (string str) => textJson = str);

            queue.Enqueue(() => {
                callback(CreateDataAsset(textJson, atlasAsset, scale));
            });

            queue.Start();
        });
    }

    /// <summary>
    /// Loads "spineMotion_" + animName + ".enc" and adds its parsed JSON under animName.
    /// Dictionary.Add throws if an animation of that name is already present.
    /// </summary>
    private void motionLoadAndAddDictionary(TaskQueue queue, Dictionary<string, object> dict, string animName) {
        queue.EnqueueLoadText("spineMotion_" + animName + ".enc", (string textAnim) => {
            var animDict = Json.Deserialize(textAnim) as Dictionary<string, object>;
            dict.Add(animName, animDict);
        });
    }

    /// <summary>SkeletonDataを作成する.</summary>
    /// <param name="spineName">Spine名</param>
    /// <param name="scale">Scale.</param>
    /// <param name="animName">追加するアニメーションのキー名.</param>
    /// <param name="callback">コールバック</param>
    private void createAnimMixSkeletonDataFromResource(string spineName, float scale, string[] animNameTables, Action<SkeletonDataAsset> callback) {
        string atlasName = spineName + ".atlas.enc";
        string jsonName = spineName + ".json.enc";
        // One event file name is used for every skeleton built by this method.
        string eventName = "spineEevent.enc";

        createAtlasAsset(atlasName, (AtlasAsset atlasAsset) => {
            var queue = new TaskQueue();

            string textJson = null;
            string textEvent = null;
            queue.EnqueueLoadText(jsonName, (string str) => textJson = str);
            queue.EnqueueLoadText(eventName, (string str) => textEvent = str);

            // This step runs after both texts have loaded. Loaded events are added under "events";
            // Add throws if the skeleton JSON already has that key.
            queue.Enqueue(() => {
                var jsonDict = Json.Deserialize(textJson) as Dictionary<string, object>;
                if(textEvent != null) {
                    jsonDict.Add("events", Json.Deserialize(textEvent));
                }
                var animationDict = (Dictionary<string, object>)jsonDict["animations"];

                // These loads are queued while this step is running, so they run after it. The
                // final build step is queued behind them and therefore sees every merged motion.
                for(int i = 0; i < animNameTables.Length; i++) {
                    motionLoadAndAddDictionary(queue, animationDict, animNameTables[i]);
                }

                queue.Enqueue(() => {
                    // The merged dictionary is serialized back to text because CreateDataAsset
                    // takes JSON text.
                    callback(CreateDataAsset(Json.Serialize(jsonDict), atlasAsset, scale));
                });
                // Advances the queue from this step into the motion loads just queued.
                queue.Next();
            });

            queue.Start();
        });
    }

    /// <summary>SkeletonDataを作成する.</summary>
    /// <param name="spineName">Spine名</param>
    /// <param name="customName">カスタムスキンの名前</param>
    /// <param name="scale">scale.倍率（例:0.01=1%）</param>
    /// <param name="animName">追加するアニメーションのキー名.</param>
    /// <param name="callback">コールバック</param>
    public void CreateAnimMixCustomFromResource(string spineName, string customName, float scale, string[] animNameTables, Action callback) {
        // Builds the main data with merged motions and initializes the displayed skeleton with it.
        // It then loads a second skeleton named customName and replaces the current skin with one
        // built from that skeleton's skin of the same name. callback runs only after both stages
        // finish.
        createAnimMixSkeletonDataFromResource(spineName,
                                              scale,
                                              animNameTables,
                                              (SkeletonDataAsset skeletonDataAsset) => {

                                                  // 表示しているSkeletonにアタッチして初期化.
                                                  spineSkelton.skeletonDataAsset = skeletonDataAsset;
                                                  // "00" is both the skin the skeleton starts with and
                                                  // the key createCustomSkin looks up in the custom
                                                  // data.
                                                  spineSkelton.initialSkinName = "00";
                                                  spineSkelton.Initialize(true);

                                                  string atlasName = customName + ".atlas.enc";
                                                  string jsonName = customName + ".json.enc";

                                                  createSkeletonDataAssetFromResource(jsonName,
                                                      atlasName,
                                                      scale,
                                                      (SkeletonDataAsset skeletonSrc) => {
                                                          var skeleton = skeletonRenderer.skeleton;

                                                          // カスタムスキン作成.
                                                          var replacementSkin = createCustomSkin(skeletonSrc,
                                                              spineSkelton.initialSkinName,
                                                              skeleton);

                                                          // 現在のスキンを上書き.
                                                          skeleton.SetSkin(replacementSkin);

                                                          if(callback != null) {
                                                              callback();
                                                          }
                                                      });
                                              });
    }

    /// <summary>
    /// SkeletonRenderer用カスタム機能。
    /// 表示前に対象となるスロットの画像を変更する。
    /// </summary>
    /// <param name="skeletonRenderer">SkeletonをRender描画するコンポーネント。（もはやココの為だけに存在する人）</param>
    private void atlasRegionAttacherApply(SkeletonRenderer skeletonRenderer) {
        // Runs on each rebuild of the renderer and puts a region attachment from the stored atlas
        // into each listed slot.
        var atlas = atlasRegionAttacherAtlasAsset.GetAtlas();
        var attachmentLoader = new AtlasAttachmentLoader(new Atlas[] { atlas });
        float m_Drawn_skeletonRendererScale = skeletonRenderer.skeletonDataAsset.scale;
        foreach(SlotRegionPair pair in atlasRegionAttacherAttachments) {
            // アタッチメントを生成する
            // 新しいregionを割り当てると同時に、自分の製作時に指定した対象スロットで上書き
            RegionAttachment attachment = attachmentLoader.NewRegionAttachment(null, pair.Region, pair.Region);

            // The region's original pixel size is scaled by the data scale. Example: 200 × 0.01 =
            // 2 units.
            attachment.Width = attachment.RegionOriginalWidth * m_Drawn_skeletonRendererScale;
            attachment.Height = attachment.RegionOriginalHeight * m_Drawn_skeletonRendererScale;
            attachment.SetColor(Color.white);
            // Recomputes the attachment's offsets after its size changes.
            attachment.UpdateOffset();

            Slot runtimeSlot = skeletonRenderer.skeleton.FindSlot(pair.Slot);
            // Set straight on the slot, this overrides what the skin supplies for that slot.
            runtimeSlot.Attachment = attachment;
        }
    }

    /// <summary>
    /// 画像変更情報をSkeletonRenderer用カスタム機能に対してセットする。
    /// </summary>
    /// <param name="atlasFileName">変更する画像</param>
    /// <param name="atlasRegionAttacherAttachments">変更対象テーブル</param>
    public void SetAtlasRegionAttacher(string atlasFileName, SlotRegionPair[] atlasRegionAttacherAttachments) {

        // The atlas field is filled only once the asynchronous load finishes, while the table and
        // the rebuild hook below are set at once. Each call adds another OnRebuild subscription.
        createAtlasAsset(atlasFileName,
                         (AtlasAsset atlasAsset) => { this.atlasRegionAttacherAtlasAsset = atlasAsset; });

        this.atlasRegionAttacherAttachments = atlasRegionAttacherAttachments;

        // リビルドコールバック登録
        skeletonRenderer.OnRebuild += atlasRegionAttacherApply;
    }
}
