// Stand-in for Firebase's Firebase.Auth.FirebaseAuth (Firebase SDK not available here): signs in local users with generated ids and keeps them in memory, no network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        static readonly FirebaseAuth defaultInstance = new FirebaseAuth();

        internal readonly object gate = new object();
        readonly Dictionary<string, FirebaseUser> usersByCustomToken = new Dictionary<string, FirebaseUser>();
        readonly List<FirebaseUser> users = new List<FirebaseUser>();
        FirebaseUser currentUser;

        public static FirebaseAuth DefaultInstance { get { return defaultInstance; } }

        public FirebaseUser CurrentUser
        {
            get { lock (gate) { return currentUser; } }
        }

        // The same custom token always signs in the same local user; a new token gets a new user.
        public Task<FirebaseUser> SignInWithCustomTokenAsync(string token)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(token))
                {
                    return Task.FromException<FirebaseUser>(new FirebaseException((int)AuthError.InvalidCustomToken, "The custom token is empty."));
                }
                FirebaseUser user;
                if (!usersByCustomToken.TryGetValue(token, out user))
                {
                    user = newUser();
                    usersByCustomToken.Add(token, user);
                }
                currentUser = user;
                return Task.FromResult(user);
            }
        }

        // Signs in the user that has this credential linked, or a new local user linked to it.
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            lock (gate)
            {
                if (credential == null || string.IsNullOrEmpty(credential.token))
                {
                    return Task.FromException<FirebaseUser>(new FirebaseException((int)AuthError.InvalidCredential, "The credential is empty."));
                }
                var user = FindUserByCredential(credential);
                if (user == null)
                {
                    user = newUser();
                    user.AddProvider(credential);
                }
                currentUser = user;
                return Task.FromResult(user);
            }
        }

        internal FirebaseUser FindUserByCredential(Credential credential)
        {
            return users.Find(u =>
            {
                var info = u.FindProvider(credential.providerId);
                return info != null && info.UserId == credential.token;
            });
        }

        FirebaseUser newUser()
        {
            var user = new FirebaseUser(this, Guid.NewGuid().ToString("N").Substring(0, 28));
            users.Add(user);
            return user;
        }
    }
}
