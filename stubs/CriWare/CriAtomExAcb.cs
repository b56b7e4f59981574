// Stand-in for CRI ADX2's CriAtomExAcb (middleware not available here): a loaded .acb file. Without a decoder the
// stand-in finds a cue by its name stored in the file's string table (a NUL-ended ASCII name).
using System;
using System.IO;
using System.Text;

public class CriAtomExAcb : IDisposable
{
    private byte[] data;

    private CriAtomExAcb(string acbPath, string awbPath, byte[] data)
    {
        this.acbPath = acbPath;
        this.awbPath = awbPath;
        this.data = data;
    }

    public readonly string acbPath;
    public readonly string awbPath;

    public static CriAtomExAcb LoadAcbFile(object binder, string acbPath, string awbPath)
    {
        if (string.IsNullOrEmpty(acbPath) || !File.Exists(acbPath)) return null;
        return new CriAtomExAcb(acbPath, awbPath, File.ReadAllBytes(acbPath));
    }

    public bool Exists(string cueName)
    {
        if (data == null || string.IsNullOrEmpty(cueName)) return false;
        byte[] pattern = Encoding.ASCII.GetBytes("\0" + cueName + "\0");
        return data.AsSpan().IndexOf(pattern) >= 0;
    }

    public void Dispose()
    {
        data = null;
    }
}
