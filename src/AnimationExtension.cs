/*
 * Plays an Animation by clip index rather than by name, caching each Animation's state names in a
 * static dictionary on first use; ClearCache empties that dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AnimationのPlayにstringを指定するのは好ましくないため、コード上ではindexを指定する。
/// </summary>
public static class AnimationExtension
{
    private static Dictionary<Animation, List<string>> names = new Dictionary<Animation, List<string>>();

    public static void Play(this Animation self, int index)
    {
        if (!names.ContainsKey(self))
        {
            names.Add(self, new List<string>());
            foreach (AnimationState state in self)
            {
                names[self].Add(state.name);
            }
        }

        // Names come from the first enumeration only, so clips added later are not seen until
        // ClearCache runs, and an index outside the list throws.
        self.Play(names[self][index]);
    }

    public static void PlayDefault(this Animation self)
    {
        self.Play(0);
    }

    public static void ClearCache()
    {
        names.Clear();
    }
}
