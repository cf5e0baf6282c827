// Stand-in for Firebase.Auth (pre-v11): a local sign-in service; sign-ins give a user with a local id, linking keeps providers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;

namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string ProviderId { get; }
    }

    public class Credential
    {
        internal readonly string token;

        internal Credential(string provider, string token)
        {
            Provider = provider;
            this.token = token;
        }

        public string Provider { get; private set; }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential("playgames.google.com", serverAuthCode);
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken);
        }
    }

    public class UserProfile
    {
        public string DisplayName { get; set; }
    }

    class ProviderInfo : IUserInfo
    {
        public string ProviderId { get; set; }
        public string Token;
    }

    public class FirebaseUser
    {
        readonly object gate = new object();
        readonly List<ProviderInfo> providers = new List<ProviderInfo>();

        internal FirebaseUser(bool anonymous)
        {
            UserId = Guid.NewGuid().ToString("N");
            IsAnonymous = anonymous;
        }

        public string DisplayName { get; private set; }
        public string UserId { get; private set; }
        public bool IsAnonymous { get; private set; }

        public IEnumerable<IUserInfo> ProviderData
        {
            get { lock (gate) return providers.ToArray(); }
        }

        internal bool HasProvider(string provider, string token)
        {
            lock (gate) return providers.Exists(p => p.ProviderId == provider && (token == null || p.Token == token));
        }

        internal void AddProvider(string provider, string token)
        {
            lock (gate)
            {
                providers.RemoveAll(p => p.ProviderId == provider);
                providers.Add(new ProviderInfo { ProviderId = provider, Token = token });
                IsAnonymous = false;
            }
        }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            return FirebaseTasks.Run(() =>
            {
                FirebaseAuth.CheckCredential(credential);
                // Failures here throw InvalidOperationException or ArgumentException, while the
                // SDK faults the task with a FirebaseException carrying an auth error code.
                if (HasProvider(credential.Provider, null))
                    throw new InvalidOperationException("User has already been linked to the given provider.");
                if (FirebaseAuth.FindUser(credential) != null)
                    throw new InvalidOperationException("This credential is already associated with a different user account.");
                AddProvider(credential.Provider, credential.token);
                return this;
            });
        }

        public Task<FirebaseUser> UnlinkAsync(string providerId)
        {
            return FirebaseTasks.Run(() =>
            {
                lock (gate)
                {
                    if (providers.RemoveAll(p => p.ProviderId == providerId) == 0)
                        throw new InvalidOperationException("User was not linked to an account with the given provider.");
                }
                return this;
            });
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            return FirebaseTasks.Run(() =>
            {
                if (profile != null && profile.DisplayName != null) DisplayName = profile.DisplayName;
            });
        }
    }

    public class FirebaseAuth
    {
        static readonly object gate = new object();
        static readonly Dictionary<FirebaseApp, FirebaseAuth> instances = new Dictionary<FirebaseApp, FirebaseAuth>();
        /// <summary>
        /// Users live only in memory in this stub and are lost when the process ends, while the SDK
        /// keeps the signed-in user across restarts.
        /// </summary>
        static readonly List<FirebaseUser> knownUsers = new List<FirebaseUser>();

        FirebaseUser currentUser;

        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            lock (gate)
            {
                FirebaseAuth auth;
                if (!instances.TryGetValue(app, out auth))
                {
                    auth = new FirebaseAuth();
                    instances[app] = auth;
                }
                return auth;
            }
        }

        public FirebaseUser CurrentUser
        {
            get { lock (gate) return currentUser; }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return FirebaseTasks.Run(() =>
            {
                lock (gate)
                {
                    if (currentUser == null || !currentUser.IsAnonymous)
                    {
                        currentUser = new FirebaseUser(true);
                        knownUsers.Add(currentUser);
                    }
                    return currentUser;
                }
            });
        }

        // Signs in the user that holds this credential, or a new user with it.
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return FirebaseTasks.Run(() =>
            {
                CheckCredential(credential);
                lock (gate)
                {
                    // A user is matched by provider and exact token string, so a fresh token for
                    // the same account makes a new user; the SDK matches the provider's account,
                    // not the token.
                    FirebaseUser user = FindUser(credential);
                    if (user == null)
                    {
                        user = new FirebaseUser(false);
                        user.AddProvider(credential.Provider, credential.token);
                        knownUsers.Add(user);
                    }
                    currentUser = user;
                    return user;
                }
            });
        }

        internal static void CheckCredential(Credential credential)
        {
            // Any non-empty token passes in this stub; the SDK has the provider verify it.
            if (credential == null || string.IsNullOrEmpty(credential.token))
                throw new ArgumentException("The supplied auth credential is malformed or has expired.");
        }

        internal static FirebaseUser FindUser(Credential credential)
        {
            lock (gate) return knownUsers.Find(u => u.HasProvider(credential.Provider, credential.token));
        }

        // Test hook: signs everyone out and forgets all users.
        public static void ResetForTest()
        {
            lock (gate)
            {
                foreach (FirebaseAuth auth in instances.Values) auth.currentUser = null;
                knownUsers.Clear();
            }
        }
    }
}
