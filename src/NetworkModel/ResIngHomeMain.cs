/*
 * The ing/home/main response model and its parts: place info, mail, characters, lessons and
 * status. IngMail looks up its CharacterMaster by characterId on first read and keeps the result.
 * ToggleGuard and SetToRead change the guard and unread flags on the client only, without sending
 * anything to the server. Pc holds the place's score and audience values.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngHomeMain : ResIngBase
	{
		public static new string ApiName = "ing/home/main";

		[Donuts.Datas.JsonField] public Pc pcInfo { get; private set; }
		[Donuts.Datas.JsonField] public bool hasPresent { get; private set; }
		[Donuts.Datas.JsonField] public IngMail[] mailList { get; private set; }
		[Donuts.Datas.JsonField] public IngCharacter[] characterInfoList { get; private set; }
		[Donuts.Datas.JsonField] public LessonInfo[] lessonInfoList { get; private set; }
		[Donuts.Datas.JsonField] public Training[] trainingList { get; private set; }
		[Donuts.Datas.JsonField] public IngStatus ingStatus { get; private set; }
		[Donuts.Datas.JsonField] public long newMailNum { get; private set; }
		[Donuts.Datas.JsonField] public string backgroundFileName { get; private set; }
		[Donuts.Datas.JsonField] public string presentFileName { get; private set; }
		/// <summary>
		/// currentTime comes in the same response as LessonInfo.startTime and endTime.
		/// </summary>
		[Donuts.Datas.JsonField] public long currentTime { get; private set; }
	}

	public class LessonInfo
	{
		[Donuts.Datas.JsonField] public IngCharacter character { get; private set; }
		[Donuts.Datas.JsonField] public long startTime { get; private set; }
		[Donuts.Datas.JsonField] public long endTime { get; private set; }
	}

	public class IngMail
	{
		[Donuts.Datas.JsonField] public long mailId { get; private set; }
		[Donuts.Datas.JsonField] public long characterId { get; private set; }
		[Donuts.Datas.JsonField] public string subject { get; private set; }
		[Donuts.Datas.JsonField] public string body { get; private set; }
		[Donuts.Datas.JsonField] public long selfishStartTime { get; private set; }
		[Donuts.Datas.JsonField] public long selfishEndTime { get; private set; }
		[Donuts.Datas.JsonField] public long type { get; private set; }
		[Donuts.Datas.JsonField] public bool unread { get; private set; }
		[Donuts.Datas.JsonField] public bool guard { get; private set; }
		[Donuts.Datas.JsonField] public long recieveTime { get; private set; }

		private CharacterMaster master;

		public CharacterMaster CharacterMaster
		{
			// The ?? keeps only a non-null lookup result. If GetByPK returns null, every read
			// looks it up again.
			get { return master ?? (master = global::CharacterMaster.GetByPK(characterId)); }
		}

		/// <summary>
		/// Sets the flag directly on this object.
		/// </summary>
		public void ToggleGuard(bool toGuard)
		{
			guard = toGuard;
		}

		/// <summary>
		/// Clears unread on the client only. ResIngMailSet and ResIngMailSetbundle return IngMail
		/// lists with a server-side unread value.
		/// </summary>
		public void SetToRead()
		{
			unread = false;
		}
	}

	public class Pc
	{
		[Donuts.Datas.JsonField] public long satisfactionRate { get; private set; }
		[Donuts.Datas.JsonField] public long score { get; private set; }
		[Donuts.Datas.JsonField] public bool isFull { get; private set; }
		[Donuts.Datas.JsonField] public string placeName { get; private set; }

		[Donuts.Datas.JsonField] public long audienceNum { get; private set; }
		[Donuts.Datas.JsonField] public long placeId { get; private set; }
	}
}
