/*
 * Builds a popup from prefab blocks appended in call order. Each Add method enqueues a task that
 * loads a block prefab, parents it under main, configures it and then advances the queue, so
 * blocks appear in the requested order even though loading is asynchronous. Initialization waits
 * one frame before queuing Show and starting the queue, so Add calls made before that frame passes
 * are queued ahead of Show. Framed text is placed inside a frame block, and every button goes into
 * one button group created on first use.
 */
using System;
using Donuts;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// ポップアップ内のイベントイベントでスクリプトコマンドを使用しない物。
/// 各コンポーネントパーツを複数個指定してセットする事でポップアップを生成。<para />
/// 1ポップアップにつき以下パーツの個数制限があります。<para />
/// - フレーム1個 (初回にAddTextイベント実行時に作成されます)<para />
/// - ボタン用のグループ1個 (初回にAddButtonイベント実行時に作成されます)
/// </summary>
public class LegoPopup : FlatPopup<LegoPopup>
{
    /// <summary>
    /// 文字列設定時のコンフィグ設定
    /// </summary>
    public class TextConfig
    {
        private const int DefaultFontSize = 24;

        private const float DefaultLineSpacing = 0.8f;

        /// <summary>
        /// テキスト設定時のコンフィグ
        /// </summary>
        /// <param name="size">文字列サイズ</param>
        /// <param name="lineSpacing">行間</param>
        /// <param name="textAnchor">テキスト配置</param>
        /// <param name="hasFrame">フレームありかなしか</param>
        public TextConfig(int size = DefaultFontSize, float lineSpacing = DefaultLineSpacing,
            TextAnchor textAnchor = TextAnchor.MiddleCenter, bool hasFrame = false)
        {
            FontSize = size;
            LineSpacing = lineSpacing;
            TextAnchor = textAnchor;
            HasFrame = hasFrame;
        }

        public int FontSize { get; private set; }

        public float LineSpacing { get; private set; }

        public TextAnchor TextAnchor { get; private set; }
        
        public bool HasFrame { get; private set; }
    }

    /// <summary>
    /// 現在扱っているフレームオブジェクト。
    /// 現在は1フレームしか使用しない制約があるので、そこから生成したオブジェクトを保持しておく変数。
    /// </summary>
    private GameObject frame;

    /// <summary>
    /// ボタンのグループオブジェクト。
    /// 現在は1個しか使用しない制約があるので、そこから生成したオブジェクトを保持しておく変数。
    /// </summary>
    private GameObject buttonGroup;

    /// <summary>
    /// ボタンのグループを作成したかどうか
    /// </summary>
    private bool isExistButtonGroup;
    
    /// <summary>
    /// 非同期処理を分割してタスク化して生成する仕組みを取る都合上、キューを作成。
    /// </summary>
    private TaskQueue task = new TaskQueue();


    protected override void initialize()
    {
        // 1フレーム後にポップアップ描写開始。
        StartCoroutine(GameUtility.WaitFrame(() =>
        {
            // Show is queued behind every block added before this point, so the popup opens after
            // those blocks.
            task.Enqueue(() => Show());
            task.Start();
        }, 1));

        setCloseButton(false);
    }

    /// <summary>
    /// パーツを作成する内部処理。
    /// </summary>
    private void addComponent(string name, Action<GameObject, Action> callback)
    {
        task.Enqueue(() => {
            // The prefab path is the block name under Popup/LegoBlocks; "Text" loads
            // Popup/LegoBlocks/Text.
            ResourceManager.Instance.InstantiatePrefab("Popup/LegoBlocks/" + name,
                (obj) => {
                    obj.transform.SetParent(main.transform, false);
                    // Each block's setup receives task.Next as its finish action, and that is how
                    // the queue moves on to the next block.
                    callback(obj, () => task.Next());
                });
        });
    }

    /// <summary>
    /// 文字列を追加。
    /// </summary>
    public void AddText(string text, TextConfig config = null)
    {
        // A null config falls back to 24-point size, 0.8 line spacing, centered alignment and no
        // frame.
        TextConfig textConfig = (config != null) ? config : new TextConfig();

        if (textConfig.HasFrame)
        {
            // A frame task is queued each time framed text is added, and frame then points to the
            // latest one, which the text task right after it uses.
            addComponent("Frame", (obj, onFinish) => { 
                frame = obj;
                onFinish();
            });
        }

        addComponent("Text", (obj, onFinish) => {
            Text comp = obj.GetComponent<Text>();
            comp.text = text;
            comp.alignment = textConfig.TextAnchor;
            comp.fontSize = textConfig.FontSize;
            comp.lineSpacing = textConfig.LineSpacing;

            if (textConfig.HasFrame)
            {
                // Moves the text from main into the frame created just before it in the queue.
                comp.transform.SetParent(frame.transform);
            }
            onFinish();
        });
    }

    /// <summary>
    /// 文字列を追加。
    /// </summary>
    public void AddText(MessageID messageId, TextConfig config = null)
    {
        AddText(MessageManager.GetMessage(messageId), config);
    }

    /// <summary>
    /// 指定したスプライトで画像を追加する。
    /// </summary>
    public void AddImage(Sprite image, Action onTap = null)
    {
        addComponent("Image", (obj, onFinish) => {
            Button button = obj.GetComponent<Button>();
            
            button.image.sprite = image;
            button.image.SetNativeSize();

            // Without onTap the Button component is disabled, and the listener also checks canTap
            // before doing anything.
            bool canTap = (onTap != null);
            button.enabled = canTap;

            button.onClick.AddListener(() => {
                if(canTap) {
                    onTap();
                    SoundManager.Instance.PlaySE(SE.ButtonTap);
                }
            });

            onFinish();
        });
    }

    /// <summary>
    /// ボタンを追加。
    /// </summary>
    /// <param name="label">ボタン名称</param>
    /// <param name="onTap">ボタン押下時の処理</param>
    /// <param name="tapSE">押下時なるSE</param>
    public void AddButton(string label = "OK", Action onTap = null, SE tapSE = SE.ButtonTap)
    {
        if(isExistButtonGroup == false)
        {
            addComponent("ButtonGroup", (group, onFinish) => {
                buttonGroup = group;
                onFinish();
            });
            // Set when the group task is enqueued rather than when it runs, so a second AddButton
            // before loading finishes does not queue a second group.
            isExistButtonGroup = true;
        }
        
        addComponent("Button", (obj, onFinish) => {
            Button button = obj.GetComponent<Button>();

            // ラベル設定
            button.GetComponentInChildren<Text>().text = label;

            // タップ時動作を登録。
            button.onClick.AddListener(() => {
                // Hide is called before onTap and before the sound plays.
                Hide();

                if (onTap != null) 
                {
                    onTap();
                }

                SoundManager.Instance.PlaySE(tapSE);
            });

            // SEによって、キャンセルボタンの設定を行う。
            button.transform.FindChild("Cancel").gameObject.SetActive(tapSE == SE.ButtonCancel);

            // This task runs after the group task in the queue, so buttonGroup is already assigned
            // here.
            obj.transform.SetParent(buttonGroup.transform);

            onFinish();
        });
    }

    /// <summary>
    /// ボタンを追加。
    /// </summary>
    /// <param name="label">ボタン名称</param>
    /// <param name="onTap">ボタン押下時の処理</param>
    /// <param name="tapSE">押下時なるSE</param>
    public void AddButton(MessageID label, Action onTap = null, SE tapSE = SE.ButtonTap)
    {
        AddButton(MessageManager.GetMessage(label), onTap, tapSE);
    }

    /// <summary>
    /// チェックボックス追加。
    /// </summary>
    public void AddToggle(bool defaultState, UnityAction<bool> onValueChanged)
    {
        addComponent("Toggle", (obj, onFinish) => {
            Toggle toggle = obj.GetComponent<Toggle>();
            toggle.isOn = defaultState;
            // isOn is set before the listener is added, so setting the default does not call
            // onValueChanged.
            toggle.onValueChanged.AddListener(onValueChanged);
            onFinish();
        });
    }
}
