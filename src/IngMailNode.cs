/*
 * Shows one in-game mail in a layout-group list. SetData fills the header, preview and body from
 * the mail record and restores its stored open state, and taps on the frame open or close the body
 * with chained fade and height tweens. Opening an unread mail first sends a read update through
 * connectMailSet and opens only once the server answers; the guard button sends the same request
 * with the toggled guard flag. The node's height lives in baseFrameLayout.preferredHeight, driven
 * by sizeTween and the nodeHeight slots. PrepareShowAnimation must run before PlayShowAnimation,
 * since it sets IsInMask and the frame tween's endpoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Network;


/// <summary>
/// INGメールの1ノード
/// </summary>
public class IngMailNode : LayoutGroupListNode<IngMailListData>
{
    /// <summary>
    /// 本文1行の幅
    /// </summary>
    public const float BodyTextSingleRowHeight = 24f;

    /// <summary>
    /// INGMail本文の固定Info大きさ
    /// </summary>
    public const float InfoTotoalHeight = 230f;

    /// <summary>
    /// 本文最大値
    /// </summary>
    private const int MaxPreStringLength = 38;

    /// <summary>
    /// レッスン時間のフォントサイズ
    /// </summary>
    private const int LessonTimeFontSize = 19;
    

    /// <summary>
    /// Receives ChangeContentHeight calls after opening or closing and UpdateMailStatus after a
    /// successful mail update.
    /// </summary>
    [SerializeField]
    private IngMailListManager listManager;

    /// <summary>
    /// Tapping it toggles the body; SetData renames it from the character id and the mail type.
    /// </summary>
    [SerializeField]
    private Button baseFrameButton;

    /// <summary>
    /// Its preferredHeight is the node's real height in the layout; setBaseLayoutHeight moves it
    /// with the tween and skipBodyShowAnimation snaps it.
    /// </summary>
    [SerializeField]
    private LayoutElement baseFrameLayout;

    /// <summary>
    /// サイズ変更アニメーション
    /// </summary>
    [SerializeField]
    private uTools.uTweenValue sizeTween;
    
    /// <summary>
    /// サイズ変更に応じた高さ
    /// </summary>
    [SerializeField]
    private float[] nodeHeight;

    /// <summary>
    /// Frameの位置調整
    /// </summary>
    [SerializeField]
    private Vector3 frameDefaultPos;

    /// <summary>
    /// Frameのアニメーション
    /// </summary>
    [SerializeField]
    private uTools.uTweenPosition framePosTween;

    /// <summary>
    /// 子の枠
    /// </summary>
    [SerializeField]
    private Image frame;

    /// <summary>
    /// スクロールのトランスフォーム
    /// </summary>
    [SerializeField]
    private RectTransform scrollRectTransform;

    /// <summary>
    /// ヘッダーに入る顔エリア
    /// </summary>
    [SerializeField]
    private RawImage charImage;

    /// <summary>
    /// 新規のマーク
    /// </summary>
    [SerializeField]
    private Image newMark;

    /// <summary>
    /// 保護ボタン
    /// </summary>
    [SerializeField]
    private Button guardButton;

    /// <summary>
    /// 保護確認表示
    /// </summary>
    [SerializeField]
    private Image guardIcon;

    /// <summary>
    /// 重要メールアイコン
    /// </summary>
    [SerializeField]
    private Image importantIcon;

    /// <summary>
    /// 保護のアイコン
    /// </summary>
    [SerializeField]
    private Sprite[] guardSprites;

    /// <summary>
    /// 特別メール用タグ
    /// </summary>
    [SerializeField]
    private Image tagImage;

    /// <summary>
    /// 特別メール用タグ sprite
    /// </summary>
    [SerializeField]
    private Sprite[] tagSprites;

    /// <summary>
    /// 詳細開閉確認
    /// </summary>
    [SerializeField]
    private Image openCheck;

    /// <summary>
    /// 詳細開閉確認
    /// </summary>
    [SerializeField]
    private uTools.uTweenAlpha openCheckAlphaTween;

    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    private Text title;

    /// <summary>
    /// 概要
    /// </summary>
    [SerializeField]
    private Text preBody;

    /// <summary>
    /// 概要アニメーション
    /// </summary>
    [SerializeField]
    private uTools.uTweenAlpha preBodyTween;

    /// <summary>
    /// 受信時間
    /// </summary>
    [SerializeField]
    private Text recieveTime;

    /// <summary>
    /// 本文のベース
    /// </summary>
    [SerializeField]
    private RectTransform bodyBase;

    /// <summary>
    /// Bodyが膨らんで見えるの軽減
    /// </summary>
    [SerializeField]
    uTools.uTweenAlpha bodyAlphaTween;

    /// <summary>
    /// 文章部分
    /// </summary>
    [SerializeField]
    private Text body;

    /// <summary>
    /// プロフィールボタン
    /// </summary>
    [SerializeField]
    private Button profileButton;

    /// <summary>
    /// レッスン日
    /// </summary>
    [SerializeField]
    private Text lessonDate;

    /// <summary>
    /// ライブボタン
    /// </summary>
    [SerializeField]
    private Button liveButton;

    /// <summary>
    /// 現在のデータ
    /// </summary>
    private IngMailListData data;

    /// <summary>
    /// ガードボタン状態管理
    /// </summary>
    private bool isGurad;
    /// <summary>
    /// マスクの中かどうか
    /// </summary>
    public bool IsInMask { get; private set; }
    /// <summary>
    /// フェードアウトの設定
    /// </summary>
    private CanvasRendererFadeConfig fadeOutConfig;

    /// <summary>
    /// 子のCanvasRenderer
    /// </summary>
    List<CanvasRenderer> renders = new List<CanvasRenderer>();

    /// <summary>
    /// Runs once. It collects the CanvasRenderer of each object from GetChildren(true) for FadeOut
    /// and ResetAlpha, then wires the buttons. The frame handler has three cases: an unread, closed
    /// mail sends a read update and opens only in its success callback; a read, closed mail opens
    /// at once; an open mail closes.
    /// </summary>
    private void Start()
    {
        foreach(var o in this.GetChildren(true))
        {
            var c = o.GetComponent<CanvasRenderer>();
            if(c != null)
            {
                renders.Add(c);
            }
        }
        fadeOutConfig = new CanvasRendererFadeConfig(1.0f, 0f, 0.5f, this, null);
        baseFrameButton.AddTapSE();
        baseFrameButton.onClick.AddListener(() =>
        {
            if(data.ResData.unread && !data.IsShowBody)
            {
                connectMailSet(true, () =>
                {
                    showBody();
                });
            }
            else if(!data.IsShowBody)
            {
                showBody();
            }
            else
            {
                hideBody();
            }
        });
        guardButton.AddTapSE();
        guardButton.onClick.AddListener(() =>
        {

            // The flag flips before the request so connectMailSet sends the new guard value.
            // setRead stays false, so an unread mail is still sent as unread.
            isGurad = !isGurad;
            connectMailSet();
        });
        profileButton.AddTapSE();
        profileButton.onClick.AddListener(() =>
        {
            CharacterDetailLoadParameter parameter = new CharacterDetailLoadParameter(data.ResData.characterId);
            SceneManager.Instance.LoadScene(Scene.CharacterDetail, parameter, false, true);
        });
        liveButton.AddTapSE();
        liveButton.onClick.AddListener(() =>
        {
            SceneManager.Instance.LoadScene(Scene.LiveSelect);
        });
        UnityAnalytics.SetButtons(new Button[] { baseFrameButton, profileButton, liveButton });
    }

    /// <summary>
    /// Binds a mail to this node, which the manager reuses for other rows. The icon name pads the
    /// character id to three digits, so character 7 loads mail_icon_007.png. Header and body info
    /// are set before showBody or hideBody because setBodyInfo writes the open height those use.
    /// The stored IsShowBody state is then restored without animation.
    /// </summary>
    public override void SetData(IngMailListData data)
    {
        this.data = data;

        string id = "MailNode" + data.ResData.characterId;
        baseFrameButton.name = id + ((IngMailListManager.MailType)data.ResData.type).ToString();
        profileButton.name = id + "Profile";
        liveButton.name = id + "Live";
        ResourceManager.Instance.LoadTexture(string.Format("mail_icon_{0:D3}.png", data.ResData.characterId), (t) =>
        {
            charImage.texture = t;
        }, 1f);
        setHeaderInfo(data.ResData);
        setBodyInfo(data.ResData);

        if(data.IsShowBody)
        {
            showBody(true);
        }
        else
        {
            hideBody(true);
        }
    }

    /// <summary>
    /// ヘッダー部分の表示を更新
    /// </summary>
    /// <param name="listData"></param>
    private void setHeaderInfo(IngMail listData)
    {
        title.text = listData.subject;
        newMark.gameObject.SetActive(listData.unread);
        recieveTime.text = GameUtility.UnixTimetoDateString((int)listData.recieveTime, "M/d HH:mm");
        // guardSprites slot 0 is the unguarded icon and slot 1 the guarded one.
        guardIcon.sprite = !listData.guard ? guardSprites[0] : guardSprites[1];

        var type = (IngMailListManager.MailType)listData.type;
        importantIcon.gameObject.SetActive(type.IsImportantMail());

        // isGurad is reseeded from the record on each bind, so a toggle made on a previously bound
        // mail does not carry over.
        isGurad = listData.guard;
        // Only SelfishMode and TensionMax mails show a tag. tagSprites is indexed by the enum's
        // integer value, so the array must reach those indices.
        bool isTagSpriteActive = type == IngMailListManager.MailType.SelfishMode || type == IngMailListManager.MailType.TensionMax;
        tagImage.gameObject.SetActive(isTagSpriteActive);
        if (isTagSpriteActive)
            tagImage.sprite = tagSprites[(int)type];

        // The preview strips newlines and keeps at most 38 characters, adding "..." at that cap: a
        // 50-character body shows its first 38 plus "...", while a 20-character body shows whole.
        string editBody = listData.body.Replace("\n", string.Empty);
        int length = Mathf.Min(MaxPreStringLength, editBody.Length);
        string shortBody = editBody.Substring(0, length);
        if (shortBody.Length >= MaxPreStringLength)
            shortBody += "...";

        preBody.text = shortBody;
    }

    /// <summary>
    /// 本文部分の表示を更新
    /// </summary>
    /// <param name="listData"></param>
    private void setBodyInfo(IngMail listData)
    {
        body.text = listData.body;

        // Only SelfishMode mails show the lesson box, which is lessonDate's parent. It holds the
        // start day on one line and "HH:mm-HH:mm" below in a size-19 rich-text tag.
        var isLessonTourMail = (listData.type == (int)IngMailListManager.MailType.SelfishMode);

        lessonDate.transform.parent.gameObject.SetActive(isLessonTourMail);


        if(isLessonTourMail)
        {
            string date = GameUtility.UnixTimetoDateString((int)listData.selfishStartTime, "M/d");
            string startTime = GameUtility.UnixTimetoDateString((int)listData.selfishStartTime, "HH:mm");
            string endTime = GameUtility.UnixTimetoDateString((int)listData.selfishEndTime, "HH:mm");

            lessonDate.text = date + "\n<size=" + LessonTimeFontSize + ">" + startTime + "-" + endTime + "</size>";
        }

        // The live button appears only for LiveAdd mails.
        liveButton.gameObject.SetActive(listData.type == (int)IngMailListManager.MailType.LiveAdd);

        // 本文の高さ調整、ツアーによって変更
        int rowNum = 1 + listData.body.CountChar("\n");
        // The open height is the row count times 24 plus the fixed 230: a body with two newlines
        // has 3 rows and opens to 302. Only the Open slot is rewritten on each bind; the Close
        // slot keeps its inspector value.
        nodeHeight[(int)SizeID.Open] = rowNum * BodyTextSingleRowHeight + InfoTotoalHeight;
    }

    /// <summary>
    /// 本文を表示状態にする
    /// </summary>
    private void showBody(bool isSkipAnimation = false)
    {
        // The flag is stored on the data so a later SetData restores the open state. resetAction
        // drops callbacks and coroutines from an earlier open or close, and the node is snapped to
        // its closed look so the animation starts from there.
        data.IsShowBody = true;
        resetAction();
        skipBodyShowAnimation(false);
        listManager.ChangeContentHeight();

        if (isSkipAnimation == true)
        {       
            // タブを移動してメールを再度開く場合は、トゥイーンをスキップして終了
            skipBodyShowAnimation();
            return;
        }

        // On the animated path the check mark and preview fade out, and the height tweens from the
        // Close slot to the Open slot. The body is activated and faded in only when that tween
        // finishes.
        openCheckAlphaTween.FadeOut(() =>
        {
            openCheck.gameObject.SetActive(false);
        });

        preBodyTween.FadeOut(() =>
        {
            preBody.gameObject.SetActive(false);
        });
        sizeTween.SetValueAndPlay(nodeHeight[(int)SizeID.Close], nodeHeight[(int)SizeID.Open], () =>
        {
            bodyBase.gameObject.SetActive(true);
            bodyAlphaTween.FadeIn();
            
        });

        // Copies sizeTween.value into baseFrameLayout frame by frame so the layout follows the
        // tween.
        StartCoroutine(setBaseLayoutHeight());

    }

    /// <summary>
    /// 本文を非表示状態にする
    /// </summary>
    private void hideBody(bool isSkipAnimation = false)
    {
        // This mirrors showBody but starts from the snapped open look. The skip path calls
        // ChangeContentHeight before snapping to the closed look.
        data.IsShowBody = false;
        resetAction();
        skipBodyShowAnimation();

        if (isSkipAnimation == true)
        {
            // タブを移動してメールを再度開く場合は、トゥイーンをスキップして終了
            listManager.ChangeContentHeight();
            skipBodyShowAnimation(false);
            return;
        }

        // Added after resetAction, so listeners from earlier actions are already gone. The body
        // fades out first; only then does the height tween from Open to Close while the preview
        // and check mark fade back in.
        sizeTween.onFinished.AddListener(listManager.ChangeContentHeight);
        bodyAlphaTween.FadeOut(() =>
        {
            bodyBase.gameObject.SetActive(false);
            sizeTween.SetValueAndPlay(nodeHeight[(int)SizeID.Open], nodeHeight[(int)SizeID.Close], listManager.ChangeContentHeight);
            StartCoroutine(setBaseLayoutHeight(false));

            preBody.gameObject.SetActive(true);
            preBodyTween.FadeIn();

            openCheck.gameObject.SetActive(true);
            openCheckAlphaTween.FadeIn();
        });
    }

    /// <summary>
    /// アニメーションが重複しないようにリセット
    /// </summary>
    private void resetAction()
    {
        // Clearing onFinished listeners keeps a callback from an interrupted open or close, such
        // as reactivating the body, from firing after the opposite action starts.
        // StopAllCoroutines ends setBaseLayoutHeight and also any request coroutine that
        // connectMailSet started on this node.
        sizeTween.onFinished.RemoveAllListeners();
        bodyAlphaTween.onFinished.RemoveAllListeners();
        preBodyTween.onFinished.RemoveAllListeners();
        openCheckAlphaTween.onFinished.RemoveAllListeners();

        StopAllCoroutines();
    }

    /// <summary>
    /// スキップ時にアニメーションがへんに見えないようにする
    /// </summary>
    /// <param name="isShowBody"></param>
    private void skipBodyShowAnimation(bool isShowBody = true)
    {
        // Snaps the body, preview, check mark and layout height to the end state of opening (true)
        // or closing (false): body and preview swap visibility, alphas go to 1 or 0, and the
        // height takes the Open or Close slot.
        bodyBase.gameObject.SetActive(isShowBody);
        preBody.gameObject.SetActive(!isShowBody);
        openCheck.gameObject.SetActive(!isShowBody);
        bodyAlphaTween.alpha = isShowBody ? 1 : 0;
        preBodyTween.alpha = isShowBody ? 0 : 1;
        baseFrameLayout.preferredHeight = isShowBody ? nodeHeight[(int)SizeID.Open] : nodeHeight[(int)SizeID.Close];
        openCheckAlphaTween.alpha = isShowBody ? 0 : 1;
    }

    /// <summary>
    /// サイズ変更の完了状態で停止しない為
    /// </summary>
    /// <param name="isShow"></param>
    /// <returns></returns>
    private IEnumerator setBaseLayoutHeight(bool isShow = true)
    {
        // Waits one frame so the tween has begun before its value is read. When opening with the
        // layout below the Open height, or closing with it above the Close height, it copies
        // sizeTween.value into the layout each frame. StopAllCoroutines in resetAction ends it.
        yield return null;
        var targetSize = isShow ? nodeHeight[(int)SizeID.Open] : nodeHeight[(int)SizeID.Close];
        var showCondition = isShow && baseFrameLayout.preferredHeight < targetSize;
        var hideCondition = isShow == false && baseFrameLayout.preferredHeight > targetSize;

        while (showCondition || hideCondition)
        {
            baseFrameLayout.preferredHeight = sizeTween.value;
            yield return null;
        }

        baseFrameLayout.preferredHeight = targetSize;
    }

    /// <summary>
    /// 既読処理を発行する
    /// </summary>
    /// <param name="setRead"></param>
    private void connectMailSet(bool setRead = false, System.Action callback = null)
    {
        // unread goes out as 0 when setRead is asked or the mail is already read, and as 1
        // otherwise: opening an unread mail sends 0, while toggling guard on an unread mail sends
        // 1. guard mirrors isGurad.
        var connect = ApiClient.Instance
            .MakeRequest<ResIngMailSet>(
                new StringParam<long>("mailId", data.ResData.mailId),
                new StringParam<long>("unread", setRead == true || data.ResData.unread == false ? 0 : 1),
                new StringParam<long>("guard", isGurad == false ? 0 : 1)
            );

        // On success the guard icon follows the local flag and the new mark follows the first mail
        // in the reply. The list manager then records the status before the caller's callback
        // runs.
        connect.OnSuccess += (res) =>
        {
            guardIcon.sprite = guardSprites[!isGurad ? 0 : 1];
            newMark.gameObject.SetActive(res.mailList[0].unread);

            listManager.UpdateMailStatus(data.ResData.mailId, isGurad, setRead);
            callback?.Invoke();

        };

        StartCoroutine(connect.Connect());
    }
    /// <summary>
    /// 演出の準備
    /// </summary>
    public void PrepareShowAnimation()
    {
        // The button image's local y plus the scroll rect height decides IsInMask: y -300 in an
        // 800-high view gives 500, which counts as in the mask, while y -900 gives -100, which
        // does not. For nodes in the mask the frame is moved down by that value, and the position
        // tween is set to bring it back to frameDefaultPos.
        var rectTransform = baseFrameButton.image.rectTransform;
        float value = rectTransform.localPosition.y + scrollRectTransform.sizeDelta.y;
        IsInMask = value >= 0;
        frame.transform.SetLocalPosition(frameDefaultPos.x, frameDefaultPos.y);
        if(IsInMask)
        {
            framePosTween.from = new Vector3(frameDefaultPos.x, -1 * value, frameDefaultPos.z);
            framePosTween.to = frameDefaultPos;
            frame.transform.SetLocalPositionY(frame.transform.localPosition.y + (-1 * value));
        }

    }

    /// <summary>
    /// 演出開始
    /// </summary>
    public void PlayShowAnimation(float delay = 0)
    {
        // Does nothing for nodes outside the mask or inactive nodes. The delay is set on the tween
        // before the replay so nodes can start at different times.
        if (!IsInMask || !gameObject.activeSelf) return;
        framePosTween.delay = delay;
        framePosTween.Replay(uTools.PlayDirection.Forward);
    }

    /// <summary>
    /// フェードアウトの開始
    /// </summary>
    public void FadeOut()
    {
        // Inactive child renderers drop to alpha 0 at once, so they stay hidden if reactivated
        // before ResetAlpha. Active ones fade with fadeOutConfig.
        if (!gameObject.activeSelf) return;
        for (int i = 0; i < renders.Count; i++)
        {
            if (!renders[i].gameObject.activeSelf)
            {
                renders[i].SetAlpha(0.0f);
            }
            else
            {
                renders[i].FadeAlpha(fadeOutConfig);
            }
        }
    }

    /// <summary>
    /// 表示するノードのアルファを初期化
    /// </summary>
    public void ResetAlpha()
    {
        // Undoes FadeOut, including the instant zeroes on inactive renderers.
        for(int i = 0; i < renders.Count; i++)
        {
            renders[i].SetAlpha(1.0f);
        }
    }
}
