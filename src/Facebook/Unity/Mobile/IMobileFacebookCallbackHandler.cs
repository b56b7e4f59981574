/*
 * Extends the shared callback handler with three mobile completion callbacks, each taking a string
 * message.
 */
namespace Facebook.Unity.Mobile
{
	internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
	{
		void OnAppInviteComplete(string message);
		void OnFetchDeferredAppLinkComplete(string message);
		void OnRefreshCurrentAccessTokenComplete(string message);
	}
}
