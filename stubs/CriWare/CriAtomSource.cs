// Stand-in for CRI ADX2's CriAtomSource component (middleware not available here): plays cues through a
// CriAtomExPlayer (see CriAtomExPlayer.cs for how long a sound plays) and reports the player's status.
using System;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status { Stop, Prep, Playing, PlayEnd, Error }

    public string cueName = string.Empty;
    public string cueSheet = string.Empty;

    [NonSerialized] private CriAtomExPlayer exPlayer;
    private bool loopValue;
    private float volumeValue = 1f;
    private long startTimeValue;

    public CriAtomExPlayer player
    {
        get
        {
            if (exPlayer == null) exPlayer = new CriAtomExPlayer();
            return exPlayer;
        }
    }

    public bool loop
    {
        get { return loopValue; }
        set { loopValue = value; player.Loop(value); }
    }

    public float volume
    {
        get { return volumeValue; }
        set { volumeValue = value; player.SetVolume(value); }
    }

    public long startTime
    {
        get { return startTimeValue; }
        set { startTimeValue = value; player.SetStartTime(value); }
    }

    public Status status
    {
        get { return (Status)(int)player.GetStatus(); }
    }

    public CriAtomExPlayback Play()
    {
        return Play(cueName);
    }

    public CriAtomExPlayback Play(string cueName)
    {
        CriAtomCueSheet sheet = CriAtom.GetCueSheet(cueSheet);
        player.SetCue(sheet != null ? sheet.acb : null, cueName);
        return player.Start();
    }

    public void Stop()
    {
        player.Stop();
    }

    public void Pause(bool sw)
    {
        player.Pause(sw);
    }

    public void AttachToAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer)
    {
        analyzer.AttachExPlayer(player);
    }

    void OnDestroy()
    {
        if (exPlayer != null) exPlayer.Dispose();
    }
}
