// Stand-in for UnityEngine.Networking's UnityWebRequest: a real HTTP GET through HttpClient, which
// follows the standard http_proxy variable. Nothing is answered from inside the stand-in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        /// <summary>
        /// Requests give up after 20 seconds here, while Unity's default timeout of zero never
        /// gives up.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        readonly string url;

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Task.Run(Send) };
        }

        async Task Send()
        {
            try
            {
                using var response = await client.GetAsync(url);
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode) downloadHandler.text = body;
                else
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}
