// Stand-in for CRI Sofdec2's CriMana.Player and CriMana.MovieInfo (middleware not available here): nothing is decoded.
// A started movie reports Playing for the frame it starts in and the next played frame, then PlayEnd (a looping one
// stays Playing); paused frames do not count. Its display size is the screen size, as the stand-in cannot read the file.
using System;
using UnityEngine;

namespace CriMana
{
    public class MovieInfo
    {
        public uint width;
        public uint height;
        public uint dispWidth;
        public uint dispHeight;
    }

    public class Player : IDisposable
    {
        public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error, StopProcessing }

        private const int PlayedFramesToEnd = 2;
        private int playedFrames;

        public Status status { get; private set; }
        public MovieInfo movieInfo { get; private set; }
        public string moviePath { get; private set; }
        public int seekFrame { get; private set; }
        public bool loop { get; set; }
        public bool isPaused { get; private set; }

        public bool SetFile(object binder, string moviePath)
        {
            this.moviePath = moviePath;
            status = Status.Stop;
            movieInfo = null;
            return !string.IsNullOrEmpty(moviePath);
        }

        public void SetSeekPosition(int frameNumber)
        {
            seekFrame = frameNumber;
        }

        public void Start()
        {
            if (string.IsNullOrEmpty(moviePath))
            {
                status = Status.Error;
                return;
            }
            movieInfo = new MovieInfo
            {
                width = (uint)Math.Max(Screen.width, 0),
                height = (uint)Math.Max(Screen.height, 0),
                dispWidth = (uint)Math.Max(Screen.width, 0),
                dispHeight = (uint)Math.Max(Screen.height, 0),
            };
            playedFrames = 0;
            status = Status.Playing;
        }

        public void Stop()
        {
            status = Status.Stop;
            seekFrame = 0;
        }

        public void Pause(bool sw)
        {
            isPaused = sw;
        }

        public void Update()
        {
            if (status != Status.Playing || isPaused) return;
            playedFrames++;
            if (!loop && playedFrames >= PlayedFramesToEnd) status = Status.PlayEnd;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
