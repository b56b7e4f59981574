/*
 * Declares the callback delegates, platform and request enums, and result interfaces used by the
 * Facebook Unity calls. Every result interface extends IResult and adds the fields that one kind
 * of call returns. FacebookDelegate<T> accepts only IResult types, so each callback receives a
 * typed result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum FacebookUnityPlatform : int
	{
		Unknown = 0,
		Android = 1,
		IOS = 2,
		WebGL = 3,
		WebPlayer = 4,
	}

	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod : int
	{
		GET = 0,
		POST = 1,
		DELETE = 2,
	}

	public delegate void InitDelegate();

	public enum OGActionType : int
	{
		SEND = 0,
		ASKFOR = 1,
		TURN = 2,
	}

	public enum ShareDialogMode : int
	{
		AUTOMATIC = 0,
		NATIVE = 1,
		WEB = 2,
		FEED = 3,
	}

	/// <summary>
	/// Base of every result: an error string, a cancelled flag, the raw text and a string-keyed
	/// dictionary form.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }
		string TargetUrl { get; }
		string Ref { get; }
		IDictionary<string, object> Extras { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IGroupCreateResult : IResult
	{
		string GroupId { get; }
	}

	/// <summary>
	/// Adds a CallbackId, and being internal it stays hidden outside the assembly.
	/// </summary>
	internal interface IInternalResult : IResult
	{
		string CallbackId { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}
}
