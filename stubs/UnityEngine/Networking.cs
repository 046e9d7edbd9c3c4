// Stand-in for the engine's web requests (UnityEngine.Networking): UnityWebRequest, its download
// handler and the operation a coroutine waits on. Requests are real: http(s) through one shared
// HttpClient on a background task, file:// read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private readonly DownloadHandler handler = new DownloadHandler();
        private WebDownload download;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>
        /// Starts the request; the returned operation is done when the request has finished.
        /// </summary>
        public AsyncOperation Send()
        {
            download = new WebDownload(url);
            handler.download = download;
            return new WebRequestOperation(download);
        }

        /// <summary>
        /// True when the request could not be made (no network, unknown host, timeout); an HTTP error
        /// status is not an error here, as in the engine.
        /// </summary>
        public bool isError
        {
            get { return error != null; }
        }

        public string error
        {
            get { return download != null && download.isDone ? download.error : null; }
        }

        public DownloadHandler downloadHandler
        {
            get { return handler; }
        }

        /// <summary>
        /// Nothing native to release; a request still running finishes on its own.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        internal WebDownload download;

        /// <summary>
        /// The body as UTF-8 text once the request has finished; null before or after an error.
        /// </summary>
        public string text
        {
            get
            {
                if (download == null || !download.isDone || download.bytes == null)
                {
                    return null;
                }
                return Encoding.UTF8.GetString(download.bytes);
            }
        }
    }

    internal sealed class WebRequestOperation : AsyncOperation
    {
        private readonly WebDownload download;

        internal WebRequestOperation(WebDownload download)
        {
            this.download = download;
        }

        public override bool isDone
        {
            get { return download.isDone; }
        }
    }

    /// <summary>
    /// One download, shared by UnityWebRequest and WWW. http(s) runs on a background task with a 10 s
    /// timeout and fails at once when the device has no network; file:// is read at once.
    /// </summary>
    internal sealed class WebDownload
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        // Written by the background task before done is set.
        internal byte[] bytes;
        internal string error;
        internal int statusCode;
        internal string reasonPhrase;
        private volatile bool done;

        internal WebDownload(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Cannot resolve destination host";
                done = true;
            }
            else
            {
                Task.Run(() => Download(url));
            }
        }

        internal bool isDone
        {
            get { return done; }
        }

        private async Task Download(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    statusCode = (int)response.StatusCode;
                    reasonPhrase = response.ReasonPhrase;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (TaskCanceledException)
            {
                error = "Request timeout";
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException)
            {
                bool unknownHost = ((SocketException)e.InnerException).SocketErrorCode == SocketError.HostNotFound;
                error = unknownHost ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
