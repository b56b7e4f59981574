// Stand-in for CRI ADX2's CriAtom and CriAtomCueSheet (middleware not available here): the table of loaded cue sheets.
// A relative .acb path is taken under Application.streamingAssetsPath; a sheet whose .acb file is missing has no acb.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriAtomCueSheet
{
    public string name = string.Empty;
    public string acbFile = string.Empty;
    public string awbFile = string.Empty;
    public CriAtomExAcb acb;
}

public class CriAtom : MonoBehaviour
{
    private static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();

    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, object binder = null)
    {
        if (string.IsNullOrEmpty(name)) name = Path.GetFileNameWithoutExtension(acbFile);
        CriAtomCueSheet cueSheet;
        if (cueSheets.TryGetValue(name, out cueSheet)) return cueSheet;

        cueSheet = new CriAtomCueSheet { name = name, acbFile = acbFile ?? string.Empty, awbFile = awbFile ?? string.Empty };
        cueSheet.acb = CriAtomExAcb.LoadAcbFile(binder, FullPath(acbFile), FullPath(awbFile));
        if (cueSheet.acb == null) Debug.LogError("[CRIWARE] Failed to load cue sheet: " + acbFile);
        cueSheets.Add(name, cueSheet);
        return cueSheet;
    }

    public static void RemoveCueSheet(string name)
    {
        if (name == null) return;
        CriAtomCueSheet cueSheet;
        if (!cueSheets.TryGetValue(name, out cueSheet)) return;
        cueSheets.Remove(name);
        if (cueSheet.acb != null) cueSheet.acb.Dispose();
    }

    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet cueSheet;
        return name != null && cueSheets.TryGetValue(name, out cueSheet) ? cueSheet : null;
    }

    // The acb of a loaded sheet that holds the cue (the last loaded first), or null.
    public static CriAtomExAcb FindAcb(string cueName)
    {
        CriAtomExAcb found = null;
        foreach (CriAtomCueSheet sheet in cueSheets.Values)
            if (sheet.acb != null && sheet.acb.Exists(cueName)) found = sheet.acb;
        return found;
    }

    private static string FullPath(string file)
    {
        if (string.IsNullOrEmpty(file) || Path.IsPathRooted(file) || file.Contains("://")) return file;
        return Path.Combine(Application.streamingAssetsPath, file);
    }
}
