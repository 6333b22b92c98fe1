/*
 * Covers the core layer: per-platform constants in GlobalConst, the global and local singleton
 * bases, and LocalizationManager with its display components. It also checks CrossSettingsTable,
 * the GameplayBase session and HintBase, and the start panel of the built game scene. Tests write
 * resources, set engine state such as the platform or culture, and advance time or frames with
 * EngineHost before checking results and log lines.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BeldaTor;
using Cyvatix.Core;
using Cyvatix.Gameplay;
using Cyvatix.Localization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Cyvatix.Tests
{
    public class GlobalConstTests : EngineTest
    {
        /// <summary>
        /// Each file is one ConstSettings asset for one platform holding a single string constant.
        /// </summary>
        private void WriteConsts(string file, string platform, string name, string value)
        {
            WriteResource(file + ".asset", "{\"$type\":\"Cyvatix.Core.ConstSettings\",\"m_platform\":\"" + platform + "\",\"m_constants\":[{\"m_type\":\"TypeString\",\"m_name\":\"" + name + "\",\"m_value\":\"" + value + "\"}]}");
        }

        [Fact]
        public void GivesTheConstantOfTheRunningPlatform()
        {
            // Two assets define the same name. Only the one whose m_platform matches
            // Application.platform is used, so Linux gets "Settings/AdMobLinux".
            WriteConsts("ConstAndroid", "ANDROID", "AdMobSettings", "Settings/AdMobAndroid");
            WriteConsts("ConstLinux", "LINUX", "AdMobSettings", "Settings/AdMobLinux");
            Application.platform = RuntimePlatform.LinuxPlayer;

            Assert.Equal("Settings/AdMobLinux", GlobalConst.Instance.GetString("AdMobSettings"));
            Assert.Null(GlobalConst.Instance.GetString("Missing"));
        }

        [Fact]
        public void WithoutSettingsForThePlatformGivesNull()
        {
            // Only an Android asset exists, so on Linux the lookup gives null and logs a warning.
            WriteConsts("ConstAndroid", "ANDROID", "AdMobSettings", "Settings/AdMobAndroid");
            Application.platform = RuntimePlatform.LinuxPlayer;

            Assert.Null(GlobalConst.Instance.GetString("AdMobSettings"));
            Assert.Contains(Logs, l => l.StartsWith("Warning"));
        }
    }

    /// <summary>
    /// Records its awaken and destroy hooks with the object's name, so the test can count them. The
    /// list is static and is cleared at the start of the test.
    /// </summary>
    public class GlobalProbe : SingletonGlobal<GlobalProbe>
    {
        public static List<string> Calls = new List<string>();
        protected override void OnAwaken() { Calls.Add("awaken " + name); }
        protected override void OnDestroyed() { Calls.Add("destroyed " + name); }
    }

    /// <summary>
    /// Captures whether Instance already pointed at this object while OnAwaken ran.
    /// </summary>
    public class LocalProbe : SingletonLocal<LocalProbe>
    {
        public bool InstanceSetOnAwaken;
        protected override void OnAwaken() { InstanceSetOnAwaken = Instance == this; }
    }

    public class SingletonTests : EngineTest
    {
        [Fact]
        public void GlobalIsCreatedOnDemandKeptFirstAndForgottenOnDestroy()
        {
            GlobalProbe.Calls.Clear();
            Assert.False(GlobalProbe.IsInit);
            // Reading Instance creates the object on demand, named after the type, and awakens it
            // exactly once.
            var first = GlobalProbe.Instance;
            Assert.True(GlobalProbe.IsInit);
            Assert.Equal(new[] { "awaken GlobalProbe" }, GlobalProbe.Calls);

            // A second component is destroyed within a frame and its OnAwaken never runs, so Calls
            // still holds one entry.
            var second = new GameObject("Second").AddComponent<GlobalProbe>();
            EngineHost.Frame();
            // Unity's == reports a destroyed object as null, though the C# reference is not null.
            Assert.True(second == null);
            Assert.Same(first, GlobalProbe.Instance);
            Assert.Single(GlobalProbe.Calls);

            // Destroying the kept instance fires OnDestroyed and resets IsInit.
            Object.Destroy(first.gameObject);
            EngineHost.Frame();
            Assert.False(GlobalProbe.IsInit);
            Assert.Equal("destroyed GlobalProbe", GlobalProbe.Calls.Last());
        }

        [Fact]
        public void LocalFindsTheLiveOneAndIsNeverCreated()
        {
            // With none in the scene, Instance gives null and does not create one.
            Assert.Null(LocalProbe.Instance);
            Assert.Empty(Object.FindObjectsOfType<LocalProbe>());

            var live = new GameObject("Local").AddComponent<LocalProbe>();
            Assert.True(live.InstanceSetOnAwaken);
            Assert.Same(live, LocalProbe.Instance);
            var second = new GameObject("Other").AddComponent<LocalProbe>();
            EngineHost.Frame();
            Assert.True(second == null);
            Assert.Same(live, LocalProbe.Instance);
        }
    }

    public class LocalizationTests : EngineTest
    {
        private static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 32, 0, 0, 0, 16, 8, 6, 0, 0, 0 };

        /// <summary>
        /// The header declares 8000 Hz mono 16-bit data of 8000 * 2 * seconds bytes, so Wav(2)
        /// declares 32000 bytes. The clip-length check at 589 expects 2 seconds from that.
        /// </summary>
        private static byte[] Wav(int seconds)
        {
            var data = new byte[44];
            System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(data, 0);
            System.Text.Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(data, 8);
            System.BitConverter.GetBytes(16).CopyTo(data, 16);
            System.BitConverter.GetBytes((short)1).CopyTo(data, 20);
            System.BitConverter.GetBytes((short)1).CopyTo(data, 22);
            System.BitConverter.GetBytes(8000).CopyTo(data, 24);
            System.BitConverter.GetBytes((short)16).CopyTo(data, 34);
            System.Text.Encoding.ASCII.GetBytes("data").CopyTo(data, 36);
            System.BitConverter.GetBytes(8000 * 2 * seconds).CopyTo(data, 40);
            return data;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this table and its assets are written
        /// before every test. "bye" has only an en_US value, and the texture and audio keys point
        /// at the files written below.
        /// </summary>
        public LocalizationTests()
        {
            WriteResource("Lang/localization.json", @"{""languages"":[""en_US"",""ru_RU""],""groups"":[
 {""name"":""menu"",""type"":""text"",""keys"":[
  {""name"":""hello"",""data"":[{""language"":""en_US"",""value"":""Hello""},{""language"":""ru_RU"",""value"":""Привет""}]},
  {""name"":""bye"",""data"":[{""language"":""en_US"",""value"":""Bye""}]}]},
 {""name"":""art"",""type"":""texture"",""keys"":[
  {""name"":""flag"",""data"":[{""language"":""en_US"",""value"":""Art/flag_en""},{""language"":""ru_RU"",""value"":""Art/flag_ru""}]}]},
 {""name"":""voice"",""type"":""audio"",""keys"":[
  {""name"":""greeting"",""data"":[{""language"":""en_US"",""value"":""Voice/hello_en""},{""language"":""ru_RU"",""value"":""Voice/hello_ru""}]}]}]}");
            WriteResource("Art/flag_en.png", Png);
            WriteResource("Art/flag_ru.png", Png);
            WriteResource("Voice/hello_en.wav", Wav(2));
            WriteResource("Voice/hello_ru.wav", Wav(3));
        }

        /// <summary>
        /// Fields are set by reflection on the live singleton, so the manager is expected to read
        /// them when first asked for text.
        /// </summary>
        private LocalizationManager Manager(bool useSystemLanguage = false, int defaultIndex = 0)
        {
            var manager = LocalizationManager.Instance;
            Set(manager, "m_localFolder", "/Lang/");
            Set(manager, "m_doUseSystemLanguage", useSystemLanguage);
            Set(manager, "m_defaultLanguageIndex", defaultIndex);
            return manager;
        }

        [Fact]
        public void LooksUpTextTextureAndSoundByKeyAndIndex()
        {
            var manager = Manager();
            Assert.Equal("en_US", manager.CurrentLanguage);
            Assert.Equal("Hello", manager.GetText("hello"));
            // Index 1 counts text keys in table order: hello is 0 and bye is 1.
            Assert.Equal("Bye", manager.GetText(1));
            Assert.Equal(32, manager.GetTexture("flag").width);
            // Index 0 counts within the texture group and picks "flag".
            Assert.Equal(16, manager.GetTexture(0).height);
            Assert.Equal(2f, manager.GetSound("greeting").length, 3);
            Assert.Equal("hello_en", manager.GetSound(0).name);

            // "greeting" is an audio key, not a text key, so its text index comes back as -1.
            manager.GetText("greeting", out int index);
            Assert.Equal(-1, index);
        }

        [Fact]
        public void UnknownKeysAndMissingTranslationsWarnAndGiveEmpty()
        {
            // Default index 1 selects ru_RU. The five warnings come from the unknown key "nope",
            // the text index 7, "bye" lacking ru_RU, the missing texture, and sound index 3.
            var manager = Manager(defaultIndex: 1);
            Assert.Equal("", manager.GetText("nope"));
            Assert.Equal("", manager.GetText(7));
            Assert.Equal("", manager.GetText("bye"));
            Assert.Null(manager.GetTexture("nope"));
            Assert.Null(manager.GetSound(3));
            Assert.Equal(5, Logs.Count(l => l.StartsWith("Warning")));
        }

        [Fact]
        public void LanguageComesFromTheSystemWhenAskedAndASwitchIsAnnounced()
        {
            // The process culture is swapped to ru-RU and restored in finally, so later tests are
            // unaffected.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
                var manager = Manager(useSystemLanguage: true);
                Assert.Equal("ru_RU", manager.CurrentLanguage);

                var heard = new List<string>();
                manager.OnChangeLanguage.AddListener(heard.Add);
                // de_DE is not in the table and is ignored; ru_RU is already current. Only the
                // switch to en_US is announced.
                manager.CurrentLanguage = "de_DE";
                manager.CurrentLanguage = "ru_RU";
                manager.CurrentLanguage = "en_US";
                Assert.Equal(new[] { "en_US" }, heard);
                Assert.Equal("Hello", manager.GetText("hello"));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ComponentsShowTheirKeyAndFollowALanguageSwitch()
        {
            var manager = Manager();
            var go = new GameObject("Label");
            var label = go.AddComponent<UnityEngine.UI.Text>();
            var text = go.AddComponent<Cyvatix.Localization.Text>();
            var image = go.AddComponent<UnityEngine.UI.Image>();
            var texture = go.AddComponent<Cyvatix.Localization.Texture>();
            var source = go.AddComponent<AudioSource>();
            var sound = go.AddComponent<Cyvatix.Localization.Sound>();
            // The sprite on the Image before the key is set; the test later checks it is not
            // destroyed when the localized sprite replaces it.
            var shared = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
            image.sprite = shared; // set in the inspector from a project asset
            var gone = new GameObject("Gone");
            var goneLabel = gone.AddComponent<UnityEngine.UI.Text>();
            gone.AddComponent<Cyvatix.Localization.Text>().KeyName = "hello";
            // Setting the key already wrote "Hello"; once the component is gone, the label keeps
            // that text through the switch.
            Object.DestroyImmediate(gone.GetComponent<Cyvatix.Localization.Text>());

            text.KeyName = "hello";
            texture.KeyName = "flag";
            sound.KeyName = "greeting";
            // Setting KeyName fills the target components right away, without waiting for a frame.
            Assert.Equal("Hello", label.text);
            Assert.Equal("flag_en", image.sprite.texture.name);
            Assert.False(shared == null);
            Assert.Equal("hello_en", source.clip.name);

            manager.CurrentLanguage = "ru_RU";
            Assert.Equal("Привет", label.text);
            Assert.Equal("Hello", goneLabel.text); // its localized component was destroyed
            Assert.Equal("flag_ru", image.sprite.texture.name);
            Assert.Equal("hello_ru", source.clip.name);
        }
    }

    public class CrossSettingsTableTests : EngineTest
    {
        [Fact]
        public void CellsByNameAndIndexFollowRowsAndColumns()
        {
            var table = new CrossSettingsTable();
            table.AddRow("fire");
            table.AddRow("ice");
            // A repeated row header is ignored, leaving two rows.
            table.AddRow("fire");
            table.AddColumn("wood");
            Assert.Equal(2, table.Rows.Count);

            // Rows and columns index in the order added, so ice and wood is cell [1, 0].
            table["ice", "wood"] = true;
            Assert.True(table[1, 0]);
            Assert.False(table["fire", "wood"]);
            // A column yields one cell per row, and only the ice cell is on.
            Assert.Single(table.GetColumn("wood"), d => d.DoUse);

            // Removing a row drops its cells, so the re-added ice row starts false.
            table.RemoveRow("ice");
            table.AddRow("ice");
            Assert.False(table["ice", "wood"]);
            table.RemoveColumn("wood");
            // Removing the only column leaves no cells at all.
            Assert.Empty(table.TableData);
        }

        [Fact]
        public void UnknownHeadersGiveNullAndLogAnError()
        {
            var table = new CrossSettingsTable();
            table.AddRow("fire");
            table.AddColumn("wood");
            // Four errors: an unknown column, an unknown row, column index 3, and the setter with
            // row index 2. The setter stores nothing.
            Assert.Null(table["fire", "stone"]);
            Assert.Null(table["water", "wood"]);
            Assert.Null(table[0, 3]);
            table[2, 0] = true;
            Assert.Empty(table.TableData);
            Assert.Equal(4, Logs.Count(l => l.StartsWith("Error")));
        }
    }

    public class GameplayTests : EngineTest
    {
        [Fact]
        public void SessionRaisesItsEventsAndCountsSimulatedTime()
        {
            var gameplay = new GameObject("Level").AddComponent<GameplayBase>();
            var heard = new List<string>();
            gameplay.OnWillRun.AddListener(g => heard.Add("willRun"));
            gameplay.OnDidRun.AddListener(g => heard.Add("didRun"));
            gameplay.OnDidPause.AddListener(g => heard.Add("didPause"));
            gameplay.OnDidResume.AddListener(g => heard.Add("didResume"));
            gameplay.OnWillRestart.AddListener(g => heard.Add("willRestart"));
            gameplay.OnDidFinish.AddListener(g => heard.Add("didFinish"));
            gameplay.OnDidStop.AddListener(g => heard.Add("didStop"));

            // Pause before Run is refused. The second of time simulated before Run is not counted
            // in AllDuration.
            Assert.False(gameplay.Pause());
            Assert.Equal(0f, gameplay.AllDuration);
            EngineHost.Run(1f);
            Assert.True(gameplay.Run());
            EngineHost.Run(2f);
            // Only the two seconds simulated while running count.
            Assert.Equal(2f, gameplay.AllDuration, 3);
            Assert.True(gameplay.Pause());
            Assert.True(gameplay.Resume());
            Assert.True(gameplay.Restart());
            Assert.True(gameplay.Finish());
            Assert.True(gameplay.Stop());
            // After Stop, Resume is refused and AllDuration resets to 0. The events fire once
            // each, in call order.
            Assert.False(gameplay.Resume());
            Assert.Equal(0f, gameplay.AllDuration);
            Assert.Equal(new[] { "willRun", "didRun", "didPause", "didResume", "willRestart", "didFinish", "didStop" }, heard);
        }

        [Fact]
        public void AListenerThatStopsTheRunMakesRunFalse()
        {
            var gameplay = new GameObject("Level").AddComponent<GameplayBase>();
            // A listener that stops the session during OnDidRun makes Run itself return false.
            gameplay.OnDidRun.AddListener(g => g.Stop());
            Assert.False(gameplay.Run());
        }

        [Fact]
        public void HintShowsHidesAndHidesItselfAfterItsTime()
        {
            var hint = new GameObject("Hint").AddComponent<HintBase>();
            hint.gameObject.SetActive(false);
            // The hint starts disabled, so Show leaves it inactive until IsEnabled is set.
            hint.Show();
            Assert.False(hint.gameObject.activeSelf);

            hint.IsEnabled = true;
            // Shown for one second: still active at 0.9 s and hidden once 1.1 s have passed.
            hint.Show(1f);
            Assert.True(hint.gameObject.activeSelf);
            EngineHost.Run(0.9f);
            Assert.True(hint.gameObject.activeSelf);
            EngineHost.Run(0.2f);
            Assert.False(hint.gameObject.activeSelf);

            hint.Show();
            // Once disabled, Hide is ignored and the hint stays visible.
            hint.IsEnabled = false;
            hint.Hide();
            Assert.True(hint.gameObject.activeSelf);
        }
    }

    public class StartPanelTests : EngineTest
    {
        [Fact]
        public void StartHidesThePanelStartsTheLevelAndLaterContinuesIt()
        {
            // Builds the real game scene from the game's resources, and one frame runs its
            // start-up.
            UseGameResources();
            var scene = GameScene.Build();
            EngineHost.Frame();
            var controller = GamePlaySceneController.Instance;
            var hint = scene.transform.Find("Canvas/StartPanel/HintText").GetComponent<UnityEngine.UI.Text>();
            // The hint shows the localized tutorial goal, and that text must not be empty.
            Assert.Equal(LocalizationManager.Instance.GetText("goal_txt_tutorial"), hint.text);
            Assert.NotEqual("", hint.text);
            var gameplay = scene.GetComponentInChildren<GameplayBase>();
            var heard = new List<string>();
            gameplay.OnDidRun.AddListener(g => heard.Add("run"));
            gameplay.OnDidResume.AddListener(g => heard.Add("resume"));

            // The click hides the panel, shows the HUD and marks the level started.
            Assert.True(GameScene.Click("StartButton"));
            Assert.False(controller.StartPanel);
            Assert.True(controller.HUD);
            Assert.True(controller.Started);

            // Showing the panel again and clicking resumes the level instead of running it again,
            // so the listeners hear run and then resume.
            controller.StartPanel = true;
            Assert.True(GameScene.Click("StartButton"));
            Assert.False(controller.StartPanel);
            Assert.Equal(new[] { "run", "resume" }, heard);
        }
    }
}
