/// <summary>
/// BGMを利用するシーンによって定義の書き方が違います。
/// 固定のシーン名を利用している場合は、固定で利用できるように、e_bgm_名のような形式で定義してください。
/// e_bgm_titleがあればAudioManager.SetBgmでsceneNameを指定しなくても、呼び出された時点の
/// シーン名の文字列が後ろに付加されてリソースに指定されるので、そのシーンでランダムでBGMを付加したい時などは
/// AudioManager.SetBgmでsceneNameを指定する事で間接的に変更する事が出来ます。
/// </summary>
public enum BgmID
{
	None,

	Title, // タイトル用
	MyPage, // マイページ

	UserBattle, // ユーザバトルlegend
	PvP, // PvP
	PvPRareBoss, // PvPレアボス
	PerforMatch,
    PerforMatchBattle,
    NextNumberLiveOffVocal,
    Credit,

	//JACK
	Jack,
	JackUser,
	JackBoss
}
