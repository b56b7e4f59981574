// Stand-in for Firebase's Firebase.Auth.IUserInfo (Firebase SDK not available here): one sign-in provider's view of a user.
namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string DisplayName { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    internal class ProviderUserInfo : IUserInfo
    {
        public string DisplayName { get; set; }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
    }
}
