/*
 * Extension methods that return every descendant GameObject of a component or GameObject, at any
 * depth, excluding the object itself.
 */
using System.Linq;
using UnityEngine;

public static class ComponentExtensions
{
    public static GameObject[] GetChildren(this Component self, bool includeInactive = false)
    {
        // GetComponentsInChildren also returns self's own Transform, so the Where drops it;
        // inactive descendants count only when includeInactive is true.
        return self.GetComponentsInChildren<Transform>(includeInactive)
            .Where(c => c != self.transform)
            .Select(c => c.gameObject)
            .ToArray();
    }

    public static GameObject[] GetChildren(this GameObject self, bool includeInactive = false)
    {
        return self.transform.GetChildren(includeInactive);
    }

}
