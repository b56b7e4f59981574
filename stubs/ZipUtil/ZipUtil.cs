// Stand-in for the native ZipUtil plugin (not available here): unpacks a zip file with System.IO.Compression, then sends OnFinishUnzip as the plugin's message does.
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;

public static class ZipUtil
{
	// Existing files are overwritten; an entry that points outside location is refused by ZipFile.
	public static void Unzip(string zipFilePath, string location)
	{
		Directory.CreateDirectory(location);
		ZipFile.ExtractToDirectory(zipFilePath, location, true);
		notifyFinished();
	}

	// The plugin tells the scene by message; each behaviour that has an OnFinishUnzip method gets it.
	static void notifyFinished()
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
		{
			var method = behaviour.GetType().GetMethod("OnFinishUnzip", flags, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(behaviour, null);
			}
		}
	}
}
