// Stand-in for GooglePlayGames.PlayGamesPlatform: becomes Social.Active; signs in only when a test set a user with Social.SetTestUser.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static void SetConfiguration(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Sign-in and achievement progress go to Social.DefaultPlatform here, not to Google Play
        /// Games services as in the real plugin.
        /// </summary>
        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            Social.DefaultPlatform.Authenticate(user, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.DefaultPlatform.ReportProgress(achievementID, progress, callback);
        }

        // The server auth code of the signed-in user when the configuration asked for one; null otherwise.
        public string GetServerAuthCode()
        {
            if (!Social.localUser.authenticated || !configuration.IsRequestingAuthCode) return null;
            return Social.TestServerAuthCode;
        }

        public void SignOut()
        {
            Social.SignOutLocalUser();
        }
    }
}
