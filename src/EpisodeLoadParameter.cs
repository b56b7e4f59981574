using System.Collections.Generic;
using NetworkModel;

/// <summary>
/// What the episode list scene opens on: a category layer from the episode top (with the player's
/// episode state), a character's episodes, or a position in the layer tree to restore.
/// </summary>
public class EpisodeLoadParameter : ISceneLoadParameter
{
	/// <summary>
	/// A place in the layer tree: the scenario to reach, the layer it is found under and the item
	/// picked up in the list.
	/// </summary>
	public class LayerConfig
	{
		public long ScenarioId { get; private set; }
		public int LayerIndex { get; private set; }
		public int PickupId { get; private set; }

		public LayerConfig(long scenarioId, int layerIndex, int pickupId)
		{
			ScenarioId = scenarioId;
			LayerIndex = layerIndex;
			PickupId = pickupId;
		}
	}

	public EpisodeCategory Category { get; private set; }
	/// <summary> 0 or less when the list is not for one character. </summary>
	public int CharacterId { get; private set; }
	public EpisodeLayer JsonData { get; private set; }
	public EpisodeInfo EpisodeInfo { get; private set; }
	public LayerConfig Layer { get; private set; }
	/// <summary> The path of layer indices down the tree, then the pickup position. </summary>
	public List<int> LayerIndices { get; private set; }

	public EpisodeLoadParameter(EpisodeCategory category, EpisodeLayer jsonData, ResEpisodeMain res)
	{
		Category = category;
		JsonData = jsonData;
		EpisodeInfo = res.episodeInfo;
	}

	public EpisodeLoadParameter(int characterId, EpisodeInfo episodeInfo = null, LayerConfig layer = null)
	{
		CharacterId = characterId;
		EpisodeInfo = episodeInfo;
		Layer = layer;
	}

	public EpisodeLoadParameter(LayerConfig layer)
	{
		Layer = layer;
	}

	public void UpdateLayerIndices(List<int> layerIndices)
	{
		LayerIndices = layerIndices;
	}
}
