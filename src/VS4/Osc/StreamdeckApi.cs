/*
 * Bridges a button deck and the app over OSC on UDP. Initialize binds one UdpClient to the local
 * port and starts a background thread that parses each packet with OscMessage.FromBytes and queues
 * it. Update drains that queue on the main thread and forwards each press to the camera or media
 * controls. The static setters go through Send, which encodes the message and sends it from the
 * same client to the deck host and port. OnDestroy clears and closes the client, which also ends
 * the receive thread.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace VS4.Osc
{
    /// <summary>
    /// The button deck remote over OSC/UDP. Button states, names and icons are sent to the deck at
    /// _deckHost:_deckPort; presses arrive on _localPort, are queued by the receive thread and
    /// carried out in Update. Calls before Initialize send nothing.
    /// </summary>
    public class StreamdeckApi : MonoBehaviour
    {
        public static StreamdeckApi Instance { get; private set; }

        [SerializeField]
        private string _deckHost = "127.0.0.1";

        [SerializeField]
        private int _deckPort = 9001;

        [SerializeField]
        private int _localPort = 9000;

        [SerializeField]
        private OscImageFormat _imageFormat = OscImageFormat.JPG;

        /// <summary>
        /// Volatile because the receive thread reads it in its loop test while the main thread
        /// replaces it; null means no port is open.
        /// </summary>
        private volatile UdpClient _client;
        /// <summary>
        /// The handoff between the receive thread and Update, so the press handlers run on the main
        /// thread.
        /// </summary>
        private readonly ConcurrentQueue<OscMessage> _presses = new ConcurrentQueue<OscMessage>();

        private void Awake()
        {
            // The last instance to wake becomes the target of every static call.
            Instance = this;
        }

        /// <summary>
        /// Opens the local port for the presses.
        /// </summary>
        public IEnumerator Initialize()
        {
            _client = new UdpClient(_localPort);
            // The thread gets its own reference so it can tell when _client no longer points to
            // it.
            UdpClient client = _client;
            new Thread(() => Receive(client)) { IsBackground = true }.Start();
            yield return null;
        }

        /// <summary>
        /// Runs on its own thread until OnDestroy closes the client; malformed packets are skipped.
        /// </summary>
        private void Receive(UdpClient client)
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            // Ends once OnDestroy or a second Initialize swaps _client; Close makes a blocked
            // Receive throw, the catch takes it, and then this test fails.
            while (_client == client)
            {
                try
                {
                    _presses.Enqueue(OscMessage.FromBytes(client.Receive(ref remote)));
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void Update()
        {
            while (_presses.TryDequeue(out OscMessage press))
            {
                // The first argument is the button index when it is an int, otherwise -1, which
                // the when clauses refuse, so such a press does nothing; unknown addresses are
                // dropped too.
                int index = press.args.Length > 0 && press.args[0] is int i ? i : -1;
                switch (press.address)
                {
                    case "/press/viewpoint" when index >= 0:
                        LiveCameraControl4.SetCameraRemote(index);
                        break;
                    case "/press/hold":
                        LiveCameraControl4.HoldRemote();
                        break;
                    case "/press/speed" when index >= 0:
                        LiveCameraControl4.SetSpeedRemote(index);
                        break;
                    case "/press/media" when index >= 0:
                        UiLiveMediaControl4.PlayMedia(index);
                        break;
                    case "/press/display":
                        UiLiveMediaControl4.ToggleDisplay();
                        break;
                    case "/press/live":
                        UiLiveMediaControl4.SetLiveDisplay();
                        break;
                }
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
            UdpClient client = _client;
            // Cleared before Close so the receive thread sees the change as soon as its Receive
            // fails.
            _client = null;
            client?.Close();
        }

        private static void Send(string address, params object[] args)
        {
            // Drops the message silently before Initialize, after OnDestroy, or when there is no
            // instance.
            if (Instance == null || Instance._client == null)
                return;
            byte[] data = new OscMessage(address, args).ToBytes();
            // Sends from the bound local port, so the deck sees _localPort as the source.
            Instance._client.Send(data, data.Length, Instance._deckHost, Instance._deckPort);
        }

        public static void SetViewpointText(int index, string text) => Send("/viewpoint/text", index, text);
        public static void SetViewpointNormal(int index) => Send("/viewpoint/state", index, "normal");
        public static void SetViewpointActive(int index) => Send("/viewpoint/state", index, "active");
        public static void SetViewpointWait(int index) => Send("/viewpoint/state", index, "wait");

        public static void SetHoldButtonActive() => Send("/hold/state", "active");
        public static void SetHoldButtonNormal() => Send("/hold/state", "normal");

        public static void SetSpeedButtonActive(int index) => Send("/speed/state", index, "active");
        public static void SetSpeedButtonNormal(int index) => Send("/speed/state", index, "normal");

        /// <summary>
        /// The icon goes as a blob encoded per _imageFormat; with None, or no icon, only the name
        /// is sent.
        /// </summary>
        public static void SetMediaButtonIcon(int index, Texture2D icon, string name)
        {
            // This check is needed before _imageFormat is read below; Send checks again.
            if (Instance == null)
                return;
            // Without an icon, or with the format set to None, the message carries only the index
            // and name; otherwise the encoded image follows as a third blob argument.
            if (icon == null || Instance._imageFormat == OscImageFormat.None)
                Send("/media/icon", index, name);
            else
                Send("/media/icon", index, name,
                    Instance._imageFormat == OscImageFormat.JPG ? icon.EncodeToJPG() : icon.EncodeToPNG());
        }

        public static void SetMediaButtonName(int index, string name) => Send("/media/name", index, name);
        public static void SetMediaButtonNormal(int index) => Send("/media/state", index, "normal");
        public static void SetMediaButtonActive(int index) => Send("/media/state", index, "active");
        public static void ClearMediaButton(int index) => Send("/media/clear", index);

        public static void SetLiveButtonNormal() => Send("/live/state", "normal");
        public static void SetLiveButtonActive() => Send("/live/state", "active");

        public static void SetDisplayButtonActive() => Send("/display/state", "active");
        public static void SetDisplayButtonNormal() => Send("/display/state", "normal");
    }
}
