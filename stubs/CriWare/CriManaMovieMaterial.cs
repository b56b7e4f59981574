// Stand-in for CRI Sofdec2's CriManaMovieMaterial and CriManaMovieControllerForUI components (middleware not available
// here): while enabled, a movie whose path is set starts on the component's next Update (playOnStart, as the prefabs
// set it) and plays as CriMana.Player describes; nothing is drawn.
using System;
using UnityEngine;

public class CriManaMovieMaterial : MonoBehaviour
{
    public bool playOnStart = true;
    public bool loop;

    [NonSerialized] private CriMana.Player moviePlayer;
    [NonSerialized] private bool startedForPath;

    public CriMana.Player player
    {
        get
        {
            if (moviePlayer == null) moviePlayer = new CriMana.Player();
            return moviePlayer;
        }
    }

    public string moviePath
    {
        get { return player.moviePath; }
        set
        {
            player.SetFile(null, value);
            startedForPath = false;
        }
    }

    public void Play()
    {
        player.loop = loop;
        player.Start();
        startedForPath = true;
    }

    public void Pause(bool sw)
    {
        player.Pause(sw);
    }

    protected virtual void Update()
    {
        if (playOnStart && !startedForPath && !string.IsNullOrEmpty(player.moviePath))
        {
            Play();
            return;
        }
        player.Update();
    }

    protected virtual void OnDestroy()
    {
        if (moviePlayer != null) moviePlayer.Dispose();
    }
}

public class CriManaMovieControllerForUI : CriManaMovieMaterial
{
}
