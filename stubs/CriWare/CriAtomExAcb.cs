// Stand-in for CRI ADX2's CriAtomExAcb (middleware not available here): a loaded .acb file. Without a decoder the
// stand-in finds a cue by its name stored in the file's string table (a NUL-ended ASCII name), and reads how long the
// sheet's sound lasts from the header of the first HCA stream the file holds (its fmt chunk: rate and block count).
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

    // Milliseconds of sound in the first HCA stream of the file (1024 samples a block, less the muted head and tail);
    // 0 when the file holds none.
    public long GetLengthMs()
    {
        if (data == null) return 0;
        for (int i = 0; i + 24 <= data.Length; i++)
        {
            if ((data[i] & 0x7F) != 'H' || (data[i + 1] & 0x7F) != 'C' || (data[i + 2] & 0x7F) != 'A' || (data[i + 3] & 0x7F) != 0) continue;
            int f = i + 8;
            if ((data[f] & 0x7F) != 'f' || (data[f + 1] & 0x7F) != 'm' || (data[f + 2] & 0x7F) != 't') continue;
            long rate = (data[f + 5] << 16) | (data[f + 6] << 8) | data[f + 7];
            long blocks = ((long)data[f + 8] << 24) | ((long)data[f + 9] << 16) | ((long)data[f + 10] << 8) | data[f + 11];
            long muted = ((data[f + 12] << 8) | data[f + 13]) + ((data[f + 14] << 8) | data[f + 15]);
            return rate == 0 ? 0 : System.Math.Max(0, blocks * 1024 - muted) * 1000 / rate;
        }
        return 0;
    }

    public void Dispose()
    {
        data = null;
    }
}
