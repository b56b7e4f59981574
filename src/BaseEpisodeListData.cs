/*
 * Holds one row of an episode list, with the scenario and voice-download master records supplied
 * by subclasses through two abstract getters. The base class fetches each set on first read and
 * caches it for the life of the object. Display text, image paths and the master records can only
 * be set by subclasses. The open, all-open and new flags default to open, not all-open and not new
 * until a subclass overrides them.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class BaseEpisodeListData : IListData
{
    #region IListData
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    #endregion
    private ScenarioMaster[] masterList;
    private List<VoiceDownloadMaster> voiceMasterList;

    protected EpisodeListManager listManager;
    protected abstract IEnumerable<ScenarioMaster> getMasterList();
    protected abstract IEnumerable<VoiceDownloadMaster> getVoiceMasterList();
    public virtual bool IsAllOpen { get { return false; } }
    public virtual bool IsOpen { get { return true; } }
    public virtual bool HasNew { get { return false; } }
    public string Title { get; protected set; }
    public string SubTitle { get; protected set; }
    public string Summary { get; protected set; }
    public string ScreenShotPath { get; protected set; }
    public string CharaImagePath { get; protected set; }
    public ScenarioMaster Master { get; protected set; }
    public ScenarioReleaseMaster ReleaseMaster { get; protected set; }

    public ScenarioMaster[] MasterList
    {
        get
        {
            // The source is read only on the first access. Later reads return the same cached
            // array, even if the subclass's source has changed since.
            if (masterList == null) masterList = getMasterList().ToArray();
            return masterList;
        }
    }

    public List<VoiceDownloadMaster> VoiceMasterList
    {
        get
        {
            // Null entries from the subclass are filtered out before caching, so every element of
            // the cached list is non-null.
            if (voiceMasterList == null) voiceMasterList = getVoiceMasterList().Where(v => v != null).ToList();
            return voiceMasterList;
        }
    }
    public abstract void OnDecide();
    public virtual void OnTapLock() { }
}
