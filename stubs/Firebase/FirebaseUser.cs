// Stand-in for Firebase's Firebase.Auth.FirebaseUser (Firebase SDK not available here): a local user with a generated id; linking and tokens are kept in memory, no network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser : IUserInfo
    {
        readonly FirebaseAuth auth;
        readonly List<ProviderUserInfo> providers = new List<ProviderUserInfo>();
        int tokenSerial;
        string idToken;

        internal FirebaseUser(FirebaseAuth auth, string userId)
        {
            this.auth = auth;
            UserId = userId;
        }

        public string UserId { get; private set; }
        public string DisplayName { get; internal set; }
        public string ProviderId { get { return "firebase"; } }

        public IEnumerable<IUserInfo> ProviderData
        {
            get { lock (auth.gate) { return providers.ToArray(); } }
        }

        // Hands out an id token for this user; a new one when forced or when none was made yet.
        public Task<string> TokenAsync(bool forceRefresh)
        {
            lock (auth.gate)
            {
                if (forceRefresh || idToken == null)
                {
                    tokenSerial++;
                    // Firebase issues signed ID tokens from its servers; this stub builds a plain
                    // local string instead, e.g. local.<UserId>.2 after the second refresh.
                    idToken = "local." + UserId + "." + tokenSerial;
                }
                return Task.FromResult(idToken);
            }
        }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            lock (auth.gate)
            {
                if (credential == null || string.IsNullOrEmpty(credential.token))
                {
                    return fail(AuthError.InvalidCredential, "The credential is empty.");
                }
                if (FindProvider(credential.providerId) != null)
                {
                    return fail(AuthError.ProviderAlreadyLinked, "This user is already linked to " + credential.providerId + ".");
                }
                var owner = auth.FindUserByCredential(credential);
                if (owner != null && owner != this)
                {
                    return fail(AuthError.Failure, "This credential is already associated with a different user account.");
                }
                AddProvider(credential);
                return Task.FromResult(this);
            }
        }

        public Task<FirebaseUser> UnlinkAsync(string provider)
        {
            lock (auth.gate)
            {
                var info = FindProvider(provider);
                if (info == null)
                {
                    return fail(AuthError.NoSuchProvider, "This user is not linked to " + provider + ".");
                }
                providers.Remove(info);
                return Task.FromResult(this);
            }
        }

        internal ProviderUserInfo FindProvider(string providerId)
        {
            return providers.Find(p => p.ProviderId == providerId);
        }

        internal void AddProvider(Credential credential)
        {
            providers.Add(new ProviderUserInfo
            {
                ProviderId = credential.providerId,
                UserId = credential.token,
                DisplayName = string.Empty,
            });
        }

        static Task<FirebaseUser> fail(AuthError error, string message)
        {
            return Task.FromException<FirebaseUser>(new FirebaseException((int)error, message));
        }
    }
}
