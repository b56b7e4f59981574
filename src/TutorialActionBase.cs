/*
 * Base for per-scene tutorial steps. Awake calls the subclass's SetAction only while
 * TutorialManager reports InTutorial, so otherwise SceneLoaded stays a no-op.
 */
using System;
using Donuts.Common;
using UnityEngine;

public abstract class TutorialActionBase<T> : MonoBehaviour
{
    TutorialManager Manager;
    /// <summary>
    /// Fetches the singleton on first access and caches it in Manager.
    /// </summary>
    protected TutorialManager manager { get { return Manager ?? (Manager = SingletonBase<TutorialManager>.Instance); } }

    TutorialPointerManager Pointer;
    protected TutorialPointerManager pointer { get { return Pointer ?? (Pointer = SingletonMonoBehaviour<TutorialPointerManager>.Instance); } }

    protected abstract void SetAction();

    public Action SceneLoaded = () => { };
    
    void Awake()
    {
        if (manager.InTutorial) SetAction();
    }
}
