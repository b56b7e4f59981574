using System;
using System.Collections;
using System.Text;
using Donuts.Datas;
using UnityEngine;

namespace Donuts.Network
{
	/// <summary>
	/// One API call, made by ApiClient.MakeRequest and sent by running Connect() as a coroutine.
	/// OnError starts with DefaultError subscribed; callers that handle errors themselves remove it.
	/// Connect may be run again (a retry sends the same request anew).
	/// </summary>
	public class Request<T> where T : BaseResponse
	{
		readonly ApiClient client;
		readonly string apiName;
		readonly IParam param;

		/// <summary> Raised with the parsed response (null when the body was empty). </summary>
		public event Action<T> OnSuccess;
		/// <summary> Raised with the server's error, or code 0 when the server could not be reached. </summary>
		public event Action<Error> OnError;
		/// <summary> Raised after OnSuccess or OnError, with the response or null. </summary>
		public event Action<T> OnFinish;
		/// <summary>
		/// Raised when the server answers that resources must be downloaded first (ErrorCode.ResourceUpdate),
		/// before the Download scene is loaded; OnError is not raised then.
		/// </summary>
		public event Action OnGotoDownload;

		/// <summary>
		/// When set, a failed connection asks the player and sends again instead of raising OnError.
		/// </summary>
		public bool DoRetry { get; set; }

		public Request(ApiClient client, string apiName, IParam param)
		{
			this.client = client;
			this.apiName = apiName;
			this.param = param ?? new DefaultParam();
			OnError += DefaultError;
		}

		public IEnumerator Connect()
		{
			global::ConnectingManager connecting = global::ConnectingManager.Instance;
			connecting.Activate();

			string url = client.MakeApiUrl(apiName);
			string body = client.MakeBody(apiName, param);
			global::ErrorManager errorManager = global::ErrorManager.Instance;
			if (errorManager != null) {
				errorManager.request_log = url + "?" + param.Param();
			}

			string text;
			string wwwError;
			while (true) {
				using (WWW www = client.CreatePostWWW(url, Encoding.UTF8.GetBytes(body))) {
					yield return www;
					text = www.text;
					wwwError = www.error;
				}
				if (errorManager != null) {
					errorManager.json_log = text;
				}

				bool isObject = text.TrimStart().StartsWith("{", StringComparison.Ordinal);
				Error error = null;
				if (isObject) {
					error = Json.Parse<Error>(text);
					if (error.errorCode == 0) {
						error = null;
					}
				}
				if (error != null) {
					UnityEngine.Debug.Log("API " + apiName + " error " + error.errorCode + ": " + error.errorMessage);
					connecting.Deactivate();
					if ((ErrorCode)error.errorCode == ErrorCode.ResourceUpdate) {
						gotoDownload();
					} else {
						raiseError(error);
					}
					yield break;
				}
				if (string.IsNullOrEmpty(wwwError)) {
					break;
				}

				// The server was not reached or gave no error of its own.
				UnityEngine.Debug.LogWarning("API " + apiName + " failed: " + wwwError);
				connecting.Deactivate();
				if (!DoRetry) {
					raiseError(new Error(0, global::MessageID.ConnectionFailed.GetMessage()));
					yield break;
				}
				bool closed = false;
				global::SimplePopup.OkMessageWindow(global::MessageID.ConnectionRetry, () => closed = true);
				while (!closed) {
					yield return null;
				}
				connecting.Activate();
			}

			connecting.Deactivate();
			UnityEngine.Debug.Log("API " + apiName + " ok");
			// Text that is not JSON throws here; the logged exception reaches ErrorManager, which
			// treats a non-JSON last response as a connection problem.
			T res = Json.Parse<T>(text);
			if (res != null && res.tutorial != null) {
				global::TutorialManager.Instance.UpdateState(res.tutorial);
			}
			if (OnSuccess != null) {
				OnSuccess(res);
			}
			if (OnFinish != null) {
				OnFinish(res);
			}
		}

		/// <summary>
		/// The handling every request starts with: a popup with the error's message. A version-up
		/// error leads to the store, maintenance back to the title screen.
		/// </summary>
		public void DefaultError(Error error)
		{
			// Blocked input would keep the popup from being closed.
			if (global::InputBlocker.Instance != null) {
				global::InputBlocker.Instance.ForceRelease();
			}

			string message = error.errorMessage;
			Action onClose = null;
			switch ((ErrorCode)error.errorCode) {
			case ErrorCode.VersionUp:
				if (string.IsNullOrEmpty(message)) {
					message = global::MessageID.HasUpdate.GetMessage();
				}
				onClose = global::UniStoreOpener.OpenStore;
				break;
			case ErrorCode.Maintenance:
				if (string.IsNullOrEmpty(message)) {
					message = global::MessageID.Maintenance.GetMessage();
				}
				onClose = () => {
					global::SceneManager.Instance.LoadScene(global::Scene.Title);
					global::SceneManager.Instance.ClearStack();
				};
				break;
			}
			if (string.IsNullOrEmpty(message)) {
				message = "Error " + error.errorCode;
			}
			global::SimplePopup.OkMessageWindow(message, onClose);
		}

		/// <summary>
		/// The Download scene fetches the newer resources and then goes back to the scene on screen.
		/// </summary>
		void gotoDownload()
		{
			if (OnGotoDownload != null) {
				OnGotoDownload();
			}
			global::SceneManager.Instance.LoadScene(global::Scene.Download);
			if (OnFinish != null) {
				OnFinish(null);
			}
		}

		void raiseError(Error error)
		{
			if (OnError != null) {
				OnError(error);
			}
			if (OnFinish != null) {
				OnFinish(null);
			}
		}
	}
}
