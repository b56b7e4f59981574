// Stand-in for Firebase's Firebase.Auth.Credential (Firebase SDK not available here): a provider id and the token it vouches for.
namespace Firebase.Auth
{
    public class Credential
    {
        internal readonly string providerId;
        internal readonly string token;

        internal Credential(string providerId, string token)
        {
            this.providerId = providerId;
            this.token = token;
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken);
        }
    }
}
