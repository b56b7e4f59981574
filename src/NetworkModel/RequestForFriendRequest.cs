/*
 * A data model that holds a user id and a friend request id.
 */
namespace NetworkModel
{
	public class RequestForFriendRequest
	{
		[Donuts.Datas.JsonField] public long userId { get; private set; }
		[Donuts.Datas.JsonField] public long friendRequestId { get; private set; }
	}
}
