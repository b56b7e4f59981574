/*
 * Scene parameter naming which friend relation list to open. FriendManager uses its numeric value
 * as a list index.
 */
using UnityEngine;

public class FriendLoadParameter : ISceneLoadParameter
{
    public FriendLoadParameter(NetworkModel.RelationType relationType)
    {
        RelationType = relationType;
    }

    public NetworkModel.RelationType RelationType { get; private set; }
}
