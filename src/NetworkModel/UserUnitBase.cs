/*
 * Holds a unit's name and card slots from the server and answers questions about the filled slots.
 * ActiveList drops slots whose userCardId is not positive, and the totals, position lookups and
 * grid are built on it, while HasCard checks every slot. Slots are addressed by group and
 * position, both starting at 1, and the leader is group 1, position 1.
 */
using System.Linq;
using System.Collections.Generic;
using Donuts.Datas;
using Donuts.Common;

namespace NetworkModel
{
    /// <summary>
    /// 所持ユニットに関する情報（パーティに入っているカードの詳細も含む）
    /// </summary>
    public class UserUnitBase
    {
        /// <summary>
        /// ユニット名
        /// </summary>
        [JsonField]
        public string unitName { get; protected set; }

        /// <summary>
        /// ユニット内のカードリスト
        /// </summary>
        [JsonField]
        public UnitCard[] unitCardList { get; protected set; }

        /// <summary>
        /// 詰められたUnitCardList
        /// </summary>
        public IEnumerable<UnitCard> ActiveList
        {
            get
            {
                // This is a deferred query: each use re-filters the current unitCardList, so a
                // zero or negative userCardId marks an empty slot.
                return unitCardList.Where(c => c.userCardId > 0);
            }
        }

        /// <summary>
        /// 総HPの取得
        /// </summary>
        /// <returns>総HP</returns>
        public long GetTotalHP()
        {
            // Sums raw card HP without formation bonuses; an empty unit gives 0.
            return ActiveList.Sum(c => c.UserCard.hp);
        }

        /// <summary>
        /// 総Atkの取得
        /// </summary>
        /// <returns>総Atk</returns>
        public long GetTotalAtk()
        {
            return ActiveList.Sum(c => c.UserCard.atk);
        }

        /// <summary>
        /// 総Costの取得
        /// </summary>
        /// <returns>総Cost</returns>
        public long GetTotalCost()
        {
            return ActiveList.Sum(c => c.UserCard.Master.Cost);
        }

        /// <summary>
        /// 指定したグループと位置のカードを返す
        /// </summary>
        /// <param name="group">UnitCard.group</param>
        /// <param name="position">UnitCard.position</param>
        /// <returns>指定したグループと位置のカード、もしくはnull</returns>
        public UnitCard GetCardFromPosition(int group, int position)
        {
            // Returns the first match if two cards share a slot, or null when the slot is empty.
            return ActiveList.FirstOrDefault(c => c.group == group && c.position == position);
        }

        /// <summary>先頭グループ（グループ1）の指定位置のカード、もしくはnull</summary>
        public UnitCard GetCardFromPosition(int position)
        {
            return this.GetCardFromPosition(1, position);
        }

        /// <summary>リーダーのカードを返す</summary>
        /// <returns>リーダーのカード、もしくはnull</returns>
        public UnitCard GetLeader()
        {
            return this.GetCardFromPosition(1, 1);
        }

        /// <summary>
        /// セッションに保存した、一度外したカードが、そのユニットに入っているならば、セッションから削除
        /// </summary>
        /// <param name="key">チェックするセッションキー</param>
        public void RemoveFromSession(SessionKey key)
        {
            // A missing session value reads as 0, which no active card can match, so nothing is
            // deleted in that case.
            var id = Player.Instance.GetSession<long>(key, 0);

            if (this.ActiveList.Any(u => u.userCardId == id))
                Player.Instance.DeleteSession(key);
        }

        /// <summary>
        /// カードを含んでいるかを返す
        /// </summary>
        /// <param name="userCard">カード</param>
        /// <returns>含んでいればtrue</returns>
        public bool HasCard(UserCard userCard)
        {
            // Unlike the other lookups, this scans all slots, not just ActiveList.
            return this.unitCardList.Any(c => c.userCardId == userCard.userCardId);
        }

        /// <summary>
        /// cardIdを含んでいるかを返す
        /// </summary>
        /// <param name="cardId">カードのCardId</param>
        /// <returns>含んでいればtrue</returns>
        public bool HasCardId(long cardId)
        {
            return this.ActiveList.Any(c => c.Master.CardId == cardId);
        }

        /// <summary>
        /// グループ・位置順にUserCardを並べたリストを返す。空いている部分はnullになっている
        /// </summary>
        /// <returns>UserCardを並べたリスト</returns>
        public List<UserCard> GetUserCardList()
        {
            var list = new List<UserCard>();

            // Walks groups 1 to 3 and positions 1 to 3, so the list always has nine entries in
            // group-major order; for example, group 2, position 1 lands at index 3, and empty
            // slots hold null.
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 1; j <= 3; j++)
                {
                    var card = this.GetCardFromPosition(i, j);
                    list.Add(card == null ? null : card.UserCard);
                }
            }

            return list;
        }
    }
}
