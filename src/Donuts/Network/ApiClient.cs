// Wire format (the game-server stand-in answers this):
//   Request:  HTTP POST {baseURL}/{ApiName}. ApiName is the static field of the response model
//             (e.g. ResFirstSetup.ApiName = "setup/first"; a model without its own uses its base's).
//             Body: application/x-www-form-urlencoded, UTF-8:
//               StringParam  key=value   (built with escape=true: value is sent as its own percent-escaped
//                            UTF-8 form, signed that way; the server unescapes it once more)
//               ListParam    key[]=v1&key[]=v2   (list order; no field at all for an empty list)
//               DictParam    key[k1]=v1&key[k2]=v2
//             Values in invariant culture, bool as true/false, enum as its number.
//             Always pid={UserId} (0 before the first setup), and once a UUID is set
//             sig={lower-case hex HMAC-SHA1, key = UUID, message = ApiName + "?" + every field but sig,
//             unescaped key=value, ordered by key (fields of one key keep their order), joined by '&'}.
//             Header "Authorization: Basic ..." only when GAME_API_BASIC_AUTH ("user:password") is set.
//   Response: a JSON object shaped like the response model: keys are the [JsonField] member names,
//             missing keys keep defaults; an empty body gives a null model.
//             A failure is {"errorCode": <non-zero int>, "errorMessage": "..."} with any HTTP status
//             (ErrorCode: 304 version up, 305 maintenance, 306 resources must be downloaded first: the
//             request raises OnGotoDownload instead of OnError and loads the Download scene). A non-2xx
//             status without such a body counts as a failed connection.
//   UUID handover (setup/first, inheriting, SNS transfer): eud = Base64 of the UUID's UTF-8 bytes
//             encrypted with Triple-DES CBC/PKCS7, key = UTF-8 bytes of BaseSaveData's key,
//             ivs = Base64 of the 8-byte IV (see NetworkUtil.DecryptByTripleDES).
//   Web pages: MakeUrl(path) = {baseURL}/{path}?pid={UserId}[&sig=...], signed as above with
//             message = path + "?pid=" + UserId.
// Base URL: the environment variable GAME_API_URL when set (e.g. http://127.0.0.1:PORT), else the host
// the code names; SetBaseURL changes it at run time.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Donuts.Common;
using NetworkModel;
using UnityEngine;

namespace Donuts.Network
{
	public class ApiClient : SingletonBase<ApiClient>
	{
		const string DefaultBaseURL = "http://api.game.example/";

		string baseURL;
		string uuid;
		readonly string basicAuth;

		public ApiClient()
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			baseURL = string.IsNullOrEmpty(url) ? DefaultBaseURL : url;
			string auth = Environment.GetEnvironmentVariable("GAME_API_BASIC_AUTH");
			basicAuth = string.IsNullOrEmpty(auth) ? null : auth;
		}

		/// <summary> The player's id, sent with every request as pid. </summary>
		public long UserId { get; set; }

		/// <summary> True once the inspection API has answered. </summary>
		public bool InspectionChecked { get; private set; }

		public string GetBaseURL()
		{
			return baseURL;
		}

		public void SetBaseURL(string url)
		{
			baseURL = url;
		}

		/// <summary> The device's secret id; requests are signed with it. </summary>
		public void SetUUID(string uuid)
		{
			this.uuid = uuid;
		}

		/// <summary> Requests go out unsigned until SetUUID is called again. </summary>
		public void RemoveUUID()
		{
			uuid = null;
		}

		public Request<T> MakeRequest<T>(params IParamElement[] elements) where T : BaseResponse
		{
			return MakeRequest<T>(new DefaultParam(elements));
		}

		public Request<T> MakeRequest<T>(IParam param) where T : BaseResponse
		{
			return new Request<T>(this, apiNameOf(typeof(T)), param);
		}

		/// <summary>
		/// Asks the inspection API whether this build is under store review; if so, later requests
		/// go to the URL it names. Then onChecked runs.
		/// </summary>
		public void InspectionCheck(Action onChecked)
		{
			var request = MakeRequest<ResInspection>();
			request.DoRetry = true;
			request.OnSuccess += res => {
				if (res != null && res.review && !string.IsNullOrEmpty(res.url)) {
					SetBaseURL(res.url);
				}
				InspectionChecked = true;
				if (onChecked != null) {
					onChecked();
				}
			};
			// No scene object owns this request; the connecting indicator, which lives through every scene, runs it.
			global::ConnectingManager.Instance.StartCoroutine(request.Connect());
		}

		/// <summary>
		/// On iOS the engine's WWW does not pass an Authorization header set by code, so there the
		/// Basic credentials (if any) are put into the base URL instead.
		/// </summary>
		public void iOSBasicAuthentication()
		{
			if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer || basicAuth == null) {
				return;
			}
			var builder = new UriBuilder(baseURL);
			if (!string.IsNullOrEmpty(builder.UserName)) {
				return;
			}
			int colon = basicAuth.IndexOf(':');
			builder.UserName = colon < 0 ? basicAuth : basicAuth.Substring(0, colon);
			builder.Password = colon < 0 ? string.Empty : basicAuth.Substring(colon + 1);
			baseURL = builder.Uri.AbsoluteUri;
		}

		/// <summary>
		/// The address of a web page of the API server for this player: base URL, path and a query
		/// (pid, sig) that callers may extend with "&amp;key=value".
		/// </summary>
		public string MakeUrl(string path)
		{
			var query = new DefaultParam(new StringParam<long>("pid", UserId));
			string url = join(baseURL, path) + "?" + query.Param();
			if (!string.IsNullOrEmpty(uuid)) {
				url += "&sig=" + NetworkUtil.HmacSha1Hex(uuid, path + "?" + query.Signature());
			}
			return url;
		}

		/// <summary>
		/// A GET of url (a path without scheme is taken relative to the base URL).
		/// </summary>
		public WWW CreateWWW(string url)
		{
			if (url.IndexOf("://", StringComparison.Ordinal) < 0) {
				url = join(baseURL, url);
			}
			Dictionary<string, string> headers = makeHeaders();
			return headers.Count == 0 ? new WWW(url) : new WWW(url, null, headers);
		}

		internal string MakeApiUrl(string apiName)
		{
			return join(baseURL, apiName);
		}

		/// <summary> The form body of a request: its params, pid, and sig when a UUID is set. </summary>
		internal string MakeBody(string apiName, IParam param)
		{
			var fields = new DefaultParam();
			fields.Merge(param);
			fields.AddParam(new StringParam<long>("pid", UserId));
			string body = fields.Param();
			if (!string.IsNullOrEmpty(uuid)) {
				body += "&sig=" + NetworkUtil.HmacSha1Hex(uuid, apiName + "?" + fields.Signature());
			}
			return body;
		}

		internal WWW CreatePostWWW(string url, byte[] body)
		{
			Dictionary<string, string> headers = makeHeaders();
			headers["Content-Type"] = "application/x-www-form-urlencoded";
			return new WWW(url, body, headers);
		}

		Dictionary<string, string> makeHeaders()
		{
			var headers = new Dictionary<string, string>();
			if (basicAuth != null) {
				headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(basicAuth));
			}
			return headers;
		}

		static string join(string baseUrl, string path)
		{
			return baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
		}

		/// <summary>
		/// The ApiName nearest to the model type: its own static field, else its base's.
		/// </summary>
		static string apiNameOf(Type type)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType) {
				FieldInfo field = t.GetField("ApiName", flags);
				string name = field == null ? null : field.GetValue(null) as string;
				if (!string.IsNullOrEmpty(name)) {
					return name;
				}
			}
			throw new ArgumentException(type.Name + " has no ApiName");
		}
	}
}
