// Stand-in for CRI ADX2's CriAtomExPlayerOutputAnalyzer (middleware not available here): the stand-in outputs no sound,
// so the spectrum it measures is silence (every band 0).
using System;

public class CriAtomExPlayerOutputAnalyzer : IDisposable
{
    public enum Type { LevelMeter = 0, SpectrumAnalyzer = 1, PcmCapture = 2 }

    public struct Config
    {
        public int numSpectrumAnalyzerBands;

        public Config(int numSpectrumAnalyzerBands = 8)
        {
            this.numSpectrumAnalyzerBands = numSpectrumAnalyzerBands;
        }
    }

    private readonly Type[] types;
    private readonly int numBands;
    private CriAtomExPlayer player;
    private bool disposed;

    public CriAtomExPlayerOutputAnalyzer(Type[] types, Config[] configs = null)
    {
        this.types = types ?? new Type[0];
        numBands = configs != null && configs.Length > 0 ? configs[0].numSpectrumAnalyzerBands : 8;
    }

    public bool AttachExPlayer(CriAtomExPlayer player)
    {
        if (disposed || player == null) return false;
        this.player = player;
        player.Analyzer = this;
        return true;
    }

    public void DetachExPlayer()
    {
        if (player != null && player.Analyzer == this) player.Analyzer = null;
        player = null;
    }

    public void GetSpectrumLevels(ref float[] levels)
    {
        if (Array.IndexOf(types, Type.SpectrumAnalyzer) < 0) return;
        if (levels == null || levels.Length < numBands) levels = new float[numBands];
        Array.Clear(levels, 0, levels.Length);
    }

    public void Dispose()
    {
        DetachExPlayer();
        disposed = true;
    }
}
