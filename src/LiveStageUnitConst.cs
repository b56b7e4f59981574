/// <summary>
/// Shared numbers for live stage units: default HP and attack, tension correction values, and
/// integer and float rate multipliers.
/// </summary>
public static class LiveStageUnitConst
{
    public const int DefaultHP = 350;
    public const int BaseTension = 200;		// パラメータテンションから軸ゲージを割り出すための補正値
    public const int TensionDivisor = 100;	// パラメータテンションから軸ゲージを割り出すための除算値
    public const int DefaultAtk = 150;		// 通常攻撃力     
    public const int DefaultAtkRate = 100;  // 通常攻撃力率
    public const int MatchTypeRate = 140;   //タイプ一致時の倍率
    public const float FriendLeaderSkillRate = 1.1f; //フレンドリーダースキル倍率
}
