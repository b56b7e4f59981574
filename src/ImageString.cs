/*
 * Draws a number or short string as a row of child Images, one per character. Characters map to
 * sprites in one of two ways: Initialize(Type) looks sprites up by name in a set loaded once from
 * Resources, while initialize uses the inspector arrays on Awake or the first SetText. Both paths
 * set Width, Height and the spriteGetter delegate that SetText calls for each character. getImage
 * creates child slots on demand and reuses them, and StartNumberAnimation calls SetText once per
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ImageString : MonoBehaviour
{
    public enum Type
    {
        MyPageLevel,                    // マイページ: プレイヤーレベル
        MyPageInformation,              // マイページ: スタミナ、AP、リーダー効果
        LiveStageGauge,                 // ライブ: ゲージ
        LiveStageAchieve,               // ライブ: アチーヴメント
        LiveStageUnit,                  // ライブ: 組数
        LiveStageScoreBlue,             // ライブ: スコア水色
        LiveStageScore30,               // ライブ: スコアランク30以下
        LiveStageScore36,               // ライブ: スコアランク31~36
        LiveStageScore48,               // ライブ: スコアランク37~48
        LiveStageIntimateGray,          // ライブ: 親愛灰色
        LiveStageIntimatePink,          // ライブ: 親愛度ピンク
        PvpLimitTime,                   // ライブ: PvP制限時間
        PvpTopTimer,                    // ライブ: PvP_TOPタイマー
        PvpTopRecover,                  // ライブ: PvP_TOP Ap回復
        PvpTopReward,                   // ライブ: PvP_TOP 個人報酬
        PvpResultPink,                  // ライブ: PvPリザルト地名値表示(ピンク)
        PvpRank,                        // ライブ: PvPランキング順位
        NextNumberReslut                // ライブ: 次まで<number>結果表示
    }

    public enum Align
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Loaded once and shared by every ImageString that calls Initialize(Type).
    /// </summary>
    private static Sprite[] staticSprites;

    [SerializeField] private Align align;
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private CharSpritePair[] customSprites;
    [SerializeField] private float spaceSize;
    [Header("文字サイズ (0以下は未設定扱い)")]
    [Tooltip("どちらかが設定されていると片方は自動計算\n"
           + "共に0ならテクスチャサイズを使用")]
    [SerializeField] private Vector2 charSize;

    private List<Image> images = new List<Image>();
    /// <summary>
    /// Captured on the first aligned SetText, so later shifts are measured from the original spot
    /// instead of compounding.
    /// </summary>
    private float? defaultX;
    private Action<int, char> spriteGetter;
    private bool isInitialized;

    public float Width { get; set; }
    public float Height { get; set; }
    public List<Image> Images { get { return images; } }

    void Awake()
    {
        initialize();
    }

    private void initialize()
    {
        // Does nothing when the inspector array is empty, which leaves a getter set by
        // Initialize(Type) in place; otherwise runs only once.
        if (sprites == null || sprites.Length == 0 || isInitialized) { return; }

        // The first sprite's rect sizes every character slot.
        var spriteRect = sprites[0].rect;
        setSize(spriteRect);

        spriteGetter = (i, c) =>
        {
            // customSprites are searched first, so a pair can override a digit or supply a
            // non-digit character.
            if (customSprites != null)
            {
                var kvp = customSprites.FirstOrDefault(kvp_ => kvp_.Key == c);
                if (kvp != null)
                {
                    setSprite(i, kvp.Sprite);
                    return;
                }
            }

            var unicode = Convert.ToInt32(c);        // 変換
            var ten = Convert.ToInt32('0');
            // The index is the offset from '0': '7' gives 55 - 48 = 7, so element n draws digit n;
            // a character before '0' gives a negative index and the access throws.
            setSprite(i, sprites[unicode - ten]); // asciiコードで直接変換して利用
        };

        isInitialized = true;
    }

    public void Initialize(Type type)
    {
        if (staticSprites == null)
        {
            staticSprites = Resources.LoadAll<Sprite>("Images/number");
        }

        // The converter turns a character into a sprite name; for example, MyPageLevel maps '5' to
        // "mypage_lv_5". The '0' sprite's rect sizes every character, and First throws if no
        // loaded sprite has that name.
        var converter = getConverter(type);
        var zero = converter('0');
        var spriteRect = staticSprites.First(s => s.name == zero).rect;
        setSize(spriteRect);

        spriteGetter = (i, c) =>
        {
            // 画像名を作る
            var name = converter(c);

            // スプライト取得
            setSprite(i, staticSprites.First(s => s.name == name));
        };
    }

    public void SetText(object obj)
    {
        if (!isInitialized) { initialize(); }

        var text = obj.ToString();
        for (int i = 0; i < text.Length; i++)
        {
            // A space hides its slot but still takes up one character width, so the characters
            // after it keep their positions.
            if (text[i] == ' ') { getImage(i).gameObject.SetActive(false); continue; }
            spriteGetter(i, text[i]);
        }

        // Slots left over from a longer earlier text are hidden, not destroyed.
        for (int i = text.Length; i < images.Count; i++)
        {
            getImage(i).gameObject.SetActive(false);
        }

        if (align != Align.Left)
        {
            if (defaultX == null) { defaultX = transform.localPosition.x; }

            // Shifts the row left so the last character (Right) or the middle of the row (Center)
            // sits at the original X. For example, "123" with Width 20 and scale 1 moves 2 * 20 *
            // 0.5 = 20 units left when centered, or 40 when right-aligned.
            var scale = (align == Align.Center ? 0.5f : 1f) * transform.localScale.x;
            transform.SetLocalPositionX(defaultX.Value - (text.Length - 1) * Width * scale);
        }
    }

    private void setSprite(int i, Sprite s)
    {
        // Size is reapplied on every set, so a new Width or Height reaches the sizes of existing
        // slots, but not their positions.
        var image = getImage(i);

        image.gameObject.SetActive(true);
        image.sprite = s;
        image.rectTransform.SetSizeDeltaX(Width);
        image.rectTransform.SetSizeDeltaY(Height);
    }

    private Image getImage(int i)
    {
        // 画像オブジェクトが生成されていなければリストに格納する
        while (i >= images.Count)
        {
            var obj = new GameObject("char" + images.Count);
            obj.transform.SetParent(transform, false);
            obj.transform.SetLocalPositionX(images.Count * Width);

            var image = obj.AddComponent<Image>();
            images.Add(image);
        }

        return images[i];
    }

    public void StartNumberAnimation(int step, int from, int to, Action callback = null)
    {
        StartCoroutine(animation(step, from, to, callback));
    }

    private IEnumerator animation(int step, int from, int to, Action callback)
    {
        // Uses integer arithmetic: step 4 from 0 to 10 shows 2, 5, 7, 10 and ends on exactly to. A
        // step of 0 or less shows nothing and goes straight to the callback.
        int progress;
        for (int i = 1; i <= step; i++)
        {
            progress = from + (to - from) * i / step;
            SetText(progress);
            yield return null;
        }

        if (callback != null) callback();
    }

    private void setSize(Rect spriteRect)
    {
        // When both sides are 0 or less, the sprite's own size is used. Otherwise charSize.x wins
        // over charSize.y, and the other side keeps the sprite's aspect ratio: x 30 on a 20x40
        // sprite with spaceSize 2 gives Width 32 and Height 62.
        if (charSize.x <= 0 && charSize.y <= 0)
        {
            Width = spriteRect.width;
            Height = spriteRect.height;
        }
        else if (charSize.x > 0)
        {
            Width = charSize.x + spaceSize;
            Height = (charSize.x * spriteRect.height) / spriteRect.width + spaceSize;
        }
        else
        {
            Height = charSize.y + spaceSize;
            Width = (charSize.y * spriteRect.width) / spriteRect.height + spaceSize;
        }
    }

    private Func<char, string> getConverter(Type type)
    {
        // Each case builds a sprite name from the character; a Type value with no case throws
        // NotImplementedException.
        switch (type)
        {
            case Type.MyPageLevel:                  // マイページ: プレイヤーレベル
                return c => "mypage_lv_" + c;
            case Type.MyPageInformation:            // マイページ: スタミナ、AP、リーダー効果
                return c => "mypage_tex_" + (c == '+' ? "+" : "wh_" + c);
            case Type.LiveStageGauge:               // ライブ: ゲージ
                return c => "1_tex02_" + (c == '/' ? "bar" : c.ToString());
            case Type.LiveStageAchieve:             // ライブ: アチーヴメント
                return c => "1a_tex_" + c;
            case Type.LiveStageUnit:                // ライブ: 組数
                return c => "3_tex_" + c;
            case Type.LiveStageScoreBlue:           // ライブ: スコア水色
                return c => "4a_tex_" + c + "_30_bl";
            case Type.LiveStageScore30:             // ライブ: スコアランク30以下
                return c => "4a_tex_" + c + "_30";
            case Type.LiveStageScore36:             // ライブ: スコアランク31~36
                return c => "4a_tex_" + c + "_36";
            case Type.LiveStageScore48:             // ライブ: スコアランク37~48
                return c => "4a_tex_" + c + "_48";
            case Type.LiveStageIntimateGray:        // ライブ: 親愛灰色
                return c => "4c_tex_" + c + "_gr";
            case Type.LiveStageIntimatePink:        // ライブ: 親愛度ピンク
                return c => "4c_tex_" + c + "_pk";
            case Type.PvpLimitTime:                 // ライブ: PvP制限時間
                return c => "pvp_live_2_tex_" + c + "_wait";
            case Type.PvpTopTimer:                  // ライブ: PvP_TOPタイマー
                return c => "pvp_live_1_tex_" + c;
            case Type.PvpTopRecover:                // ライブ: PvP_TOP Ap回復
                return c => "pvp_live_1_tex_" + c + "_recover";
            case Type.PvpTopReward:                 // ライブ: PvP_TOP 個人報酬
                return c => "pvp_live_1_tex_" + c + "_pk";
            case Type.PvpResultPink:                // ライブ: PvPリザルト地名値表示(ピンク)
                return c => "pvp_live_4_tex_pk_" + c + "_l";
            case Type.PvpRank:                      // ライブ: PvPランキング順位
                return c => "1_tex02_" + c;
            case Type.NextNumberReslut:             // ライブ: 次まで<number>結果表示
                return c => "4b_tex_" + c + "_30_or";
            default: throw new NotImplementedException();
        }
    }
}

[Serializable]
public class CharSpritePair
{
    public char Key;
    public Sprite Sprite;
}
