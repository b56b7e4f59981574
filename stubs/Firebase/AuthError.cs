// Stand-in for Firebase's Firebase.Auth.AuthError (Firebase SDK not available here): the error codes this stand-in raises.
namespace Firebase.Auth
{
    public enum AuthError
    {
        None = 0,
        Failure = 1,
        InvalidCustomToken = 2,
        InvalidCredential = 4,
        ProviderAlreadyLinked = 15,
        NoSuchProvider = 16,
    }
}
