/*
 * Carries the unit members, score manager and server result from the live stage into the result
 * scene, where LiveStageResultManager.Data reads them back from the scene load parameter.
 */
using Donuts.Common;
using UnityEngine;

public class LiveStageResultLoadParameter : ISceneLoadParameter
{
	public NetworkModel.UnitMember[] UnitMemberList { get; private set; }

	public ScoreManager ScoreManager { get; private set; }

	public NetworkModel.ResLiveStageResult Result { get; private set; }

	public LiveStageResultLoadParameter(NetworkModel.UnitMember[] unitMemberList, ScoreManager score, NetworkModel.ResLiveStageResult result)
	{
		this.UnitMemberList = unitMemberList;
		this.ScoreManager = score;
		this.Result = result;
	}
}
