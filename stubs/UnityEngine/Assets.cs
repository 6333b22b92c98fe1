// Stand-in for the Unity engine: ScriptableObject, TextAsset, Texture/Texture2D, Sprite and
// AudioClip. Images and sounds are blank placeholders that keep only their size or length.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var obj = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(obj);
            Messages.Call(obj, "Awake", null, false);
            Messages.Call(obj, "OnEnable", null, false);
            return obj;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];
        public TextAsset() { }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank placeholder: it keeps the size of the picture and no pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the width and height from a PNG or JPEG header; false when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            var size = ImageHeader.Size(data);
            if (size == null) return false;
            width = size.Value.w; height = size.Value.h;
            return true;
        }
    }

    internal static class ImageHeader
    {
        internal static (int w, int h)? Size(byte[] d)
        {
            if (d == null || d.Length < 24) return null;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return (BigEndian(d, 16), BigEndian(d, 20));
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return ((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]);
                    i += 2 + len;
                }
            }
            return null;
        }
        private static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
        }
    }

    /// <summary>A blank sound placeholder: it keeps its length, channels and frequency, and no samples.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }

        /// <summary>Reads the length from a WAV header; any other sound gets the given length.</summary>
        internal static AudioClip FromBytes(string name, byte[] data, float fallbackLength = 1f)
        {
            if (data != null && data.Length >= 44 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
            {
                int channels = BitConverter.ToInt16(data, 22), rate = BitConverter.ToInt32(data, 24), bits = BitConverter.ToInt16(data, 34);
                int pos = 12;
                while (pos + 8 <= data.Length)
                {
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (data[pos] == 'd' && data[pos + 1] == 'a' && data[pos + 2] == 't' && data[pos + 3] == 'a')
                        return Create(name, size / Math.Max(1, channels * bits / 8), channels, rate, false);
                    pos += 8 + size;
                }
            }
            return Create(name, (int)(fallbackLength * 44100), 1, 44100, false);
        }
    }
}
