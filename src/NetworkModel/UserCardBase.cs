/*
 * Holds a user card's id, HP and attack from the server, lazily looks up its CardMaster, and
 * derives boosted stats and level progress. GetHP and GetAtk scale the raw values by the
 * character's formation bonus percentage, which they reach through Master.
 */
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// ユーザーのカードのステータスのみを保持するクラス
    /// </summary>
    public class UserCardBase
    {
        /// <summary>
        /// 持っているカードの情報（マスターID）
        /// </summary>
        [JsonField]
        public long cardId { get; protected set; }

        /// <summary>
        /// 持っているカードの情報（HP）
        /// </summary>
        [JsonField]
        public long hp { get; protected set; }

        /// <summary>
        /// 持っているカードの情報（ATK）
        /// </summary>
        [JsonField]
        public long atk { get; protected set; }

        /// <summary>
        /// マスタデータ
        /// </summary>
        private CardMaster master;

        /// <summary>
        /// マスタ情報
        /// </summary>
        public CardMaster Master
        {
            get
            {
                // A null result is not cached, so the lookup repeats on each access until a row is
                // found; ClearMasterCache forces a fresh lookup.
                if (this.master == null)
                    this.master = CardMaster.GetByPK(this.cardId);
                return this.master;
            }
        }

        /// <summary> マスター情報のキャッシュをクリアする </summary>
        public void ClearMasterCache()
        {
            this.master = null;
        }

        /// <summary>ヒットポイントのゲッター</summary>
        /// <param name="useIngEffect">アイング編成効果込みで取得するか</param>
        public long GetHP(bool useIngEffect)
        {
            if (!useIngEffect)
                return this.hp;

            // Integer math truncates: hp 1000 with a 15 percent bonus gives 1000 * 115 / 100 =
            // 1150, and hp 999 gives 1148.
            return this.hp * (100 + this.Master.CharacterMaster.IngEffect.HP) / 100;
        }

        /// <summary>アタックのゲッター</summary>
        /// <param name="useIngEffect">アイング編成効果込みで取得するか</param>
        public long GetAtk(bool useIngEffect)
        {
            if (!useIngEffect)
                return this.atk;

            return this.atk * (100 + this.Master.CharacterMaster.IngEffect.Atk) / 100;

        }

        /// <summary>
        /// レベルマックス時は1、そうでないときはレベルアップまでの進行度を0〜1で返す
        /// </summary>
        public static float GetExpProgress(long level, long levelMax, long exp, long rarityId)
        {
            if (level == levelMax)
                return 1f;

            // The next level's row gives the cumulative exp at that level and the step cost; for
            // example, AccumulateExp 300, NecessaryExp 100 and exp 250 give (250 - 200) / 100 =
            // 0.5.
            var master = CardLevelMaster.GetByPK(level + 1, rarityId);

            //（現在経験値-現在レベルまでの累積経験値）/ レベルアップに必要な経験値
            return (float)(exp - (master.AccumulateExp - master.NecessaryExp)) / (float)master.NecessaryExp;
        }
    }
}
