// Stand-in for the game server's failure answers (server not available here): {"errorCode": N, "errorMessage": "..."}.
using System;

namespace GameServer
{
	public class ApiError : Exception
	{
		// Codes the game's code names: ErrorCode.Maintenance, and TitleManager's request to drop the local save data
		// (login of a player this server does not know).
		public const int Maintenance = 305;
		public const int DeleteSaveData = 999999999;
		// The stand-in's own codes.
		public const int BadRequest = 400;
		public const int Unauthorized = 401;
		public const int NotFound = 404;
		public const int ServerError = 500;
		public const int WrongPassword = 1001;

		public ApiError(int code, string message) : base(message)
		{
			Code = code;
		}

		public int Code { get; private set; }
	}
}
