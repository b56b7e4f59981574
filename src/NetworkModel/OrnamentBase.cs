using Donuts.Network;
using Donuts.Datas;
using LZ4;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// オーナメント情報の基底クラス
    /// </summary>
    public class OrnamentBase
    {
        /// <summary> オーナメントID </summary>
        [JsonField]
        public long ornamentId { get; private set; }

        /// <summary> ユーザーのオーナメントID </summary>
        [JsonField]
        public long userOrnamentId { get; private set; }

        /// <summary> マスタデータ </summary>
        IngOrnamentMaster master;

        /// <summary> マスタ情報 </summary>
        public IngOrnamentMaster Master
        {
            get
            {
                // The master is looked up once and cached; a null result is looked up again on the
                // next access.
                if (this.master == null)
                    this.master = IngOrnamentMaster.GetByPK(this.ornamentId);
                return this.master;
            }
        }

    }

    /// <summary>
    /// 装備・アンロック情報
    /// </summary>
    public class OrnamentLimitInfomarion : OrnamentBase
    {
        /// <summary> 装備されている数 </summary>
        [JsonField]
        public long equipmentCount { get; private set; }

        /// <summary> 装備場所 </summary>
        [JsonField]
        public long slotPosition { get; private set; }


        /// <summary>
        /// 情報の更新
        /// </summary>
        public void UpdateData(long equipmentCount, long slotPosition)
        {
            // Sets the values on the client only, so this copy can differ from the server until
            // the next response.
            this.equipmentCount = equipmentCount;
            this.slotPosition = slotPosition;
        }
    }
}
