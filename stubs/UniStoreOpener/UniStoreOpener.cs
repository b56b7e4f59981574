// Stand-in for the UniStoreOpener plugin (no app store here): logs the store page URL it would open and keeps it.
using System.Reflection;
using UnityEngine;

public static class UniStoreOpener
{
    // The app's store page; by default built from the running program's name.
    public static string StoreUrl { get; set; } = "market://details?id=" + (Assembly.GetEntryAssembly() == null ? "app" : Assembly.GetEntryAssembly().GetName().Name);

    public static string LastOpenedUrl { get; private set; }

    public static void OpenStore()
    {
        LastOpenedUrl = StoreUrl;
        Debug.Log("UniStoreOpener.OpenStore: " + StoreUrl);
    }
}
