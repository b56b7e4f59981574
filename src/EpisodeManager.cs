using System;
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エピソード(一覧)
/// </summary>
public class EpisodeManager : SceneBase
{
    [SerializeField]
    EpisodeListManager listManager;
    [SerializeField]
    BreadCrumbsManager breadCrumbsManager;
    [SerializeField]
    Text episodeKeyCountText;
    [SerializeField]
    Text friendPointCountText;

    EpisodeLoadParameter param;

    protected override bool isOldDesign { get { return false; } }

    protected override Title title
    {
        get { return param.CharacterId > 0 ? Title.None : Title.EpisodeMain + (int)param.Category; }
    }

    /// <summary>
    /// A category's layer (or the place LayerIndices restores) or a character's episodes. A parameter without the
    /// player's episode state (a character's from its detail or the search, a LayerConfig from a story or the web)
    /// gets it from episode/main first and loads the scene again with it.
    /// </summary>
    void Start()
    {
        param = SceneManager.Instance.LoadParameter as EpisodeLoadParameter;
        if (param.EpisodeInfo == null || (param.CharacterId <= 0 && param.JsonData == null))
        {
            var request = this.makeSceneRequest<NetworkModel.ResEpisodeMain>();
            request.OnSuccess += res =>
            {
                Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
                ResourceManager.Instance.LoadJson<EpisodeLayer>(res.jsonFileName, json =>
                    SceneManager.Instance.Redirect(Scene.Episode, completeParameter(json, res)));
            };
            StartCoroutine(request.Connect());
            return;
        }
        updateCounts();
        listManager.Initialize(updateCounts, null, () =>
        {
            if (param.CharacterId > 0)
            {
                breadCrumbsManager.Add(MessageManager.GetMessage(MessageID.ButtonLabelEpisodeSearch), SceneManager.Instance.Back);
                showCharacter(param.Layer != null ? param.Layer.PickupId : 0);
            }
            else
            {
                showLayers();
            }
            startTask();
        });
    }

    /// <summary>
    /// A character's parameter with the episode state; for a LayerConfig, the category that holds its scenario with
    /// the way down to it and its place in its layer (as LayerIndices keeps them).
    /// </summary>
    EpisodeLoadParameter completeParameter(EpisodeLayer json, NetworkModel.ResEpisodeMain res)
    {
        if (param.CharacterId > 0)
        {
            return new EpisodeLoadParameter(param.CharacterId, res.episodeInfo, param.Layer);
        }
        var path = pathTo(json, param.Layer.ScenarioId);
        var loadParam = new EpisodeLoadParameter((EpisodeCategory)path[0], json.layers[path[0]], res);
        loadParam.UpdateLayerIndices(path.Skip(1).ToList());
        return loadParam;
    }

    /// <summary>
    /// The child indices down to the first layer listing the scenario, then its index there; null if none does.
    /// </summary>
    static List<int> pathTo(EpisodeLayer layer, long scenarioId)
    {
        if (layer.layers == null)
        {
            var index = Array.IndexOf(layer.episodeIds, scenarioId);
            return index < 0 ? null : new List<int> { index };
        }
        for (int i = 0; i < layer.layers.Length; i++)
        {
            var path = pathTo(layer.layers[i], scenarioId);
            if (path != null)
            {
                path.Insert(0, i);
                return path;
            }
        }
        return null;
    }

    /// <summary>
    /// The category's layer and, from LayerIndices, each layer below it in turn, the last with its pickup.
    /// </summary>
    void showLayers()
    {
        var indices = param.LayerIndices ?? new List<int> { 0 };
        var layer = param.JsonData;
        foreach (var index in indices.Take(indices.Count - 1))
        {
            listManager.CreateNextData(layer);
            layer = layer.layers[index];
        }
        listManager.CreateNextData(layer, indices.Last());
    }

    /// <summary>
    /// The episodes the character is a main, then a sub character of; its name is the breadcrumb back to them.
    /// </summary>
    void showCharacter(int pickupId)
    {
        var character = CharacterMaster.GetByPK(param.CharacterId);
        breadCrumbsManager.Add(character.CharacterName, () => showCharacter(0));
        var search = new EpisodeSearchMenuData(param.CharacterId);
        var datas = search.MainEpisodeMasters.Concat(search.SubEpisodeMasters)
            .Select(m => (BaseEpisodeListData)new PlayableEpisodeListData(m, listManager))
            .Where(d => d.ReleaseMaster == null || !d.ReleaseMaster.IsHidden);
        listManager.UpdateData(datas, pickupId);
    }

    void updateCounts()
    {
        episodeKeyCountText.text = Player.Instance.GetItemNum(43).ToString();
        friendPointCountText.text = Player.Instance.UserStatus.friendPoint.ToString();
    }
}
