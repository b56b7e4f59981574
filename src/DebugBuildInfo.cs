/*
 * Shows the build manifest text from Resources with line breaks added at braces and commas, or
 * leaves the text untouched if the asset is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugBuildInfo : MonoBehaviour
{
    [SerializeField]
    private Text text;

    // Use this for initialization
    void Start ()
    {
        TextAsset manifest = Resources.Load<TextAsset>("UnityCloudBuildManifest.json");
        if (manifest != null)
        {
            text.text = manifest.text.Replace("{", "{\n  ").Replace(",", "\n  ").Replace("}", "\n}");
        }
    }
}
