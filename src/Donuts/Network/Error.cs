using Donuts.Datas;

namespace Donuts.Network
{
	/// <summary>
	/// A failed request: the server's errorCode and errorMessage, or code 0 when the server could
	/// not be reached.
	/// </summary>
	public class Error
	{
		public Error()
		{
		}

		public Error(int errorCode, string errorMessage)
		{
			this.errorCode = errorCode;
			this.errorMessage = errorMessage;
		}

		[JsonField] public int errorCode { get; private set; }
		[JsonField] public string errorMessage { get; private set; }
	}
}
