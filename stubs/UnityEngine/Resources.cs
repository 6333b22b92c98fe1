// Stand-in for the Unity engine (UnityEngine.Resources): reads files under EngineHost.ResourcesRoot.
// Text files become TextAssets, images blank Texture2D placeholders of the file's size, sounds
// AudioClip placeholders of the file's length, .asset files (JSON) their ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        internal static readonly string[] TextExtensions = { ".json", ".txt", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        /// <summary>
        /// Only these image extensions, and the sound ones below, are loaded; Unity also imports
        /// other formats such as .tga, .bmp or .psd images and .aif sounds, which FromBytes turns
        /// into null here.
        /// </summary>
        internal static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        internal static readonly string[] SoundExtensions = { ".wav", ".ogg", ".mp3" };

        internal static void ClearCache() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string root = EngineHost.ResourcesRoot;
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal))
            {
                var asset = LoadFile(file);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(EngineHost.ResourcesRoot, path ?? string.Empty);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile).Where(a => a != null && systemTypeInstance.IsInstanceOfType(a)).ToArray();
        }

        private static Object LoadFile(string file)
        {
            string full = Path.GetFullPath(file);
            if (s_cache.TryGetValue(full, out var cached) && cached != null) return cached;
            var asset = FromBytes(Path.GetFileName(file), File.ReadAllBytes(file));
            if (asset != null) s_cache[full] = asset;
            return asset;
        }

        /// <summary>Makes an asset from a file's bytes by its extension (used by Resources and asset bundles).</summary>
        internal static Object FromBytes(string fileName, byte[] data)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(fileName);
            if (ext == ".asset") return Serializer.ReadAsset(System.Text.Encoding.UTF8.GetString(data), name);
            if (TextExtensions.Contains(ext)) return new TextAsset { name = name, m_bytes = data };
            if (ImageExtensions.Contains(ext))
            {
                var texture = new Texture2D(0, 0) { name = name };
                texture.LoadImage(data);
                return texture;
            }
            if (SoundExtensions.Contains(ext)) return AudioClip.FromBytes(name, data);
            return null;
        }
    }
}
