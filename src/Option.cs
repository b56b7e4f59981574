/*
 * Holds the user's game, sound, live stage and notification settings and persists them as one JSON
 * string under the option save key. Load builds and saves defaults on first run and otherwise
 * parses the stored JSON. Save re-serializes the whole object, and Clone copies each sub-object's
 * properties into a fresh instance. Enum choices are stored as plain ints in GameOption.
 */
using Donuts.Datas;

public class Option {

    public enum TextSpeed {
        Slow,
        Normal,
        Fast,
    }

    /// <summary>
    /// Its values are stored as ints in GameOption.AutoSellStoryBattle and AutoSellGacha.
    /// </summary>
    public enum AutoSellRarity {
        Off = 0,
        Bronze,
        SilverOrUnder
    }

    public enum AutoSellRemoveTarget {
        LessonCard = 0,
        Off
    }

    public enum AutoLockRarity {
        Off = 0,        // 一切考慮しない
        GoldOrOver = 1,   // レア、金、完凸レアのみロック
    }

    /// <summary>
    /// The default for every volume, on the 0 to 1 scale.
    /// </summary>
    public const float InitialVolume = 0.5f;

    /// <summary>
    /// Fills every sub-object so that none is null before Load sets or parses values.
    /// </summary>
    public Option() {
        Game = new GameOption();
        Sound = new SoundOption();
        LiveStage = new LiveStageOption();
        Notification = new NotificationOption();
    }

    [JsonField]
    public GameOption Game { get; set; }

    [JsonField]
    public SoundOption Sound { get; set; }

    [JsonField]
    public LiveStageOption LiveStage { get; set; }

    /// <summary>
    /// プッシュ通知ON/OFF
    /// </summary>
    [JsonField]
    public NotificationOption Notification { get; set; }

    /// <summary>
    /// 初回ロード
    /// </summary>
    public static Option Load() {
        // On first run there is no stored option key, so defaults are built and saved at once,
        // which sends later calls down the parse path.
        if (!SaveManager.HasKey(SaveKey.option)) {
            var option = new Option();
            // Enums are stored as ints: Fast is 2, while Off and LessonCard are 0. AutoLockTarget
            // is left at 0, which is Off.
            option.Game.TextSpeed = (int)TextSpeed.Fast;
            option.Game.AutoSellStoryBattle = (int)AutoSellRarity.Off;
            option.Game.AutoSellGacha = (int)AutoSellRarity.Off;
            option.Game.AutoSellRemoveTarget = (int)AutoSellRemoveTarget.LessonCard;
            // Resets every volume to 0.5, including LiveStage.Volume, which its constructor left
            // at 0.
            option.Sound.InitializeVolume();
            option.LiveStage.InitializeVolume();
            option.LiveStage.SkillEffect = true;
            option.Notification.Recovery = true;
            option.Notification.Request = true;
            option.Notification.Greeting = true;
            option.Notification.Gacha = true;
            option.Notification.FreeCoinLimit = true;

            option.Save();
            return option;
        }

        // Parses the stored JSON into a new Option.
        return Json.Parse<Option>(SaveManager.GetString(SaveKey.option, string.Empty));
    }

    public void Save() {
        SaveManager.SetString(SaveKey.option, Json.Stringify(this));
    }

    /// <summary>
    /// The copy gets its own sub-objects, so setting a property on it leaves this instance
    /// unchanged.
    /// </summary>
    public Option Clone() {
        var option = new Option();
        Copier.CopyProperty(Game, option.Game);
        Copier.CopyProperty(Sound, option.Sound);
        Copier.CopyProperty(LiveStage, option.LiveStage);
        Copier.CopyProperty(Notification, option.Notification);
        return option;
    }
}

public class GameOption {

    public GameOption() { }

    /// <summary>
    /// Unlike the other GameOption properties, it has no JsonField attribute.
    /// </summary>
    public string UserName { get; set; }

    /// <summary>
    /// テキスト表示スピード
    /// </summary>
    [JsonField]
    public int TextSpeed { get; set; }

    /// <summary>
    /// オート売却自動レアリティ(ストーリーバトル)設定
    /// リストの値
    /// <see cref="Option.AutoSellRarity"/>
    /// </summary>
    [JsonField]
    public int AutoSellStoryBattle { get; set; }

    /// <summary>
    /// オート売却自動レアリティ(ガチャ)設定
    /// リストの値
    /// <see cref="Option.AutoSellRarity"/>
    /// </summary>
    [JsonField]
    public int AutoSellGacha { get; set; }

    /// <summary>
    /// オート売却時の素材キャラの種類設定
    /// リストの値
    /// <see cref="Option.AutoSellRemoveTarget"/>
    /// </summary>
    [JsonField]
    public int AutoSellRemoveTarget { get; set; }

    /// <summary>
    /// オートロック時の対象レアリティ設定
    /// リストの値
    /// <see cref="Option.AutoLockRarity"/>
    /// </summary>
    [JsonField]
    public int AutoLockTarget { get; set; }
}

public class SoundOption {

    public SoundOption() { }

    /// <summary>
    /// BGM音量
    /// </summary>
    [JsonField]
    public float BgmVolume { get; set; }

    /// <summary>
    /// SE音量
    /// </summary>
    [JsonField]
    public float SEVolume { get; set; }

    /// <summary>
    /// Voice音量
    /// </summary>
    [JsonField]
    public float VoiceVolume { get; set; }

    public void InitializeVolume() {
        BgmVolume = Option.InitialVolume;
        SEVolume = Option.InitialVolume;
        VoiceVolume = Option.InitialVolume;
    }
}

public class LiveStageOption {

    public LiveStageOption() {
        // Passing false keeps Volume at its current value, which is 0 for a new object, while the
        // other three volumes become 0.5.
        initializeVolume(false);
        SkillEffect = true;
    }

    /// <summary>
    /// BGM音量
    /// </summary>
    [JsonField]
    public float Volume { get; set; }

    /// <summary>
    /// SE音量
    /// </summary>
    [JsonField]
    public float SEVolume { get; set; }

    /// <summary>
    /// タップSE音量
    /// </summary>
    [JsonField]
    public float TapSEVolume { get; set; }

    /// <summary>
    /// タップSEタイプ
    /// </summary>
    [JsonField]
    public int TapSEType { get; set; }

    /// <summary>
    /// Voice音量
    /// </summary>
    [JsonField]
    public float VoiceVolume { get; set; }

    /// <summary>
    /// ノーツ判定調整
    /// 単位はms
    /// </summary>
    [JsonField]
    public int Calibration { get; set; }

    /// <summary>
    /// コンセントレーション(スキル)の演出表示
    /// </summary>
    [JsonField]
    public bool SkillEffect { get; set; }

    private void initializeVolume(bool isResetVolume = true) {
        // With isResetVolume false, Volume is left as it is; the public InitializeVolume passes
        // true, so Volume is reset as well.
        Volume = !isResetVolume ? Volume : Option.InitialVolume;
        SEVolume = Option.InitialVolume;
        TapSEVolume = Option.InitialVolume;
        VoiceVolume = Option.InitialVolume;
    }

    public void InitializeVolume() {
        initializeVolume();
    }
}

public class NotificationOption {

    public NotificationOption() {
        // Only these two start true. PrivateLesson, Request, Greeting and Gacha start false, and
        // Load turns on Request, Greeting and Gacha for a new user.
        Recovery = true;
        FreeCoinLimit = true;
    }

    /// <summary>
    /// 体力回復
    /// </summary>
    [JsonField]
    public bool Recovery { get; set; }

    /// <summary>
    /// レッスンバー無料回数回復
    /// </summary>
    [JsonField]
    public bool FreeCoinLimit { get; set; }

    /// <summary>
    /// アイドル活動
    /// </summary>
    public bool PrivateLesson { get; set; }

    /// <summary>
    /// 活動依頼
    /// </summary>
    public bool Request { get; set; }

    /// <summary>
    /// 挨拶
    /// </summary>
    public bool Greeting { get; set; }

    /// <summary>
    /// ガチャ券回復
    /// </summary>
    public bool Gacha { get; set; }
}
