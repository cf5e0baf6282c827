// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP POST of a form on a background task.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequest
    {
        readonly string url;
        readonly WWWForm form;
        UnityWebRequestAsyncOperation operation;

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        // Seconds; 0 means no limit.
        public int timeout { get; set; }

        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation in this stub, unlike Unity, which throws
            // once a request has already been sent.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            var content = new FormUrlEncodedContent(form != null ? form.fields : new List<KeyValuePair<string, string>>());
            HttpTransport.Send(HttpMethod.Post, url, content, timeout, outcome =>
            {
                downloadHandler.data = outcome.body;
                if (outcome.networkError != null)
                {
                    isNetworkError = true;
                    error = outcome.networkError;
                }
                else if (outcome.status >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + outcome.statusLine;
                }
                operation.SetDone();
            });
            return operation;
        }
    }
}
