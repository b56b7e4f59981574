/*
 * Adds a character id to the ornament limit data and caches the matching CharacterMaster.
 * ChangeCharacterID sets a flag, so the next read of CharacterMaster reloads it for the new id.
 */
using Donuts;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ユーザーのオーナメント所持情報
	/// </summary>
	public class UserOrnament : OrnamentLimitInfomarion
	{
		// キャラクターマスタ
		private CharacterMaster characterMaster;
		// キャラクターIDが変更されフラグ
		private bool isChangeCharacterId = false;

		//--------------------------------------------------
		// テーブルマスタ
		//--------------------------------------------------
		/// <summary>キャラクターID</summary>
		[JsonField]
		public long characterId { get; private set; }
		/// <summary>キャラクターマスタ</summary>
		public CharacterMaster CharacterMaster
		{
			get
			{
				// The flag is cleared only when a reload happens. Several ChangeCharacterID calls
				// before one read cost a single lookup, for the last id set.
				if (characterMaster == null || isChangeCharacterId)
				{
					characterMaster = CharacterMaster.GetByPK(characterId);
					isChangeCharacterId = false;
				}
				return characterMaster;
			}
		}

		/// <summary>
		/// 保有しているオーナメントのマスタを変更
		/// </summary>
		/// <param name="characterId">キャラID</param>
		public void ChangeCharacterID(long characterId)
		{
			isChangeCharacterId = true;
			this.characterId = characterId;
		}
	}
}
