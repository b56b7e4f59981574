// Stand-in for CRI ADX2's CriAtomExPlayer and CriAtomExPlayback (middleware not available here): no sound is output.
// A non-looping cue "plays" for its length as its cue sheet's audio header gives it (CriAtomExAcb.GetLengthMs), then
// reaches PlayEnd; one whose length the stand-in can't read reaches PlayEnd at once; a looping cue reports Playing
// until stopped. A cue set without a cue sheet is looked up in every loaded sheet, as the device does. A playing playback's time runs on the engine's unscaled
// clock (Time.realtimeSinceStartup) from the start time, and stands still while paused.
using System;
using UnityEngine;

public class CriAtomExPlayer : IDisposable
{
    public enum Status { Stop, Prep, Playing, PlayEnd, Error }

    private CriAtomExPlayback.Record current;

    public int VoicePriority { get; private set; }
    public bool IsLooping { get; private set; }
    public bool IsPaused { get; private set; }
    public string CueName { get; private set; }
    public CriAtomExAcb Acb { get; private set; }
    public long StartTimeMs { get; private set; }
    public float Volume { get; private set; }
    public CriAtomExPlayerOutputAnalyzer Analyzer { get; internal set; }

    public CriAtomExPlayer() { Volume = 1f; }

    public void SetVoicePriority(int priority) { VoicePriority = priority; }
    public void Loop(bool sw) { IsLooping = sw; }
    public void SetCue(CriAtomExAcb acb, string cueName) { Acb = acb; CueName = cueName; }
    public void SetStartTime(long startTimeMs) { StartTimeMs = startTimeMs; }
    public void SetVolume(float volume) { Volume = volume; }

    public CriAtomExPlayback Start()
    {
        if (current != null) current.Stop();
        CriAtomExAcb acb = Acb ?? CriAtom.FindAcb(CueName);
        long lengthMs = acb != null && acb.Exists(CueName) ? acb.GetLengthMs() : 0;
        current = new CriAtomExPlayback.Record(CueName, IsLooping, StartTimeMs, IsPaused, lengthMs);
        return new CriAtomExPlayback(current);
    }

    public void Stop()
    {
        if (current != null) current.Stop();
    }

    public void Pause(bool sw)
    {
        IsPaused = sw;
        if (current != null) current.Pause(sw);
    }

    public Status GetStatus()
    {
        return current == null ? Status.Stop : current.Status;
    }

    public void Dispose()
    {
        Stop();
        current = null;
    }
}

public struct CriAtomExPlayback
{
    private readonly Record record;

    internal CriAtomExPlayback(Record record) { this.record = record; }

    // Milliseconds played, or -1 when the playback is not playing.
    public long GetTimeSyncedWithAudio()
    {
        return record != null ? record.TimeMs() : -1;
    }

    internal sealed class Record
    {
        private float resumedAt;
        private double playedSeconds;
        private bool paused;
        private bool loop;
        private long lengthMs;
        private CriAtomExPlayer.Status status;

        public Record(string cueName, bool loop, long startTimeMs, bool paused, long lengthMs)
        {
            CueName = cueName;
            playedSeconds = startTimeMs / 1000.0;
            this.paused = paused;
            this.loop = loop;
            this.lengthMs = lengthMs;
            resumedAt = Time.realtimeSinceStartup;
            status = loop || startTimeMs < lengthMs ? CriAtomExPlayer.Status.Playing : CriAtomExPlayer.Status.PlayEnd;
        }

        public string CueName { get; private set; }

        // A non-looping cue ends once its played time reaches its length.
        public CriAtomExPlayer.Status Status
        {
            get
            {
                if (status == CriAtomExPlayer.Status.Playing && !loop && PlayedMs() >= lengthMs) status = CriAtomExPlayer.Status.PlayEnd;
                return status;
            }
        }

        public long TimeMs()
        {
            return Status == CriAtomExPlayer.Status.Playing ? PlayedMs() : -1;
        }

        private long PlayedMs()
        {
            double seconds = playedSeconds + (paused ? 0.0 : Time.realtimeSinceStartup - resumedAt);
            return (long)(seconds * 1000.0);
        }

        public void Pause(bool sw)
        {
            if (sw == paused) return;
            if (sw) playedSeconds += Time.realtimeSinceStartup - resumedAt;
            else resumedAt = Time.realtimeSinceStartup;
            paused = sw;
        }

        public void Stop()
        {
            status = CriAtomExPlayer.Status.Stop;
        }
    }
}
