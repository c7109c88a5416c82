// Stand-in for the Unity engine web requests (UnityEngine.Networking.UnityWebRequest, DownloadHandler,
// DownloadHandlerTexture, UnityWebRequestTexture; UnityEngine.WWWForm): real HTTP through HttpClient on a background
// task; the request's isDone, result and error follow Unity's rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>Form fields posted as application/x-www-form-urlencoded.</summary>
    public partial class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}

namespace UnityEngine.Networking
{
    public partial class DownloadHandler
    {
        internal byte[] _data;

        public byte[] data => _data;
        public string text => _data == null ? "" : Encoding.UTF8.GetString(_data);
        public string error { get; internal set; }

        /// <summary>Runs on the request's task once all bytes are in; returns false when they can't be used.</summary>
        internal virtual bool Complete() => true;
    }

    public partial class DownloadHandlerBuffer : DownloadHandler { }

    public partial class DownloadHandlerTexture : DownloadHandler
    {
        private ImageResult _image;
        private Texture2D _texture;

        internal override bool Complete()
        {
            try
            {
                _image = ImageResult.FromMemory(_data, ColorComponents.RedGreenBlueAlpha);
                return true;
            }
            catch (Exception)
            {
                error = "Failed to decode the downloaded texture";
                return false;
            }
        }

        /// <summary>The downloaded image as a texture (made on the first read), null when there is none.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && _image != null)
                {
                    _texture = new Texture2D(2, 2);
                    _texture.FromRgbaTopDown(_image.Data, _image.Width, _image.Height);
                }
                return _texture;
            }
        }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest webRequest;
        public override bool isDone => webRequest.isDone;
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient _client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private byte[] _body;
        private volatile bool _isDone;
        private UnityWebRequestAsyncOperation _operation;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public float downloadProgress { get; private set; }
        public bool isDone => _isDone;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST")
        {
            downloadHandler = new DownloadHandlerBuffer(), _body = formData.data
        };

        /// <summary>Starts the request on a background task and returns at once; the operation is done when it ends.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be changed");
            _operation = new UnityWebRequestAsyncOperation { webRequest = this };
            result = Result.InProgress;
            Task.Run(Run);
            return _operation;
        }

        private async Task Run()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (_body != null)
                {
                    message.Content = new ByteArrayContent(_body);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using HttpResponseMessage response = await _client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, _cancel.Token);
                long? length = response.Content.Headers.ContentLength;
                using Stream stream = await response.Content.ReadAsStreamAsync(_cancel.Token);
                var bytes = new MemoryStream();
                var buffer = new byte[81920];
                int read;
                while ((read = await stream.ReadAsync(buffer, _cancel.Token)) > 0)
                {
                    bytes.Write(buffer, 0, read);
                    if (length > 0) downloadProgress = (float)bytes.Length / length.Value;
                }
                if (downloadHandler != null) downloadHandler._data = bytes.ToArray();
                if (!response.IsSuccessStatusCode)
                    Finish(Result.ProtocolError, $"HTTP/{response.Version.Major}.{response.Version.Minor} {(int)response.StatusCode} {response.ReasonPhrase}");
                else if (downloadHandler != null && !downloadHandler.Complete())
                    Finish(Result.DataProcessingError, downloadHandler.error);
                else
                    Finish(Result.Success, null);
            }
            catch (OperationCanceledException)
            {
                Finish(Result.ConnectionError, "Request aborted");
            }
            catch (HttpRequestException e)
            {
                Finish(Result.ConnectionError, e.HttpRequestError switch
                {
                    HttpRequestError.NameResolutionError => "Cannot resolve destination host",
                    HttpRequestError.ConnectionError => "Cannot connect to destination host",
                    _ => e.Message
                });
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message);
            }
        }

        private void Finish(Result r, string err)
        {
            result = r;
            error = err;
            downloadProgress = 1f;
            _isDone = true;
        }

        /// <summary>Stops a running request.</summary>
        public void Dispose()
        {
            // Only a running request is stopped here. Unity's Dispose also frees the request's
            // native resources, so the request cannot be used afterwards.
            if (!_isDone) _cancel.Cancel();
        }
    }
}
