using System.Collections.Generic;
using UnityEngine;

public class AdvPage {
    #region Enum Definition
    /// <summary>
    /// 演出エフェクトのタイプ
    /// </summary>
    public enum EffectType {
        None,
        FlashYellow,    // 黄色の点滅
        FlashWhite,     // 白の点滅
        Shake,          // 振動
        CrossFade,      // 中クロスフェード
        SlideOut,       // 中座へスライド
        BlackOut,       // 中黒スクリーンが上から降りてくる
        BlackIn,        // 中黒スクリーンが上へ捨てられる
        SlideInBlack,   // 中座へスライド→黒クロスフェード
        SlideOutBlack,  // 黒クロスフェード→中座へスライド
        WhiteOut,       // 中白スクリーンが上から降りてくる
        WhiteIn,        // 中白スクリーンが上へ捨てられる
        FadeIn,         // フェードイン
        FadeOut,        // フェードアウト
        FlashRed,       // 赤の点滅
        FilterGray,     // フィルタ：グレースケール
        FilterSepia,    // フィルタ：セピア
    }

    /// <summary>
    /// 立ち絵のフレーム
    /// </summary>
    public enum ItemPosition {
        Left    = -283,
        Center  = 0,
        Right   = 283,
        /// <summary>
        /// 284 lies just past Right's offset and marks the item as hidden rather than a position.
        /// </summary>
        None    = 284,  // 非表示にするための値
    }

    /// <summary>
    /// テキストフレームの種類
    /// </summary>
    public enum TextFrame {
        /// <summary>
        /// None (-1) means the frame is left unchanged; the real frame kinds start at 0.
        /// </summary>
        None = -1,
        WindowOpen,    // ウィンドウが開く
        NoNameWindow,  // 名前無しウィンドウになる
        WindowClose    // ウィンドウが閉じる
    }

    public class SpotlightRect {
        public float Left = 0;
        public float Right = 0;
        public float Bottom = 0;
        public float Top = 0;
        /// <summary>
        /// One shared instance: changing its fields through one page changes them for every page
        /// still using the default.
        /// </summary>
        public static SpotlightRect Default = new SpotlightRect();
    }

    #endregion

    /// <summary>
    /// ポジションの位置座標変更
    /// 実行順番は、すべてのスピーカーの後に全立ち絵位置
    /// {キャラクターの番地,位置}の辞書をＮ件リストに
    /// </summary>
    public List<Dictionary<string, string>> Position = new List<Dictionary<string, string>>();

    /// <summary>
    /// 立ち絵の出現パターン
    /// </summary>
    public List<int> Active = new List<int>();

    /// <summary>
    /// 背景画像、呼ばなかったら現在と同じ背景
    /// </summary>
    public string Background;

    /// <summary>
    /// 背景色の変更、呼ばなかったら現在と同じ色
    /// </summary>
    public Color? BackColor = null;

    /// <summary>
    /// 選択肢、N件のKeyValuePair <選択肢イベント,選択肢テキスト>
    /// </summary>
    public List<KeyValuePair<string, string>> Choice = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// 指定したシナリオのフラグを立てる
    /// </summary>
    public string Start;

    /// <summary>
    /// 指定したシナリオのフラグを折る、途中で終了する
    /// </summary>
    public string End;

    /// <summary>
    /// 画面のエフェクト
    /// </summary>
    public EffectType Effect = EffectType.None;

    /// <summary>
    /// 画面のエフェクトに対応するアニメーション名
    /// </summary>
    public string EffectFileName;

    /// <summary>
    /// フレーム、ウィンドウの開く閉じるなど
    /// </summary>
    public TextFrame Frame = TextFrame.None;

    /// <summary>
    /// 背景にアイテムを表示、表示する場合はKeyValuePair <アイテムの名前, 表示位置座標の変更>
    /// </summary>
    public KeyValuePair<string, ItemPosition> Item;

    /// <summary>
    /// ムービー再生
    /// </summary>
    public string Movie;

    /// <summary>
    /// BGM再生、再生しなかったら現在の値を引きずる
    /// </summary>
    public string Music;

    /// <summary>
    /// 演出用タイトル
    /// </summary>
    public List<string> Title = new List<string>();

    /// <summary>
    /// 効果音再生、すり抜け処理の為、ボイスの次に実行
    /// </summary>
    public KeyValuePair<string, string> SoundEffect;

    /// <summary>
    /// 演出用サブタイトル
    /// </summary>
    public List<string> SubTitle = new List<string>();

    /// <summary>
    /// ボイス再生
    /// </summary>
    public string Voice;

    /// <summary>
    /// アクティブスピーカーとして表示する、表示しない場合は、文字列の NULL を入力
    /// </summary>
    public string SpeakerName;

    /// <summary>
    /// セリフを表示、テキストボックスにN件表示
    /// </summary>
    public string Text;

    /// <summary>
    /// 指定されたフレームだけ、時間進行を止める
    /// </summary>
    public int WaitFrame = 0;

    /// <summary>
    /// スポットライトのパラメータ
    /// </summary>
    public SpotlightRect Spotlight = SpotlightRect.Default;

    /// <summary>
    /// &amp;&amp; binds tighter than ||. Any title counts, but subtitles count only if they are not
    /// the single " " placeholder.
    /// </summary>
    public bool HasTitle { get { return Title.Count > 0 || SubTitle.Count > 0 && (SubTitle.Count != 1 || SubTitle[0] != " "); } }

    /// <summary>
    /// ウェイトを設定
    /// ただしすでに設定されているほうが優先
    /// </summary>
    public void SetWaitFrame(int frame) {
        // 0 means unset. The first non-zero wait wins, later calls are ignored, and passing 0
        // changes nothing.
        if (WaitFrame == 0) WaitFrame = frame;
    }
}
