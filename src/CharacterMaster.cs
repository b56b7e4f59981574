/*
 * Holds one character's profile record and builds image file names from its ids. The standing
 * illustration reuses CardMaster's name format with CharaNormalImageId. IngEffect returns a
 * per-character effect object from a static dictionary that every instance shares, keyed by
 * CharacterId.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// CharacterMaster
/// </summary>
public class CharacterMaster : MasterBase<CharacterMaster>
{
	public int CharacterId { get; private set; }
	public string CharacterName { get; private set; }
	public int CharaNormalImageId { get; private set; }
	public int CharaCostumeImageId { get; private set; }
	public string Nickname { get; private set; }
	public string FirstName { get; private set; }
	public string SortName { get; private set; }
	public int Age { get; private set; }
	public int Height { get; private set; }
	public int Weight { get; private set; }
	public int Bust { get; private set; }
	public int Waist { get; private set; }
	public int Hips { get; private set; }
	public string Cup { get; private set; }
	public int BirthMonth { get; private set; }
	public int Birthday { get; private set; }
	public int Constellation { get; private set; }
	public int BloodType { get; private set; }
	public string SpecialAbility { get; private set; }
	public string Favorite { get; private set; }
	public string Affiliation { get; private set; }
	public string Cv { get; private set; }
	public int EpisodeSortId { get; private set; }
	public int SegmentId { get; private set; }
	public string EnglishName { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static CharacterMaster GetByPK(params long[] values)
	{
		// Only values[0] is read; the method returns null when no CharacterId matches.
		return MasterBase<CharacterMaster>.Load().FirstOrDefault(d => d.CharacterId == values[0]);
	}

	public string GetNormalStandingIllustFileName()
	{
		return CardMaster.GetStandUpIllustFileName(CharaNormalImageId);
	}

	/// <summary>
	/// 顔アイコンの画像ファイル名を返す
	/// </summary>
	/// <returns></returns>
	public string GetSquareFaceFileName()
	{
		// "D3" pads to three digits: CharacterId 5 gives "ing_character_005_face.png".
		return "ing_character_" + CharacterId.ToString("D3") + "_face.png";
	}
	public string GetCharacterFaceWithNameFileName()
	{
		// Uses the same three-digit padding, so CharacterId 5 gives "mail_icon_005.png".
		return "mail_icon_" + CharacterId.ToString("D3") + ".png";
	}

	/// <summary>
	/// 名前画像のファイル名を返す
	/// </summary>
	/// <returns></returns>
	public string GetCharacterNameImageFileName()
	{
		return "jack_character_" + CharacterId.ToString("D3") + "_name.png";
	}

	/// <summary>
	/// Static, so separate CharacterMaster objects with the same CharacterId read the same
	/// IngEffectData entry.
	/// </summary>
	private static AutoInitializeDictionary<int, IngEffectData> effects = new AutoInitializeDictionary<int, IngEffectData>();
	public  IngEffectData IngEffect
	{
		get
		{
			return effects[CharacterId];
		}
	}
}
