// Stand-in for Unity's UnityEngine.LayerMask (engine not available here): Unity's built-in layers; a name the project
// settings would define (there are none here) gets the next free user layer (8..31) on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        static int nextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                if (layers.TryGetValue(layerName, out int layer)) return layer;
                if (nextUserLayer > 31) return -1;
                layers[layerName] = nextUserLayer;
                return nextUserLayer++;
            }
        }
    }
}
