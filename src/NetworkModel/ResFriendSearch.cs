/*
 * The friend/search response model is a list of Friend entries, each with a relation type that the
 * client can change.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResFriendSearch : BaseResponse
	{
		public static new string ApiName = "friend/search";

		[Donuts.Datas.JsonField] public Search[] searchList { get; private set; }
	}

	public class Search : Friend
	{
		[Donuts.Datas.JsonField] public long relationType { get; private set; }

		public void OnRelationChange(RelationType relationType)
		{
			// The enum is cast to int and stored in the long field, so the value changes on the
			// client only.
			this.relationType = (int)relationType;
		}
	}
}
