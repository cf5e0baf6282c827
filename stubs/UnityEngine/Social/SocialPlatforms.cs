// Stand-in for UnityEngine.SocialPlatforms: the local user and platform interfaces the code calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}
