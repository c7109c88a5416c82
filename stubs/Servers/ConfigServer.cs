// Stand-in for the configuration server that AppConfiguration.configUrl names: answers the form
// posts from the files of a folder and serves that folder's files by path, on the framework's own web
// server (Kestrel).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace StandIns
{
    /// <summary>
    /// POST option=X answers "valid_json_" + X.json, or X.txt as it is, or "invalid_option";
    /// a post without option answers "invalid_request". GET / answers 200, GET /path the file.
    /// </summary>
    public class ConfigServer : IDisposable
    {
        private readonly string _folder;
        private readonly WebApplication _app;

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
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(Url);
            _app = builder.Build();
            _app.Run(Answer);
        }

        /// <summary>
        /// Start, Stop and Dispose wait on the thread pool, so a caller's synchronization context
        /// (the engine's frame loop) is not needed to finish them.
        /// </summary>
        public void Start() => Task.Run(() => _app.StartAsync()).GetAwaiter().GetResult();

        public void Stop() => Task.Run(() => _app.StopAsync()).GetAwaiter().GetResult();

        public void Dispose() => Task.Run(() => _app.DisposeAsync().AsTask()).GetAwaiter().GetResult();

        private async Task Answer(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            byte[] body;
            string path = Uri.UnescapeDataString(request.Path.Value ?? "").TrimStart('/');
            if (request.Method == "POST")
            {
                string form = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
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
            response.ContentLength = body.Length;
            await response.Body.WriteAsync(body);
        }
    }
}
