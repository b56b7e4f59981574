using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System;

public class PreBossBattleLoadParameter : ISceneLoadParameter
{
	public BattleManager.Type Type { get; protected set; }

	/// <summary>
	/// Supplies the request parameters lazily, so values read inside the getter are taken when the
	/// request is built, not when this object is made.
	/// </summary>
	protected Func<StringParam<long>[]> parametersGetter;

	public RewardData[] RewardDatas { get; protected set; }

	public PreBossBattleLoadParameter()
	{
	}

	/// <summary>
	/// A request for this boss with the parameters of the subclass; onError runs besides the default
	/// error handling.
	/// </summary>
	public Request<T> MakeRequest<T>(Action onError) where T : BaseResponse
	{
		return MakeRequest<T>(e => onError());
	}

	public Request<T> MakeRequest<T>(Action<Error> onError) where T : BaseResponse
	{
		var request = SingletonBase<ApiClient>.Instance.MakeRequest<T>(parametersGetter());
		request.OnError += onError;
		return request;
	}
}
