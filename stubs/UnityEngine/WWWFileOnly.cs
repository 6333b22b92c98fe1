// Stand-in for the Unity engine (UnityEngine.WWW), file:// part only, for the UI slides until the full
// WWW stand-in comes: the file is read at once; text, texture and audioClip come from its bytes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        private readonly string m_path;
        private readonly byte[] m_bytes;

        public WWW(string url)
        {
            if (!url.StartsWith("file://", StringComparison.Ordinal)) throw new NotSupportedException("Only file:// URLs are read by this stand-in: " + url);
            m_path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (File.Exists(m_path)) m_bytes = File.ReadAllBytes(m_path);
        }

        public bool isDone { get { return true; } }
        public string text { get { return m_bytes == null ? string.Empty : Encoding.UTF8.GetString(m_bytes); } }

        /// <summary>A placeholder sized from the image header; 8x8 when the data is no image, as the engine gives.</summary>
        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                texture.LoadImage(m_bytes);
                return texture;
            }
        }

        public AudioClip audioClip { get { return m_bytes == null ? null : AudioClip.FromBytes(Path.GetFileNameWithoutExtension(m_path), m_bytes); } }
    }
}
