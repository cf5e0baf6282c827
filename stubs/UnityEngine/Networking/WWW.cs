// Stand-in for UnityEngine.WWW: a real HTTP GET on a background task; yield it to wait until it is done.
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        volatile bool done;
        string errorText;
        byte[] body = new byte[0];

        public WWW(string url)
        {
            HttpTransport.Send(HttpMethod.Get, url, null, 0, outcome =>
            {
                body = outcome.body;
                errorText = outcome.networkError ?? (outcome.status >= 400 ? outcome.statusLine : null);
                done = true;
            });
        }

        public override bool keepWaiting { get { return !done; } }

        // Null while running and on success.
        public string error { get { return done ? errorText : null; } }

        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
