/*
 * Wraps one card record and resolves its related records (character, skills, live skills,
 * messages, voices, card type, rarity) by the matching id fields, caching each in a private field
 * on first access. Static helpers build asset file names from ids, and the instance overloads pass
 * CardId, FacialImageId or CharacterId to them. Rarity checks cast RarityId to the Rarity enum,
 * and PlayVoice plays a voice through the character's voice rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// CardMaster
/// </summary>
public class CardMaster : MasterBase<CardMaster>
{
	/// <summary>
	/// GetOrDefault looks up this card id in place of an id of 0.
	/// </summary>
	private const long ZeroProfileCardID = 346; // 346見習い
	/// <summary>
	/// These caches are filled by the property getters below. A null field means "not loaded yet",
	/// so if a lookup finds no record, the lookup runs again on every later access.
	/// </summary>
	private CharacterMaster chara;
	private SkillMemberMaster memberSkill;
	private SkillLeaderMaster leaderSkill;

	private List<CardMessageMaster> message;
	private List<CharacterVoiceMaster> voices;
	private LiveSkillMemberMaster liveSkill;
	private LiveSkillLeaderMaster liveLeaderSkill;
	private CardTypeMaster cardType;
	private RarityMaster rarity;

	public int CardId { get; private set; }
	public int CharacterId { get; private set; }
	public int PotentialGroup { get; private set; }
	public int RarityId { get; private set; }
	public int CardTypeId { get; private set; }
	public int FacialImageId { get; private set; }
	public int CardMessageId { get; private set; }
	public int Cost { get; private set; }
	public string CardName { get; private set; }
	public string Description { get; private set; }
	public int MaxLevel { get; private set; }
	public int BreakMaxLevel { get; private set; }
	public int HpGrowType { get; private set; }
	public int AttackGrowType { get; private set; }
	public int DefaultHp { get; private set; }
	public int DefaultAttack { get; private set; }
	public int MaxHp { get; private set; }
	public int MaxAttack { get; private set; }
	public int BreakMaxHp { get; private set; }
	public int BreakMaxAttack { get; private set; }
	public int MemberSkillId { get; private set; }
	public int LeaderSkillId { get; private set; }
	public int BasicExp { get; private set; }
	public int TypePotential { get; private set; }
	public int SkillPotential { get; private set; }
	public string ComboIds { get; private set; }
	public int LiveLeaderSkillId { get; private set; }
	public int LiveMemberSkillId { get; private set; }
	public int MaxIntimate { get; private set; }
	public int Role { get; private set; }
	public int Payback_7thpt { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static CardMaster GetByPK(params long[] values)
	{
		// Only the first value is used. Passing no values throws IndexOutOfRangeException, and the
		// method returns null when no CardId matches.
		return MasterBase<CardMaster>.Load().FirstOrDefault(d => d.CardId == values[0]);
	}

	public CharacterMaster CharacterMaster
	{
		get
		{
			if (chara == null)
			{
				chara = CharacterMaster.GetByPK(CharacterId);
			}
			return chara;
		}
	}

	public SkillMemberMaster SkillMemberMaster
	{
		get
		{
			if (memberSkill == null)
			{
				memberSkill = SkillMemberMaster.GetByPK(MemberSkillId);
			}
			return memberSkill;
		}
	}

	public SkillLeaderMaster SkillLeaderMaster
	{
		get
		{
			if (leaderSkill == null)
			{
				leaderSkill = SkillLeaderMaster.GetByPK(LeaderSkillId);
			}
			return leaderSkill;
		}
	}

	public List<CardMessageMaster> CardMessageMasterList
	{
		get
		{
			if (message == null)
			{
				// Keeps every message row that shares CardMessageId and sorts the rows by
				// MessageType, lowest first. An empty list is not null, so it is cached too, and
				// later accesses will not query again.
				message = MasterBase<CardMessageMaster>.Load().Where(m => m.CardMessageId == CardMessageId).OrderBy(m => m.MessageType).ToList();
			}
			return message;
		}
	}

	public CharacterVoiceMaster GetCharacterVoiceMaster(CharacterVoiceType type)
	{
		if (voices == null)
		{
			// The character's voice rows are fetched once per card instance; later calls with
			// other voice types reuse this list.
			voices = MasterBase<CharacterVoiceMaster>.FindAll(m => m.CharacterId == CharacterId);
		}
		// Returns null when the character has no voice of this type, which PlayVoice checks for.
		return voices.FirstOrDefault(v => v.Type == (int)type);
	}

	public LiveSkillMemberMaster LiveSkillMemberMaster
	{
		get
		{
			if (liveSkill == null)
			{
				liveSkill = LiveSkillMemberMaster.GetByPK(LiveMemberSkillId);
			}
			return liveSkill;
		}
	}

	public LiveSkillLeaderMaster LiveSkillLeaderMaster
	{
		get
		{
			if (liveLeaderSkill == null)
			{
				liveLeaderSkill = LiveSkillLeaderMaster.GetByPK(LiveLeaderSkillId);
			}
			return liveLeaderSkill;
		}
	}

	public CardTypeMaster CardTypeMaster
	{
		get
		{
			if (cardType == null)
			{
				cardType = CardTypeMaster.GetByPK(CardTypeId);
			}
			return cardType;
		}
	}

	public RarityMaster RarityMaster
	{
		get
		{
			if (rarity == null)
			{
				rarity = RarityMaster.GetByPK(RarityId);
			}
			return rarity;
		}
	}

	public Rarity Rarity
	{
		get
		{
			// This is a plain cast, so a RarityId missing from the enum still yields a value;
			// IsSpecial then returns false for it.
			return (Rarity)RarityId;
		}
	}

	public bool IsSpecial
	{
		get
		{
			// Only the five S variants below count as special; every other value, including
			// undefined ones, falls to default.
			switch (Rarity)
			{
				case Rarity.BronzeS:
				case Rarity.SilverS:
				case Rarity.GoldS:
				case Rarity.PlatinumS:
				case Rarity.GoldPlusS:
					return true;
				default:
					return false;
			}

		}
	}

	public bool IsGoldPlusOrS
	{
		get
		{
			return Rarity == Rarity.GoldPlus || Rarity == Rarity.GoldPlusS;
		}
	}

	public static CardMaster GetOrDefault(long id)
	{
		// GetOrDefault(0) looks up card 346, while GetOrDefault(12) looks up card 12. A non-zero
		// id with no row still returns null.
		return GetByPK(id != 0 ? id : ZeroProfileCardID);
	}

	/// <summary>
	/// Gets the name of the card file.
	/// </summary>
	/// <returns>The card file name.</returns>
	/// <param name="cardId">Card identifier.</param>
	public static string GetCardFileName(long cardId)
	{
		// "D5" pads the id with zeros to five digits: card 42 gives "card_m_00042.jpg.enc". Ids
		// with more digits are not cut short.
		return string.Format("card_m_{0}.jpg.enc", cardId.ToString("D5"));
	}

	/// <summary>
	/// Card file name
	/// </summary>
	/// <returns></returns>
	public string GetCardFileName()
	{
		return GetCardFileName(CardId);
	}

	/// <summary>
	/// Gets the name of the card face file.
	/// </summary>
	/// <returns>The card face file name.</returns>
	/// <param name="faceId">Face identifier.</param>
	public static string GetCardFaceFileName(long faceId)
	{
		// Uses the same five-digit padding: face 7 gives "card_chara_face_00007.jpg.enc".
		return "card_chara_face_" + faceId.ToString("D5") + ".jpg.enc";
	}

	/// <summary>
	/// カードの顔ファイル名を返す
	/// </summary>
	/// <returns></returns>
	public string GetCardFaceFileName()
	{
		return GetCardFaceFileName(FacialImageId);
	}

	/// <summary>
	/// Gets the standing illust file name.
	/// </summary>
	/// <returns>The standing illust file name.</returns>
	/// <param name="faceId">Face identifier.</param>
	public static string GetStandUpIllustFileName(long faceId)
	{
		// CharacterMaster also calls this to name its normal standing illustration, so it shares
		// this file name format.
		return "card_chara_" + faceId.ToString("D5") + ".png.enc";
	}

	/// <summary>
	/// Gets the name of the file.
	/// </summary>
	/// <returns>The file name.</returns>
	public string GetStandUpIllustFileName()
	{
		return GetStandUpIllustFileName(FacialImageId);
	}

	/// <summary>
	/// Gets the name of the file.
	/// </summary>
	/// <returns>The file name.</returns>
	public string GetNameBGFileName()
	{
		// "00" pads to at least two digits: CharacterId 3 gives "pvp_live_3_bg_name_03.png". This
		// name has no ".enc" suffix.
		return "pvp_live_3_bg_name_" + CharacterId.ToString("00") + ".png";
	}

	/// <summary>
	/// センター効果タブを表示するか
	/// </summary>
	/// <returns></returns>
	public bool HasPotentialTab()
	{
		// Starts from true and ANDs each check into it, so the tab shows only when every condition
		// holds.
		var ncond = true;
		ncond &= CardTypeId != 11; // カバーカードではないか
		ncond &= this.LeaderSkillId != 0; // センター効果がない（会話カード）ではないか

		return ncond;
	}

	public void PlayVoice(CharacterVoiceType voiceType, System.Action callback = null)
	{
		var voice = GetCharacterVoiceMaster(voiceType);
		// If the character has no voice of this type, nothing plays and the callback runs at once.
		if (voice == null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		// The callback goes to CharacterVoiceMaster.PlayVoice, which passes it on to the sound
		// playback call.
		voice.PlayVoice(callback);
	}

	public string GetIntimateFraction(long numerator, bool showMax = false)
	{
		// Without a maximum, "-/-" is returned whatever numerator or showMax is given.
		if (MaxIntimate == 0)
		{
			return "-/-";
		}
		else if (showMax && numerator == MaxIntimate)
		{
			// The label replaces the fraction only on an exact match. A numerator above the
			// maximum still prints as a fraction, for example 120 with a maximum of 100 gives
			// "120/100".
			return MessageManager.GetMessage(MessageID.CardListLabelIntimateMax);
		}
		else
		{
			// For example, numerator 30 with MaxIntimate 100 gives "30/100".
			return numerator + "/" + MaxIntimate;
		}
	}
}
