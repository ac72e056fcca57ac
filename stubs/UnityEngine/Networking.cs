// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP POST through HttpClient, finished by the frame loop.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class WebRequestAsyncOperation : AsyncOperation { }
    public class DownloadHandler { public string text = string.Empty; }
    public class UnityWebRequest : System.IDisposable
    {
        /// <summary>
        /// Requests here fail after ten seconds, while Unity's default timeout of zero means none.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage request;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode;
        public string error;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        UnityWebRequest(HttpRequestMessage r) { request = r; }
        public static UnityWebRequest Post(string url, Dictionary<string, string> form)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) });
        }
        /// <summary>
        /// Headers that the request collection refuses, such as Content-Type, are dropped silently
        /// here, while Unity sets them.
        /// </summary>
        public void SetRequestHeader(string name, string value) { request.Headers.TryAddWithoutValidation(name, value); }
        public WebRequestAsyncOperation SendWebRequest()
        {
            var op = new WebRequestAsyncOperation();
            var task = Task.Run(async () =>
            {
                try
                {
                    var res = await client.SendAsync(request);
                    responseCode = (long)res.StatusCode;
                    downloadHandler.text = await res.Content.ReadAsStringAsync();
                }
                catch (System.Exception e) { isNetworkError = true; error = e.Message; }
            });
            op.doneCheck = () => task.IsCompleted;
            return op;
        }
        public void Dispose() { request.Dispose(); }
    }
}
