// Stand-in for the Klak NDI and Syphon plugins (Klak.Ndi.NdiReceiver, NdiSender, NdiFinder; Klak.Syphon.SyphonServer):
// there is no video network; the finder lists the sources named by NDI_SOURCES (comma-separated); a receiver shows the
// source texture of an enabled sender in this program with its ndiName.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Klak.Ndi
{
    public static class NdiFinder
    {
        public static IEnumerable<string> sourceNames => (Environment.GetEnvironmentVariable("NDI_SOURCES") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    public partial class NdiSender : MonoBehaviour
    {
        internal static readonly List<NdiSender> _senders = new List<NdiSender>();

        public string ndiName = "Sender";
        public Texture sourceTexture;

        private void OnEnable() => _senders.Add(this);
        private void OnDisable() => _senders.Remove(this);
    }

    public partial class NdiReceiver : MonoBehaviour
    {
        private RenderTexture _texture;

        public string ndiName { get; set; } = "";

        /// <summary>The receiver's own texture, holding the last frame received (black before any).</summary>
        public RenderTexture texture => _texture != null ? _texture : _texture = new RenderTexture(1920, 1080, 0);

        private void Update()
        {
            NdiSender sender = NdiSender._senders.Find(s => s != null && s.isActiveAndEnabled && s.ndiName == ndiName);
            if (sender == null || sender.sourceTexture == null) return;
            texture.SetSize(sender.sourceTexture.width, sender.sourceTexture.height);
            Graphics.Blit(sender.sourceTexture, texture);
        }

        private void OnDestroy() => Destroy(_texture);
    }
}

namespace Klak.Syphon
{
    public partial class SyphonServer : MonoBehaviour { }
}
