// Stand-in for spine-unity's Spine.Unity.AtlasAsset (library not available here): holds the .atlas text and page
// materials and builds a Spine.Atlas from them (pages take the materials in order).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public Material[] materials = new Material[0];

        private string atlasText;
        [NonSerialized] private Atlas atlas;

        public string SetText
        {
            set
            {
                atlasText = value;
                atlas = null;
            }
        }

        public Atlas GetAtlas()
        {
            if (atlasText == null)
            {
                Debug.LogError("Atlas text not set for atlas asset: " + name);
                return null;
            }
            if (atlas == null)
            {
                atlas = new Atlas(atlasText);
                for (int i = 0; i < atlas.Pages.Count && materials != null && i < materials.Length; i++)
                    atlas.Pages[i].rendererObject = materials[i];
            }
            return atlas;
        }
    }
}
