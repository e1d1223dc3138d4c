// Stand-in for UnityEngine.Networking: UnityWebRequest over one shared HttpClient. A request is
// performed at once inside SendWebRequest, so the loop never moves on while it is in flight;
// file:// is read from disk; with GAME_SERVER set, http(s) goes to that address instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public abstract class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        /// <summary>UTF-8 (a byte order mark left out); "" when nothing came.</summary>
        public string text => bytes == null ? "" : new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] bytes;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { bytes = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }
        public const string kHttpVerbGET = "GET";

        /// <summary>
        /// Requests time out after 30 seconds (connecting after 5), whereas UnityWebRequest has no
        /// timeout unless its timeout property is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(5),
            UseCookies = false,
        }) { Timeout = TimeSpan.FromSeconds(30) };

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(Uri uri) => new UnityWebRequest(uri.AbsoluteUri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; }
        public string method { get; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public ulong downloadedBytes { get; private set; }
        /// <summary>
        /// Jumps from 0 to 1; Unity reports fractions while a response arrives.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public void SetRequestHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));
        /// <summary>
        /// Does nothing here, whereas Unity's Dispose frees the request's native resources and, by
        /// default, its handlers.
        /// </summary>
        public void Dispose() { }

        /// <summary>Performs the request before returning; the operation is already done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (isDone) throw new InvalidOperationException("UnityWebRequest has already been sent");
            byte[] body = null;
            try
            {
                body = Perform();
            }
            catch (OperationCanceledException)
            {
                Fail("Request timeout");
            }
            catch (HttpRequestException e)
            {
                bool dns = e.InnerException is SocketException se && (se.SocketErrorCode == SocketError.HostNotFound
                    || se.SocketErrorCode == SocketError.TryAgain || se.SocketErrorCode == SocketError.NoData);
                Fail(dns ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e) when (e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                Fail("Cannot connect to destination host");
            }
            downloadedBytes = (ulong)(body?.Length ?? 0);
            if (downloadHandler != null) downloadHandler.bytes = body;
            isDone = true;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        private void Fail(string message)
        {
            result = Result.ConnectionError;
            error = message;
        }

        private byte[] Perform()
        {
            Uri uri = !Uri.TryCreate(url, UriKind.Absolute, out var u) && Path.IsPathRooted(url) ? new Uri(Path.GetFullPath(url)) : u ?? new Uri(url);
            if (uri.IsFile)
            {
                if (!File.Exists(uri.LocalPath))
                {
                    Fail("Cannot connect to destination host");
                    return null;
                }
                result = Result.Success;
                return File.ReadAllBytes(uri.LocalPath);
            }
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server)) uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            var message = new HttpRequestMessage(new HttpMethod(method), uri);
            if (uploadHandler?.bytes != null) message.Content = new ByteArrayContent(uploadHandler.bytes);
            foreach (var h in headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || message.Content == null) continue;
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            using (var response = client.Send(message))
            {
                byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if ((int)response.StatusCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else result = Result.Success;
                return body;
            }
        }
    }
}
