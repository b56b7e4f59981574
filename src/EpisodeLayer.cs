/*
 * Models a JSON tree of episode layers, where a node either lists episode ids itself or nests
 * child layers. The two recursive getters flatten the tree into lists. Each node caches its result
 * in a private field, so later calls return the same list without walking the children again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Donuts.Datas;
using UnityEngine;

public class EpisodeLayer
{
    List<long> episodeIdsInLayer = null;
    List<VoiceDownloadMaster> voiceMastersInLayer = null;

    [JsonField]
    public string screenShotPath { get; private set; }
    [JsonField]
    public string charaImagePath { get; private set; }
    [JsonField]
    public string summary { get; private set; }
    [JsonField]
    public string title { get; private set; }
    [JsonField]
    public string subTitle { get; private set; }
    [JsonField]
    public bool ignoreBreadCrumbs { get; private set; }
    [JsonField]
    public int voiceType { get; private set; }
    [JsonField]
    public int voiceId { get; private set; }

    [JsonField]
    public EpisodeLayer[] layers { get; private set; }
    [JsonField]
    public long[] episodeIds { get; private set; }

    /// <summary>
    /// Joins a multi-line title into one line for breadcrumb display.
    /// </summary>
    public string BreadCrumbsLabel { get { return title.Replace( "\n", " " ); } }

    public List<long> GetEpisodeIdsRecursively()
    {
        // Direct ids take priority, and when episodeIds is set the child layers are ignored.
        // Otherwise the children's ids are joined in layer order. If a node has neither array,
        // SelectMany throws on the null layers.
        episodeIdsInLayer = episodeIdsInLayer ?? ( episodeIds ?? layers.SelectMany( l => l.GetEpisodeIdsRecursively() ) ).ToList();
        return episodeIdsInLayer;
    }

    public IEnumerable<VoiceDownloadMaster> GetVoiceMastersRecursively()
    {
        // The empty branch returns the cached list, and an empty list counts as cached too.
        // Priority goes to the explicit voice pair, then episode ids through the scenario master,
        // then the child layers. Nulls are filtered only in the episode-id branch.
        if ( voiceMastersInLayer != null ) { }
        else if ( voiceType != 0 && voiceId != 0 )
        {
            voiceMastersInLayer = new VoiceDownloadMaster[] { VoiceDownloadMaster.GetByPK( voiceType, voiceId ) }.ToList();
        }
        else if(episodeIds != null)
        {
            voiceMastersInLayer = episodeIds
                .Select( id => ScenarioMaster.GetByPK( id ) )
                .Select( ms => VoiceDownloadMaster.GetByPK( ms.VoiceType, ms.VoiceId ) )
                .Where( m => m != null )
                .ToList();
        }
        else
        {
            voiceMastersInLayer = layers.SelectMany( l => l.GetVoiceMastersRecursively() ).ToList();
        }
        return voiceMastersInLayer;
    }
}
