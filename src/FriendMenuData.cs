/*
 * Friend tab menu data. MenuPath is empty, so no menu image path is given.
 */
using UnityEngine;

public class FriendMenuData : TabListMenuData
{
    public override string MenuPath {
        get {
            return string.Empty;
        }
    }
}
