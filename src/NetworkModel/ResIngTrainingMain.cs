/*
 * The ing/training/main response model, which extends ResIngBase, together with the Training and
 * IngCharacter types that the character and home responses also use. IngCharacter adds point,
 * mode, lesson, slot and lock fields to IngCharacterBase.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngTrainingMain : ResIngBase
	{
		public static new string ApiName = "ing/training/main";

		[Donuts.Datas.JsonField] public IngStatus ingStatus { get; private set; }
		[Donuts.Datas.JsonField] public UserItem userItem { get; private set; }
		[Donuts.Datas.JsonField] public IngCharacter[] characterList { get; private set; }
		[Donuts.Datas.JsonField] public Training[] trainingList { get; private set; }
	}

	public class Training
	{
		[Donuts.Datas.JsonField] public long trainingId { get; private set; }
		[Donuts.Datas.JsonField] public string name { get; private set; }
		[Donuts.Datas.JsonField] public long typeId { get; private set; }
		/// <summary>
		/// IngCharacter has its own isLock field, so the lock state of a training and of a
		/// character are stored separately.
		/// </summary>
		[Donuts.Datas.JsonField] public bool isLock { get; private set; }
		[Donuts.Datas.JsonField] public long ruleNum { get; private set; }
	}

	public class IngCharacter : IngCharacterBase
	{
		[Donuts.Datas.JsonField] public long ingPoint { get; private set; }
		[Donuts.Datas.JsonField] public bool selfishMode { get; private set; }
		[Donuts.Datas.JsonField] public bool canLesson { get; private set; }
		[Donuts.Datas.JsonField] public long slot { get; private set; }
		[Donuts.Datas.JsonField] public bool isLock { get; private set; }
	}
}
