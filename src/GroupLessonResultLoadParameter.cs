/*
 * Holds one group lesson outcome as read by the result scene: the card before and after, the
 * partners used, an earlier point value and the server response. Every value is set once in the
 * constructor.
 */
using Donuts;
using Donuts.Network;

public class GroupLessonResultLoadParameter : ISceneLoadParameter
{
	public GroupLessonResultLoadParameter
	(
		NetworkModel.UserCard oldCard,
		NetworkModel.UserCard newCard,
		NetworkModel.UserCard[] partners,
		int seventhPoint,
		NetworkModel.ResGroupLessonResult res
	)
	{
		OldCard = oldCard;
		NewCard = newCard;
		Partners = partners;
		this.oldSeventhPoint = seventhPoint;
		Res = res;
	}

	public NetworkModel.UserCard OldCard { get; private set; }
	public NetworkModel.UserCard NewCard { get; private set; }
	public NetworkModel.UserCard[] Partners { get; private set; }
	public int oldSeventhPoint { get; private set; }
	public NetworkModel.ResGroupLessonResult Res { get; private set; }
}
