// Helper for the WWW/UnityWebRequest stand-ins: sends one real HTTP request on a background task.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal class HttpOutcome
    {
        public int status;          // 0 when no response came
        public string statusLine;   // e.g. "404 Not Found"
        public byte[] body = new byte[0];
        public string networkError; // set when no response came
    }

    internal static class HttpTransport
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        // timeoutSeconds <= 0 means no limit. `done` runs on the background task when the request has ended.
        public static void Send(HttpMethod method, string url, HttpContent content, int timeoutSeconds, Action<HttpOutcome> done)
        {
            Task.Run(async () =>
            {
                var outcome = new HttpOutcome();
                using (var cts = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
                {
                    try
                    {
                        var request = new HttpRequestMessage(method, GameServerRedirect.Rewrite(url)) { Content = content };
                        using (HttpResponseMessage response = await client.SendAsync(request, cts.Token))
                        {
                            outcome.status = (int)response.StatusCode;
                            outcome.statusLine = outcome.status + " " + response.ReasonPhrase;
                            outcome.body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        outcome.status = 0;
                        outcome.networkError = "Request timeout";
                    }
                    catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is ArgumentException || e is InvalidOperationException)
                    {
                        outcome.status = 0;
                        outcome.networkError = "Cannot connect to destination host";
                    }
                }
                done(outcome);
            });
        }
    }
}
