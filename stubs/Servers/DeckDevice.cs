// Stand-in for the button deck device (a key panel remote that speaks OSC over UDP): it prints each
// message the program sends, keeps the last one per button, and sends the presses asked of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VS4.Osc;

namespace StandIns
{
    public class DeckDevice : IDisposable
    {
        private readonly UdpClient _client;
        private readonly IPEndPoint _app;
        private readonly Dictionary<string, OscMessage> _last = new Dictionary<string, OscMessage>();
        private volatile bool _closed;

        /// <summary>Listens on devicePort; presses go to the program at appHost:appPort.</summary>
        public DeckDevice(int devicePort = 9001, int appPort = 9000, string appHost = "127.0.0.1")
        {
            _client = new UdpClient(new IPEndPoint(IPAddress.Loopback, devicePort));
            _app = new IPEndPoint(IPAddress.Parse(appHost), appPort);
            new Thread(Receive) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The last message for a button: key is the address, followed by the index for indexed
        /// buttons, e.g. "/viewpoint/text 0" or "/hold/state"; null when none came.
        /// </summary>
        public OscMessage Last(string key)
        {
            lock (_last) return _last.TryGetValue(key, out OscMessage message) ? message : null;
        }

        public void Press(string address, params object[] args)
        {
            byte[] data = new OscMessage(address, args).ToBytes();
            _client.Send(data, data.Length, _app);
        }

        public void Dispose()
        {
            _closed = true;
            _client.Close();
        }

        private void Receive()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (!_closed)
            {
                try
                {
                    OscMessage message = OscMessage.FromBytes(_client.Receive(ref remote));
                    string line = Format(message);
                    string key = message.args.Length > 0 && message.args[0] is int index
                        ? message.address + " " + index
                        : message.address;
                    lock (_last) _last[key] = message;
                    Console.WriteLine("deck: " + line);
                }
                catch (Exception e)
                {
                    // Closing the client ends the wait with an exception; only others are shown.
                    if (!_closed && !(e is SocketException))
                        Console.WriteLine("deck: packet skipped: " + e.Message);
                }
            }
        }

        private static string Format(OscMessage message)
        {
            return string.Join(" ", message.args.Select(arg => arg switch
            {
                string s => "\"" + s + "\"",
                byte[] b => "<" + b.Length + " bytes>",
                _ => arg.ToString()
            }).Prepend(message.address));
        }
    }
}
