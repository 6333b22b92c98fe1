using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyvatix.Tests
{
    /// <summary>Base of the tests: a clean engine before and after each test, a scratch Resources folder
    /// and persistent data folder, and the log lines written meanwhile.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Scratch = Path.Combine(Path.GetTempPath(), "cyvatix-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Logs = new List<string>();

        protected EngineTest()
        {
            EngineHost.Reset();
            Directory.CreateDirectory(Path.Combine(Scratch, "Resources"));
            EngineHost.ResourcesRoot = Path.Combine(Scratch, "Resources");
            Application.persistentDataPath = Path.Combine(Scratch, "Data");
            // WWWLoader keeps the first persistent data path it sees; each test has its own.
            typeof(Cyvatix.Core.WWWLoader).GetField("m_applicationPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, string.Empty);
            Debug.logged += (message, type) => Logs.Add(type + ": " + message);
        }

        /// <summary>Uses the game's own Resources folder (src/Resources, copied to the output).</summary>
        protected static void UseGameResources()
        {
            EngineHost.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        protected void WriteResource(string relativePath, string content)
        {
            string path = Path.Combine(EngineHost.ResourcesRoot, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        protected void WriteResource(string relativePath, byte[] content)
        {
            string path = Path.Combine(EngineHost.ResourcesRoot, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
        }

        /// <summary>Sets a serialized field, as a scene or prefab file does.</summary>
        protected static void Set(object target, string field, object value) { GameScene.Set(target, field, value); }

        public void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(Scratch, true); } catch (IOException) { }
        }
    }
}
