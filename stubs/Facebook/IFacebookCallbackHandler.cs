// Stand-in for the Facebook SDK's Facebook.Unity.IFacebookCallbackHandler (SDK not available here): src's IMobileFacebookCallbackHandler derives from it; nothing calls it.
namespace Facebook.Unity
{
    public interface IFacebookCallbackHandler
    {
    }
}
