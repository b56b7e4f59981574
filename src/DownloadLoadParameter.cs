/*
 * Carries a voice list; when it is present, DownloadManager downloads voices instead of a
 * revision.
 */
using System.Collections.Generic;

public class DownloadLoadParameter : ISceneLoadParameter
{
    public DownloadLoadParameter(List<VoiceDownloadMaster> masterList)
    {
        MasterList = masterList;
    }

    public List<VoiceDownloadMaster> MasterList { get; private set; }
}
