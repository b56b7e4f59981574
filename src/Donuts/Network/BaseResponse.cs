namespace Donuts.Network
{
	/// <summary>
	/// Base of every response model. Each model declares its own static ApiName (the path after
	/// the base URL); ApiClient reads the one nearest to the model's type.
	/// </summary>
	public class BaseResponse
	{
		public static string ApiName = string.Empty;

		/// <summary> The player's tutorial step, in the answers that carry it (Request hands it to TutorialManager). </summary>
		[Donuts.Datas.JsonField]
		public NetworkModel.Tutorial tutorial { get; private set; }
	}
}
