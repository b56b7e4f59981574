/*
 * Carries a character's id, display level and tension, and looks up its CharacterMaster by
 * characterId on first access, then caches it.
 */
using Donuts;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// キャラクターのステータス情報
	/// </summary>
	public class IngCharacterBase
    {
        // キャラマスタ
        private CharacterMaster master;

        /// <summary>キャラクターID</summary>
        [JsonField]
        public long characterId { get; private set; }
        /// <summary>キャラの表示レベル/キャラの表示レベル</summary>
        [JsonField]
        public long ingLevel { get; private set; }
        /// <summary> テンション/テンション </summary>
        [JsonField]
        public long tension { get; private set; }
        // キャラマスタ
        public CharacterMaster Master
        {
            get
            {
				// A null lookup result is not cached, so the lookup is repeated on each access
				// until it finds a row.
				if (master == null)
				{
					master = CharacterMaster.GetByPK(characterId);
				}
                return master;
            }
        }
    }
}
