// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleRequest): a bundle is a zip
// archive; each entry is an asset named by the entry's path and read like a Resources file of that
// extension. An asynchronous load is done one frame after it was asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly List<(string name, byte[] data)> m_entries = new List<(string, byte[])>();
        private readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        private AssetBundle() { }

        /// <summary>Reads a zip archive; null, with an error logged, when the data is none.</summary>
        internal static AssetBundle FromZip(string name, byte[] data)
        {
            var bundle = new AssetBundle { name = name };
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var entry in zip.Entries.Where(e => !e.FullName.EndsWith("/")))
                        using (var stream = entry.Open())
                        using (var memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);
                            bundle.m_entries.Add((entry.FullName, memory.ToArray()));
                        }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it is not a valid asset bundle.");
                return null;
            }
            return bundle;
        }

        private static bool IsScene(string entry) { return entry.EndsWith(".unity", StringComparison.OrdinalIgnoreCase); }

        public string[] GetAllAssetNames() { return m_entries.Select(e => e.name).Where(n => !IsScene(n)).ToArray(); }
        public string[] GetAllScenePaths() { return m_entries.Select(e => e.name).Where(IsScene).ToArray(); }

        /// <summary>The asset whose path, file name, or file name without extension is <paramref name="name"/> (any case).</summary>
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        private Object LoadAsset(string name, Type type)
        {
            return Assets(type, e => string.Equals(e, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(e), name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        private Object[] LoadAllAssets(Type type) { return Assets(type, e => true).ToArray(); }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        private AssetBundleRequest LoadAssetAsync(string name, Type type) { var asset = LoadAsset(name, type); return new AssetBundleRequest(asset == null ? new Object[0] : new[] { asset }); }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        private AssetBundleRequest LoadAllAssetsAsync(Type type) { return new AssetBundleRequest(LoadAllAssets(type)); }

        /// <summary>Frees the bundle; with <paramref name="unloadAllLoadedObjects"/> the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var asset in m_loaded.Values) DestroyImmediate(asset);
            m_loaded.Clear();
            m_entries.Clear();
            DestroyImmediate(this);
        }

        /// <summary>The assets of the matching entries, of the type asked, in entry order; each is made once.</summary>
        private IEnumerable<Object> Assets(Type type, Func<string, bool> match)
        {
            foreach (var (entry, data) in m_entries.Where(e => !IsScene(e.name) && match(e.name)).ToArray())
            {
                if (!m_loaded.TryGetValue(entry, out var asset) || asset == null)
                {
                    asset = Resources.FromBytes(Path.GetFileName(entry), data);
                    if (asset == null) continue;
                    m_loaded[entry] = asset;
                }
                if (type.IsInstanceOfType(asset)) yield return asset;
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object[] m_assets;

        internal AssetBundleRequest(Object[] assets)
        {
            m_assets = assets;
            int frame = Time.frameCount;
            m_isDone = () => Time.frameCount > frame;
        }

        public Object asset { get { return m_assets.Length > 0 ? m_assets[0] : null; } }
        public Object[] allAssets { get { return m_assets; } }
    }
}
