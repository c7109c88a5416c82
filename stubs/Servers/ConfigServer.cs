// Stand-in for the configuration server that AppConfiguration.configUrl names: answers the form
// posts from the files of a folder and serves that folder's files by path.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace StandIns
{
    /// <summary>
    /// POST option=X answers "valid_json_" + X.json, or X.txt as it is, or "invalid_option";
    /// a post without option answers "invalid_request". GET / answers 200, GET /path the file.
    /// </summary>
    public class ConfigServer : IDisposable
    {
        private readonly string _folder;
        private readonly HttpListener _listener = new HttpListener();

        public string Url { get; }

        /// <summary>Port 0 takes a free port.</summary>
        public ConfigServer(string folder, int port = 8085)
        {
            _folder = Path.GetFullPath(folder);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            if (_listener.IsListening)
                _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            byte[] body;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            if (request.HttpMethod == "POST")
            {
                string form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                string option = HttpUtility.ParseQueryString(form)["option"];
                string reply;
                if (string.IsNullOrEmpty(option))
                    reply = "invalid_request";
                else if (File.Exists(Path.Combine(_folder, option + ".txt")))
                    reply = File.ReadAllText(Path.Combine(_folder, option + ".txt"));
                else if (File.Exists(Path.Combine(_folder, option + ".json")))
                    reply = "valid_json_" + File.ReadAllText(Path.Combine(_folder, option + ".json"));
                else
                    reply = "invalid_option";
                body = Encoding.UTF8.GetBytes(reply);
                Console.WriteLine("config: POST option=" + option + " -> " + (reply.Length > 40 ? reply.Substring(0, 40) + "..." : reply));
            }
            else
            {
                string file = Path.Combine(_folder, path);
                if (path == "")
                    body = Encoding.UTF8.GetBytes("ok");
                else if (File.Exists(file))
                    body = File.ReadAllBytes(file);
                else
                {
                    response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
                Console.WriteLine("config: GET /" + path + " -> " + response.StatusCode);
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body);
            response.Close();
        }
    }
}
