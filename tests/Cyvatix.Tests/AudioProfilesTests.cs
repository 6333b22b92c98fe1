/*
 * Two test classes drive the audio and profile components through a simulated clock. AudioTests
 * builds Sound and Playlist objects from silent clips, advances time with EngineHost.Run and
 * checks the order of finish events, fades, pauses and shuffling. ProfilesTests builds a manager
 * scene holding one field of each type, saves it, destroys it and builds it again to check what
 * the save files restore. Both classes read warnings and errors from Logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvatix.Audio;
using Cyvatix.Profiles;
using UnityEngine;
using Xunit;
using Step = Cyvatix.Profiles.FieldTutorial.FieldTutorialStep;

namespace Cyvatix.Tests
{
    public class AudioTests : EngineTest
    {
        /// <summary>
        /// Mono clips at 1000 samples per second, so the length in samples is seconds times 1000;
        /// 0.5 s gives 500 samples.
        /// </summary>
        private static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }

        private static T NewSound<T>(bool doLoop, params AudioClip[] clips) where T : SoundBase
        {
            var sound = new GameObject("Sound").AddComponent<T>();
            Set(sound, "m_doLoop", doLoop);
            // A Playlist takes every clip through m_clips. Any other sound takes only the first
            // clip on its AudioSource, and gets no clip when none is given.
            if (sound is Playlist) Set(sound, "m_clips", clips);
            else if (clips.Length > 0) sound.AudioSource.clip = clips[0];
            return sound;
        }

        private static List<string> Record(SoundBase sound)
        {
            var events = new List<string>();
            // The step listener reads the clip that is current when the event fires, so the list
            // names the clip that finished. Finishing everything appends "all".
            sound.OnFinishStep.AddListener(() => events.Add(sound.AudioSource.clip.name));
            sound.OnFinishAll.AddListener(() => events.Add("all"));
            return events;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Sound_PlaysClipAndRaisesOnFinishAllWhenItEnds(bool doLoop)
        {
            var sound = NewSound<Sound>(doLoop, Clip("a", 1f));
            int finished = 0;
            sound.OnFinishAll.AddListener(() => finished++);

            Assert.True(sound.Play());
            Assert.True(sound.AudioSource.isPlaying);
            EngineHost.Run(0.9f);
            Assert.Equal(0, finished);
            // The clip is 1 s long. At 0.9 s nothing has finished. At 3.1 s in total, a single
            // play has finished once and stopped, while a looping one has finished at 1, 2 and 3 s
            // and still plays.
            EngineHost.Run(2.2f);
            Assert.Equal(doLoop ? 3 : 1, finished);
            Assert.Equal(doLoop, sound.AudioSource.isPlaying);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SoundAndPlaylist_PausedWithTheListener_ResumeWhereTheyLeftOff(bool playlist)
        {
            var sound = playlist ? (SoundBase)NewSound<Playlist>(false, Clip("A", 0.5f), Clip("B", 1f)) : NewSound<Sound>(false, Clip("A", 0.5f));
            var events = Record(sound);
            sound.Play();
            EngineHost.Run(0.2f);
            AudioListener.pause = true;
            EngineHost.Run(1f);
            AudioListener.pause = false;

            // Clip A lasts 0.5 s, and the second of paused time must not count. So 0.2 + 0.25 =
            // 0.45 s played raises nothing, and 0.55 s finishes A. The plain sound then also
            // raises "all", while the playlist still has B to play.
            EngineHost.Run(0.25f);
            Assert.Empty(events);
            EngineHost.Run(0.1f);
            Assert.Equal(playlist ? new[] { "A" } : new[] { "A", "all" }, events);
        }

        [Fact]
        public void Sound_WithoutClip_DoesNotPlay()
        {
            Assert.False(NewSound<Sound>(false).Play());
            Assert.Contains(Logs, l => l.StartsWith("Warning:"));
        }

        [Fact]
        public void Sound_StopWithTime_FadesOutThenStopsWithoutFinishEvents()
        {
            var sound = NewSound<Sound>(false, Clip("a", 10f));
            var events = Record(sound);
            sound.Play();
            EngineHost.Run(1f);

            // Stop(1f) fades out over one second. Halfway through, the volume is near the middle.
            // After 1.1 s playback has stopped and the volume is back at 1 for the next play. A
            // stop is not a finish, so even 10 s later no event has been raised.
            sound.Stop(1f);
            EngineHost.Run(0.5f);
            Assert.True(sound.AudioSource.isPlaying);
            Assert.InRange(sound.AudioSource.volume, 0.3f, 0.7f);
            EngineHost.Run(0.6f);
            Assert.False(sound.AudioSource.isPlaying);
            Assert.Equal(1f, sound.AudioSource.volume);
            EngineHost.Run(10f);
            Assert.Empty(events);
        }

        [Fact]
        public void Sound_Restart_PlaysFromTheStart()
        {
            var sound = NewSound<Sound>(false, Clip("a", 1f));
            var events = Record(sound);
            sound.Play();
            EngineHost.Run(0.6f);

            // Restart at 0.6 s sends the 1 s clip back to its start. 0.6 s later, when the first
            // play would have ended, it still plays with no events. 1.1 s after the restart it has
            // finished once.
            Assert.True(sound.Restart());
            EngineHost.Run(0.6f);
            Assert.True(sound.AudioSource.isPlaying);
            Assert.Empty(events);
            EngineHost.Run(0.5f);
            Assert.Equal(new[] { "a", "all" }, events);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Playlist_PlaysClipsInOrder_StepAfterEach_AllAfterLast_LoopStartsNewRound(bool doLoop)
        {
            var list = NewSound<Playlist>(doLoop, Clip("A", 1f), Clip("B", 1f));
            var events = Record(list);

            Assert.True(list.Play());
            Assert.Equal("A", list.AudioSource.clip.name);
            // With two 1 s clips, B plays at 1.5 s and both have finished at 2.5 s. A single round
            // ends with "all"; a looping playlist raises no "all" and has already begun the next
            // round with A.
            EngineHost.Run(1.5f);
            Assert.Equal("B", list.AudioSource.clip.name);
            EngineHost.Run(1f);

            Assert.Equal(doLoop ? new[] { "A", "B" } : new[] { "A", "B", "all" }, events);
            Assert.Equal(doLoop, list.AudioSource.isPlaying);
            if (doLoop) Assert.Equal("A", list.AudioSource.clip.name);
        }

        [Fact]
        public void Playlist_Shuffle_NeverOpensRoundWithClipJustHeard()
        {
            var list = NewSound<Playlist>(true, Clip("A", 0.1f), Clip("B", 0.1f), Clip("C", 0.1f));
            list.DoShuffle = true;
            var heard = Record(list);

            list.Play();
            // Three 0.1 s clips over 6.05 s give at least 60 finished clips. Read in blocks of
            // three, each block is one round holding every clip once, and the first clip of a
            // round differs from the last clip of the round before.
            EngineHost.Run(6.05f);

            Assert.True(heard.Count >= 60);
            for (int round = 0; round + 3 <= heard.Count; round += 3)
            {
                Assert.Equal(3, heard.Skip(round).Take(3).Distinct().Count());
                if (round > 0) Assert.NotEqual(heard[round - 1], heard[round]);
            }
        }

        [Fact]
        public void Playlist_Empty_ReturnsFalseWithWarning()
        {
            var list = NewSound<Playlist>(false);
            Assert.False(list.Play());
            Assert.Contains(Logs, l => l.StartsWith("Warning:") && l.Contains("пуст"));
        }

        [Fact]
        public void Playlist_StopWithFadeAndRestart_StartFreshRound()
        {
            var list = NewSound<Playlist>(false, Clip("A", 1f), Clip("B", 1f), Clip("C", 1f));
            var events = Record(list);
            list.Play();
            EngineHost.Run(1.5f);

            // The stop comes 0.5 s into B, so 0.3 s into the 1 s fade the volume is still falling.
            // The cut-off B raises no step, so only A is recorded.
            list.Stop(1f);
            EngineHost.Run(0.3f);
            Assert.True(list.AudioSource.isPlaying);
            Assert.InRange(list.AudioSource.volume, 0.5f, 0.9f);
            EngineHost.Run(0.8f);
            Assert.False(list.AudioSource.isPlaying);
            Assert.Equal(new[] { "A" }, events);

            // Play after a stop starts a new round at A instead of resuming B, and Restart 1.5 s
            // in also goes back to A. The final list is A from the first round and A from the
            // second play, then the restarted round's A, B and C at 1, 2 and 3 s, and its "all".
            Assert.True(list.Play());
            Assert.Equal("A", list.AudioSource.clip.name);
            EngineHost.Run(1.5f);
            Assert.True(list.Restart());
            Assert.Equal("A", list.AudioSource.clip.name);
            EngineHost.Run(3.5f);
            Assert.Equal(new[] { "A", "A", "A", "B", "C", "all" }, events);
        }
    }

    public class ProfilesTests : EngineTest
    {
        /// <summary>
        /// Built on the first Start and reused by every Restart, so profiles loaded from disk come
        /// from the same prefab, with fields score, tutorial and nick.
        /// </summary>
        private Profile m_prefab;

        /// <summary>The folder holding the app's data folder "files" (debug saves go beside it).</summary>
        private string SaveRoot { get { return Scratch + "/"; } }

        /// <summary>
        /// Points the app's data folder into Scratch before any manager starts, so the save files
        /// land there.
        /// </summary>
        public ProfilesTests() { Application.persistentDataPath = SaveRoot + "files"; }

        /// <summary>
        /// Adds a field component and gives it the name that GetField looks it up by.
        /// </summary>
        private static T Field<T>(GameObject go, string name) where T : FieldBase
        {
            var field = go.AddComponent<T>();
            Set(field, "m_name", name);
            return field;
        }

        /// <summary>The scene: the manager with its general fields, a profile prefab, optionally a "Player" profile.</summary>
        private ProfilesManager Start(float version = 1f, bool withPlayer = false)
        {
            if (m_prefab == null)
            {
                m_prefab = new GameObject("ProfilePrefab").AddComponent<Profile>();
                Field<FieldInt>(m_prefab.gameObject, "score");
                Field<FieldTutorial>(m_prefab.gameObject, "tutorial");
                Field<FieldString>(m_prefab.gameObject, "nick");
            }
            var go = new GameObject("Profiles");
            // The manager stays inactive while version, prefab and fields are added, so it starts
            // at SetActive(true) with all of them present.
            go.SetActive(false);
            var manager = go.AddComponent<ProfilesManager>();
            Set(manager, "m_version", version);
            Set(manager, "m_prefabProfile", m_prefab);
            Field<FieldTutorial>(go, "tutorial");
            Field<FieldBool>(go, "bool");
            Field<FieldInt>(go, "int");
            Field<FieldFloat>(go, "float");
            Field<FieldFloatOne>(go, "one");
            Field<FieldString>(go, "string");
            Field<FieldVector2>(go, "v2");
            Field<FieldVector3>(go, "v3");
            Field<FieldVector4>(go, "v4");
            Field<FieldRect>(go, "rect");
            Field<FieldPacksList>(go, "packs");
            if (withPlayer)
            {
                // Player is a copy of the prefab placed under the manager before it starts.
                // Restart never adds it again, so after a restart it comes back only from the
                // saved files.
                var player = UnityEngine.Object.Instantiate(m_prefab);
                player.name = "Player";
                player.transform.parent = go.transform;
            }
            go.SetActive(true);
            return manager;
        }

        private ProfilesManager Restart(ProfilesManager manager, float version = 1f)
        {
            // Destroying the old manager before building a new one makes the pair act as a new run
            // that must restore everything from the files.
            UnityEngine.Object.DestroyImmediate(manager.gameObject);
            return Start(version);
        }

        private static string[] Names(ProfilesManager manager) { return manager.AllProfiles.Select(p => p.name).OrderBy(n => n).ToArray(); }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FirstStart_WritesFiles_AndEveryFieldTypeSurvivesSaveAndNewStart(bool debugBuild)
        {
            Debug.isDebugBuild = debugBuild;
            var manager = Start(withPlayer: true);
            // Debug builds save JSON into files_d1 beside the data folder (save.json,
            // profiles/Player.json). Release builds save binary into the data folder (save.bin,
            // profiles/Player.prf). The files already exist right after Start, before any Save.
            string dir = SaveRoot + (debugBuild ? "files_d1/" : "files/");
            string general = dir + (debugBuild ? "save.json" : "save.bin"), player = dir + "profiles/Player" + (debugBuild ? ".json" : ".prf");
            Assert.True(File.Exists(general));
            Assert.True(File.Exists(player));
            Assert.Equal(debugBuild, File.ReadAllText(general).StartsWith("{"));

            var tutorial = manager.GetField<FieldTutorial>("tutorial");
            tutorial.IsOver = true;
            tutorial.Steps = new List<Step> { new Step { Name = "tap", IsOver = true }, new Step { Name = "swipe" } };
            manager.GetField<FieldBool>("bool").Value = true;
            manager.GetField<FieldInt>("int").Value = 7;
            manager.GetField<FieldFloat>("float").Value = 2.5f;
            // The reload below expects 1, so a FieldFloatOne value above 1 is kept as 1.
            manager.GetField<FieldFloatOne>("one").Value = 1.7f;
            manager.GetField<FieldString>("string").Value = "hi";
            manager.GetField<FieldVector2>("v2").Value = new Vector2(1, 2);
            manager.GetField<FieldVector3>("v3").Value = new Vector3(1, 2, 3);
            manager.GetField<FieldVector4>("v4").Value = new Vector4(1, 2, 3, 4);
            manager.GetField<FieldRect>("rect").Value = new Rect(1, 2, 3, 4);
            var level = new FieldLevel { Name = "l1", IsPassed = true, MaxCountStars = 3, CountStars = 2, CustomFields = new[] { new FieldLevel.CustomField { Name = "k", Value = "v" } } };
            manager.GetField<FieldPacksList>("packs").Packs = new[] { new FieldPack { Name = "forest", IsBought = true, Levels = new[] { level } } };
            var profile = manager.GetProfile("Player");
            profile.GetField<FieldInt>("score").Value = 9;
            profile.GetField<FieldTutorial>("tutorial").Steps = new List<Step> { new Step { Name = "intro", IsOver = true } };
            profile.GetField<FieldString>("nick").Value = "bob";
            Assert.True(manager.Save());

            manager = Restart(manager);
            tutorial = manager.GetField<FieldTutorial>("tutorial");
            Assert.True(tutorial.IsOver);
            Assert.Equal(new[] { "tap:True", "swipe:False" }, tutorial.Steps.Select(s => s.Name + ":" + s.IsOver));
            Assert.True(manager.GetField<FieldBool>("bool").Value);
            Assert.Equal(7, manager.GetField<FieldInt>("int").Value);
            Assert.Equal(2.5f, manager.GetField<FieldFloat>("float").Value);
            Assert.Equal(1f, manager.GetField<FieldFloatOne>("one").Value);
            Assert.Equal("hi", manager.GetField<FieldString>("string").Value);
            Assert.Equal(new Vector2(1, 2), manager.GetField<FieldVector2>("v2").Value);
            Assert.Equal(new Vector3(1, 2, 3), manager.GetField<FieldVector3>("v3").Value);
            Assert.Equal(new Vector4(1, 2, 3, 4), manager.GetField<FieldVector4>("v4").Value);
            Assert.Equal(new Rect(1, 2, 3, 4), manager.GetField<FieldRect>("rect").Value);
            var pack = manager.GetField<FieldPacksList>("packs").GetPack("forest");
            Assert.True(pack.IsBought);
            level = pack.GetLevel("l1");
            Assert.Equal("True 3 2 k=v", level.IsPassed + " " + level.MaxCountStars + " " + level.CountStars + " " + level.CustomFields[0].Name + "=" + level.CustomFields[0].Value);
            profile = manager.GetProfile("Player");
            Assert.Equal(9, profile.GetField<FieldInt>("score").Value);
            Assert.Equal("intro", profile.GetField<FieldTutorial>("tutorial").Steps.Single().Name);
            Assert.Equal("bob", profile.GetField<FieldString>("nick").Value);
        }

        [Fact]
        public void ReleaseSave_OverLongerFile_LeavesNoOldBytes()
        {
            Debug.isDebugBuild = false;
            var manager = Start(withPlayer: true);
            var nick = manager.GetProfile("Player").GetField<FieldString>("nick");
            nick.Value = new string('x', 500);
            manager.Save();
            nick.Value = "bob";
            manager.Save();

            byte[] bytes = File.ReadAllBytes(SaveRoot + "files/profiles/Player.prf");
            // The test expects the first four bytes of a release profile file to hold its length.
            // After a 500-character nick is overwritten by "bob", that length must still equal the
            // file size, so no tail of the longer save remains.
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 0));
        }

        [Fact]
        public void MajorVersionChange_WipesSaves_MinorKeepsThem()
        {
            Debug.isDebugBuild = false;
            var manager = Start(1.2f);
            manager.CreateProfile("a");
            manager.GetField<FieldInt>("int").Value = 7;
            manager.Save();

            // In the expected results, going from 1.2 to 1.9 keeps the value 7 and profile a
            // without a warning, while going to 2 wipes both and logs a warning.
            manager = Restart(manager, 1.9f);
            Assert.Equal(7, manager.GetField<FieldInt>("int").Value);
            Assert.Equal(new[] { "a" }, Names(manager));
            Assert.DoesNotContain(Logs, l => l.StartsWith("Warning:"));

            manager = Restart(manager, 2f);
            Assert.Equal(0, manager.GetField<FieldInt>("int").Value);
            Assert.Empty(manager.AllProfiles);
            Assert.Contains(Logs, l => l.StartsWith("Warning:"));
        }

        [Fact]
        public void CreateDeleteProfiles_AndCurrentNameKeptAcrossStarts()
        {
            var manager = Start();
            Assert.True(manager.CreateProfile("a"));
            Assert.True(manager.CreateProfile("b"));
            Assert.False(manager.CreateProfile("a"));
            manager.CurrentName = "b";
            manager.Save();

            manager = Restart(manager);
            Assert.Equal(new[] { "a", "b" }, Names(manager));
            Assert.Equal("b", manager.CurrentName);

            // Deleting the current profile moves CurrentName to the one that remains and removes
            // its file from the debug save folder. Deleting the same name again returns false.
            Assert.True(manager.DeleteProfile("b"));
            Assert.Equal("a", manager.CurrentName);
            Assert.False(File.Exists(SaveRoot + "files_d1/profiles/b.json"));
            Assert.False(manager.DeleteProfile("b"));

            manager = Restart(manager);
            Assert.Equal(new[] { "a" }, Names(manager));
            Assert.Equal("a", manager.CurrentName);

            manager.DeleteAllProfiles();
            // The effect of DeleteAllProfiles is checked only after a frame has run. From then on
            // the current name is null, and it stays null after a restart.
            EngineHost.Frame();
            Assert.Empty(manager.AllProfiles);
            Assert.Null(manager.CurrentName);
            manager = Restart(manager);
            Assert.Empty(manager.AllProfiles);
            Assert.Null(manager.CurrentName);
        }

        [Fact]
        public void GetField_ByNameAndType_MissingOneLogged()
        {
            var manager = Start(withPlayer: true);
            Assert.Equal("int", manager.GetField<FieldInt>("int").Name);
            Assert.Null(manager.GetField<FieldInt>("missing"));
            Assert.Null(manager.GetField<FieldBool>("int"));
            // A missing name and a name held by a field of another type both return null and log
            // one warning each, two in total. A profile's missing field logs an error naming it
            // instead.
            Assert.Equal(2, Logs.Count(l => l.StartsWith("Warning:")));

            var player = manager.GetProfile("Player");
            Assert.Equal("nick", player.GetField<FieldString>("nick").Name);
            Assert.Null(player.GetField<FieldInt>("missing"));
            Assert.Contains(Logs, l => l.StartsWith("Error:") && l.Contains("missing"));
        }

        [Fact]
        public void Fields_RaiseOnChange_OnlyWhenValueChanges()
        {
            var go = new GameObject("Fields");
            var changes = new List<string>();
            var b = go.AddComponent<FieldBool>(); b.OnChange.AddListener(v => changes.Add("bool " + v));
            var i = go.AddComponent<FieldInt>(); i.OnChange.AddListener(v => changes.Add("int " + v));
            var one = go.AddComponent<FieldFloatOne>(); one.OnChange.AddListener(v => changes.Add("one " + v));
            var s = go.AddComponent<FieldString>(); s.OnChange.AddListener(v => changes.Add("string " + v));
            var v2 = go.AddComponent<FieldVector2>(); v2.OnChange.AddListener(v => changes.Add("v2 " + v.x));
            var rect = go.AddComponent<FieldRect>(); rect.OnChange.AddListener(v => changes.Add("rect " + v.width));
            var t = go.AddComponent<FieldTutorial>(); t.OnChange.AddListener(v => changes.Add("tutorial " + v.IsOver));

            // Each field's first assignment equals its starting value and the third repeats the
            // second, so each field raises one event. The rectangle raises on Width = 2 but not
            // for an equal Rect, and FieldFloatOne reports "one 1" because 1.7 is kept as 1.
            b.Value = false; b.Value = true; b.Value = true;
            i.Value = 0; i.Value = 4; i.Value = 4;
            one.Value = 1.7f; one.Value = 1.7f; one.Value = 1f;
            s.Value = ""; s.Value = "x"; s.Value = "x";
            v2.Value = Vector2.zero; v2.X = 1; v2.X = 1;
            rect.Width = 2; rect.Width = 2; rect.Value = new Rect(0, 0, 2, 0);
            t.IsOver = false; t.IsOver = true; t.IsOver = true;

            Assert.Equal(new[] { "bool True", "int 4", "one 1", "string x", "v2 1", "rect 2", "tutorial True" }, changes);
        }

        [Fact]
        public void PacksList_OpenBuyPass_StarsAndLookups()
        {
            // Every level starts locked, with a maximum of 3 stars.
            FieldLevel Level(string name) { return new FieldLevel { Name = name, IsLocked = true, MaxCountStars = 3 }; }
            var packs = new GameObject("Packs").AddComponent<FieldPacksList>();
            packs.Packs = new[]
            {
                new FieldPack { Name = "forest", IsLocked = true, Levels = new[] { Level("l1"), Level("l2") } },
                new FieldPack { Name = "sea", IsLocked = true, Levels = new[] { Level("s1") } },
            };

            // Opening and buying are separate flags: sea is unlocked by name, and forest is bought
            // by index yet stays locked.
            packs.OpenPack("sea", true);
            packs.BuyPack(0, true);
            Assert.False(packs.GetPack(1).IsLocked);
            Assert.True(packs.GetPack("forest").IsBought);
            Assert.True(packs.GetPack("forest").IsLocked);

            var forest = packs.GetPack("forest");
            // Levels work the same way: l2 is opened by name and bought by index, and l1 is only
            // marked passed, which gives the locked, bought and passed triples checked below.
            forest.OpenLevel("l2", true);
            forest.BuyLevel(1, true);
            forest.PassedLevel("l1", true);
            Assert.Equal("True False True|False True False", string.Join("|", forest.Levels.Select(l => l.IsLocked + " " + l.IsBought + " " + l.IsPassed)));

            forest.GetLevel(0).CountStars = 2;
            forest.GetLevel("l2").CountStars = 3;
            // Setting 4 stars on a level with a maximum of 3 counts as 3, so forest totals 2 + 3 =
            // 5. Lowering l2's maximum to 1 makes the total 2 + 1 = 3.
            forest.GetLevel("l2").CountStars = 4;
            packs.GetLevels("sea")[0].CountStars = 1;
            Assert.Equal(5, packs.GetCountStars("forest"));
            Assert.Equal(1, packs.GetCountStars(1));
            forest.GetLevel(1).MaxCountStars = 1;
            Assert.Equal(3, packs.GetCountStars(0));

            // Unknown names and out-of-range indices give 0 or null here without throwing.
            // GetLevels hands back the pack's own Levels array, the same instance.
            Assert.Equal(0, packs.GetCountStars("none"));
            Assert.Null(packs.GetPack(2));
            Assert.Null(packs.GetPack(-1));
            Assert.Null(forest.GetLevel(2));
            Assert.Null(packs.GetLevels("none"));
            Assert.Same(forest.Levels, packs.GetLevels(0));
        }
    }
}
