using Donuts.Common;

namespace Donuts.Network
{
	/// <summary>
	/// Runs the coroutines of requests that ApiClient starts itself (no scene object owns them);
	/// created on first use and kept across scene loads.
	/// </summary>
	public class RequestRunner : SingletonMonoBehaviour<RequestRunner>
	{
	}
}
