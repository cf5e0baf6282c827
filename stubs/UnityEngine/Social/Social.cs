// Stand-in for UnityEngine.Social: sign-in fails unless a test set a user (Social.SetTestUser); unlocked achievements are recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get; set; }
        }

        // The platform before any plugin is activated; also does the work for PlayGamesPlatform.
        internal class LocalPlatform : ISocialPlatform
        {
            public void Authenticate(ILocalUser user, Action<bool, string> callback)
            {
                bool ok = testUserName != null;
                if (ok)
                {
                    theUser.authenticated = true;
                    theUser.userName = testUserName;
                }
                if (callback != null) callback(ok, ok ? null : "Authentication failed: no signed-in account.");
            }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                bool ok = theUser.authenticated;
                if (ok && progress >= 100.0)
                {
                    lock (UnlockedAchievements)
                        if (!UnlockedAchievements.Contains(achievementID)) UnlockedAchievements.Add(achievementID);
                }
                if (callback != null) callback(ok);
            }
        }

        static readonly LocalUser theUser = new LocalUser { userName = "" };
        static string testUserName;
        internal static readonly LocalPlatform DefaultPlatform = new LocalPlatform();
        internal static string TestServerAuthCode;

        // Test hook: achievement ids reported at 100% progress by a signed-in user, in order.
        public static readonly List<string> UnlockedAchievements = new List<string>();

        public static ILocalUser localUser { get { return theUser; } }

        public static ISocialPlatform Active { get; set; } = DefaultPlatform;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        // Test hook: the next Authenticate succeeds as this user (null: sign-ins fail again);
        // Play Games then hands out serverAuthCode.
        public static void SetTestUser(string userName, string serverAuthCode = "test-server-auth-code")
        {
            testUserName = userName;
            TestServerAuthCode = serverAuthCode;
        }

        // Test hook: signs out, forgets the test user and the unlocked achievements, and restores the default platform.
        public static void ResetForTest()
        {
            SetTestUser(null, null);
            SignOutLocalUser();
            lock (UnlockedAchievements) UnlockedAchievements.Clear();
            Active = DefaultPlatform;
        }

        internal static void SignOutLocalUser()
        {
            theUser.authenticated = false;
            theUser.userName = "";
        }
    }
}
