// Stand-in for the UniTwitter plugin (no share sheet or network here): logs and keeps the last post it was given.
using System.IO;
using UnityEngine;

public static class UniTwitter
{
    public static string LastText { get; private set; }
    public static string LastImagePath { get; private set; }

    public static void Share(string text, string imagePath)
    {
        LastText = text;
        LastImagePath = imagePath;
        if (!string.IsNullOrEmpty(imagePath) && !File.Exists(imagePath))
        {
            Debug.LogWarning("UniTwitter.Share: image not found: " + imagePath);
        }
        Debug.Log("UniTwitter.Share: " + text + (string.IsNullOrEmpty(imagePath) ? string.Empty : " [" + imagePath + "]"));
    }
}
