/*
 * Holds the note animations by note type and colour state, the note scale, and a per-frame queue
 * of tap sounds. Notes add sound names during their updates; LateUpdate plays each queued name
 * once and then empties the queue, so several notes judged in the same frame with the same result
 * play one sound.
 */
using Donuts.Common;
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotesContainer : MonoBehaviour
{
    private const float NoteSizeMax = 2f;
    
    [Serializable]
    class AnimationContainer
    {
        public SsAnimation[] States; // Noteのみ色によって4段階ある
    }

    [SerializeField]
    AnimationContainer[] noteDatas;

    String sePrefix;

    List<string> sounds = new List<string>();

    float noteSize = 1f;

    public float NoteSize
    {
        get
        {
            return this.noteSize;
        }
        set
        {
            // Capped at NoteSizeMax, with no lower bound.
            this.noteSize = Mathf.Min(NoteSizeMax, value);
        }
    }

    void Start()
    {
        // The prefix depends on the player's tap sound option, read once at start.
        this.sePrefix = "TapSE_" + Player.Instance.Option.LiveStage.TapSEType + "_";
    }

    public SsAnimation GetAnimation(Note.Type type, Note.State state)
    {
        return this.noteDatas[(int)type].States[(int)state];
    }

    public void AddCurrentFrameSE(string name, bool usePrefix = true)
    {
        if (usePrefix == true)
        {
            name = sePrefix + name;
        }

        // A name already queued this frame is not added again.
        if (!this.sounds.Contains(name))
        {
            this.sounds.Add(name);
        }
    }

    void LateUpdate()
    {
        for (var i = 0; i < this.sounds.Count; ++i)
        {
            SoundManager.Instance.PlayLiveTapSE(this.sounds[i]);
        }
        this.sounds.Clear();
    }
}
