// Helper for the WWW/UnityWebRequest stand-ins: with GAME_SERVER_URL set, requests to *.example hosts go to that server.
using System;

namespace UnityEngine.Networking
{
    internal static class GameServerRedirect
    {
        // "https://game-data.example/GetData.php?x=1" -> GAME_SERVER_URL + "/GetData.php?x=1"; other urls unchanged.
        public static string Rewrite(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            Uri uri;
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
            if (!uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
