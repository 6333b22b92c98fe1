/*
 * Tests for the core library: tweeners, the content loader, the file loader, drag and drop and the
 * constants asset. Each test builds objects, advances the engine with EngineHost.Run, Frame or
 * Frames, and then compares transforms, colours, events or log lines with worked values. Helpers
 * build in-memory PNG, WAV and zip files and serve them from disk or from a loopback HTTP server.
 * Tests that download bundles use RunUntil, because downloads finish on other threads and only
 * show up after the engine runs frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Timer = Cyvatix.Core.Timer;

namespace Cyvatix.Tests
{
    public class CoreTests : EngineTest
    {
        // ------------------------------------------------------------------ helpers

        private static void Near(float expected, float actual, float tolerance = 0.03f)
        {
            // Float values after a timed run drift by a frame's worth of time, so comparisons use
            // a default tolerance of 0.03 rather than exact equality.
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Each axis is checked separately with the scalar tolerance; a distance check would
            // accept a larger error spread over all three axes.
            Near(expected.x, actual.x); Near(expected.y, actual.y); Near(expected.z, actual.z);
        }

        /// <summary>A tweener that plays by itself and stops after one stage.</summary>
        private static T Tween<T>(GameObject go, float duration, float delay = 0f) where T : TweenerBase
        {
            // Duration and DurationAll are set to the same value, so the whole tween is one stage.
            // AutoPlay starts it without a Play call.
            var tween = go.AddComponent<T>();
            tween.Duration = duration;
            tween.DurationAll = duration;
            tween.Delay = delay;
            tween.AutoPlay = true;
            return tween;
        }

        /// <summary>
        /// Builds only the start of a PNG: the signature and the IHDR chunk header. This is enough
        /// for the loaders to read the size.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var data = new byte[24];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
            // PNG stores width and height as big-endian 32-bit values at offsets 16 and 20, so
            // only their low bytes are written. Sizes above 255 would wrap.
            data[19] = (byte)width; data[23] = (byte)height;
            return data;
        }

        /// <summary>A mono 16-bit 8 kHz WAV of the given length.</summary>
        private static byte[] Wav(float seconds)
        {
            // There are 8000 samples a second and 2 bytes a sample. For 0.5 s that is 4000
            // samples, or 8000 bytes of zeroed, silent audio.
            int size = (int)(seconds * 8000) * 2;
            var data = new byte[44 + size];
            Encoding.ASCII.GetBytes("RIFF").CopyTo(data, 0);
            // The RIFF size counts everything after this field: the rest of the 44-byte header (36
            // bytes) plus the sample data.
            BitConverter.GetBytes(36 + size).CopyTo(data, 4);
            Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(data, 8);
            BitConverter.GetBytes(16).CopyTo(data, 16);
            BitConverter.GetBytes((short)1).CopyTo(data, 20);
            BitConverter.GetBytes((short)1).CopyTo(data, 22);
            BitConverter.GetBytes(8000).CopyTo(data, 24);
            // The byte rate is 8000 samples × 1 channel × 2 bytes = 16000. The block align of 2
            // and 16 bits a sample come next.
            BitConverter.GetBytes(16000).CopyTo(data, 28);
            BitConverter.GetBytes((short)2).CopyTo(data, 32);
            BitConverter.GetBytes((short)16).CopyTo(data, 34);
            Encoding.ASCII.GetBytes("data").CopyTo(data, 36);
            BitConverter.GetBytes(size).CopyTo(data, 40);
            return data;
        }

        private static byte[] Zip(params (string name, byte[] data)[] entries)
        {
            using (var memory = new MemoryStream())
            {
                // The zip archive is disposed before ToArray is called, so its central directory
                // is written. leaveOpen true keeps the memory stream usable afterwards.
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                    foreach (var (name, data) in entries)
                        using (var stream = zip.CreateEntry(name).Open()) stream.Write(data, 0, data.Length);
                return memory.ToArray();
            }
        }

        /// <summary>Runs frames until the condition holds, for at most ten real seconds.</summary>
        private static void RunUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // The short sleep gives the server and download threads time to run between frames.
            // The ten-second cap stops a hung download from blocking the test run.
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(10)) { EngineHost.Frame(); Thread.Sleep(1); }
            // The condition is checked again, so running out of time fails the test instead of
            // returning quietly.
            Assert.True(condition(), "timed out");
        }

        /// <summary>A loopback HTTP server serving Files by path; each answer waits until Gate is open.</summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener m_listener = new HttpListener();
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            /// <summary>
            /// The gate starts open. A test resets it to hold HTTP answers back, then sets it again
            /// to let them through.
            /// </summary>
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);
            public readonly string Url;

            public Server()
            {
                // Binding a TCP listener to port 0 makes the system pick a free port. The probe is
                // then stopped, and HttpListener takes over that port for the prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                m_listener.Prefixes.Add(Url);
                m_listener.Start();
                // Requests are served on a pool thread, so the test thread can keep running frames
                // while answers are pending.
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (m_listener.IsListening)
                {
                    try
                    {
                        var context = await m_listener.GetContextAsync();
                        // The wait has a ten-second limit, so a gate that is never opened still
                        // lets the answer through at some point.
                        Gate.Wait(TimeSpan.FromSeconds(10));
                        // The leading slash is trimmed, so "/b.zip" is looked up under the key
                        // "b.zip". Unknown paths get a 404 with no body.
                        if (Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out var data))
                        {
                            context.Response.ContentLength64 = data.Length;
                            context.Response.OutputStream.Write(data, 0, data.Length);
                        }
                        else context.Response.StatusCode = 404;
                        context.Response.Close();
                    }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { }
                }
            }

            public void Dispose()
            {
                // The gate is opened before stopping, so a serve loop blocked in Gate.Wait is
                // released instead of holding on until its timeout.
                Gate.Set();
                m_listener.Stop();
                m_listener.Close();
            }
        }

        /// <summary>Downloads the bundles (alias, zip) from files through the loader and waits for the end.</summary>
        private ContentLoader Download(params (string alias, byte[] zip)[] bundles)
        {
            var list = ScriptableObject.CreateInstance<AssetBundleInfoList>();
            foreach (var (alias, zip) in bundles)
            {
                // Each bundle is written into the per-test scratch folder and registered as a file
                // URL with version 1.
                string path = Path.Combine(Scratch, alias + ".zip");
                File.WriteAllBytes(path, zip);
                list.AddBundleInfo(alias, "file://" + path, 1);
            }
            var loader = ContentLoader.Instance;
            int finished = 0;
            loader.OnDownloadFinished.AddListener(() => finished++);
            loader.DownloadBundleAssets(list);
            // The method waits for OnDownloadFinished rather than a single bundle event, so every
            // bundle in the list has been handled before it returns.
            RunUntil(() => finished > 0);
            return loader;
        }

        // ------------------------------------------------------------------ tweeners

        [Fact]
        public void TweenerPosition_MovesInWorldRelativeAndAlongTrajectory()
        {
            var parent = new GameObject("Parent");
            parent.transform.position = new Vector3(100, 0, 0);
            var world = new GameObject("World");
            var relative = new GameObject("Relative");
            var path = new GameObject("Path");
            world.transform.SetParent(parent.transform, false);
            relative.transform.SetParent(parent.transform, false);
            var trajectory = new GameObject("Trajectory").AddComponent<Trajectory>();
            trajectory.transform.position = new Vector3(0, 5, 0);
            // The trajectory points are set through the serialized field. The path runs 4 units
            // along x and then 3 up y, 7 units in all, offset by the trajectory's own position of
            // (0,5,0).
            Set(trajectory, "m_points", new[] { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 3, 0) });
            foreach (var go in new[] { world, relative, path })
            {
                var tween = Tween<TweenerPosition>(go, 1f, 0.5f);
                tween.EndPosition = new Vector3(10, 0, 0);
                // Only the middle object is relative. The same end of (10,0,0) becomes a 10-unit
                // shift from its start under the parent at x 100.
                tween.IsRelative = go == relative;
                tween.MoveTrajectory = go == path ? trajectory : null;
            }

            // After 0.4 s the 0.5 s delay has not run out. The world object still sits at its
            // parent's position, and the path object at the origin.
            EngineHost.Run(0.4f);
            Near(new Vector3(100, 0, 0), world.transform.position);
            Near(Vector3.zero, path.transform.position);

            // After 1.0 s in total, the tween is halfway. The world object is at 5, and the
            // relative one at 100 + 5. The path object is 3.5 of the 7 units along, which is still
            // on the first leg, so it is at (3.5,0,0) plus the (0,5,0) offset.
            EngineHost.Run(0.6f);
            Near(new Vector3(5, 0, 0), world.transform.position);
            Near(new Vector3(105, 0, 0), relative.transform.position);
            Near(new Vector3(3.5f, 5, 0), path.transform.position);

            // At the end, the path object sits on the last point (4,3,0) plus the offset, which
            // gives (4,8,0).
            EngineHost.Run(1f);
            Near(new Vector3(10, 0, 0), world.transform.position);
            Near(new Vector3(110, 0, 0), relative.transform.position);
            Near(new Vector3(4, 8, 0), path.transform.position);
        }

        [Fact]
        public void TweenerRotation_TurnsFromStartAngleToEndAngle()
        {
            var go = new GameObject("Wheel");
            var tween = Tween<TweenerRotation>(go, 1f);
            tween.StartAngle = 30;
            tween.EndAngle = 90;

            EngineHost.Frame();
            // 31.2 is 30 plus 60 degrees × 0.02, so the check expects one frame to advance the
            // tween by 0.02 s. Run(0.48) then brings it to 0.5 s, which is 60 degrees.
            Near(31.2f, go.transform.eulerAngles.z, 0.1f);
            EngineHost.Run(0.48f);
            Near(60f, go.transform.eulerAngles.z, 0.5f);
            EngineHost.Run(1f);
            Near(90f, go.transform.eulerAngles.z, 0.1f);
        }

        [Fact]
        public void TweenerScaleAndBlob_ScaleToTheEndScale_BlobWobblesOnTheWay()
        {
            var plain = new GameObject("Plain");
            var blob = new GameObject("Blob");
            var once = new GameObject("Once");
            Tween<TweenerScale>(plain, 1f);
            var wobble = Tween<TweenerBlob>(blob, 1f);
            wobble.Amplitude = 0.5f;
            wobble.Frequency = 0.5f;
            var wobbleOnce = Tween<TweenerBlob>(once, 1f);
            wobbleOnce.Amplitude = 0.5f; // frequency 0: one wobble over the tween
            foreach (var tween in new TweenerScale[] { plain.GetComponent<TweenerScale>(), wobble, wobbleOnce })
            {
                tween.StartScale = Vector3.one;
                tween.EndScale = new Vector3(3, 3, 3);
            }

            // At 0.26 s the plain scale is 1 + 2 × 0.26 = 1.52. The blob tweens are expected to
            // multiply that by their own wobble factor, and the two frequencies give different
            // factors.
            EngineHost.Run(0.26f);
            Near(1.52f, plain.transform.localScale.x);
            Near(1.52f * 1.37f, blob.transform.localScale.x);
            Near(1.52f * 1.27f, once.transform.localScale.x);

            EngineHost.Run(1f);
            Near(new Vector3(3, 3, 3), plain.transform.localScale);
            // This check uses exact equality: at the end of the tween the wobble must leave the
            // end scale exactly, with no floating remainder.
            Assert.Equal(new Vector3(3, 3, 3), blob.transform.localScale);
        }

        [Fact]
        public void TweenerTransform_TweensPositionAngleAndScaleTogether()
        {
            var go = new GameObject("Card");
            go.transform.position = new Vector3(0, 0, 5);
            var tween = Tween<TweenerTransform>(go, 1f);
            // The end position leaves out z, yet the checks expect z to stay at 5, so the
            // transform tween keeps the object's depth.
            tween.EndPosition = new Vector3(4, 2);
            tween.StartAngle = 30;
            tween.EndAngle = 90;
            tween.StartScale = Vector3.one;
            tween.EndScale = new Vector3(3, 3);

            EngineHost.Run(0.5f);
            Near(new Vector3(2, 1, 5), go.transform.position);
            Near(60f, go.transform.eulerAngles.z, 0.5f);
            Near(2f, go.transform.localScale.y);

            EngineHost.Run(1f);
            Near(new Vector3(4, 2, 5), go.transform.position);
            Near(90f, go.transform.eulerAngles.z, 0.1f);
            Near(3f, go.transform.localScale.x);
        }

        [Theory]
        [InlineData(typeof(TweenerImageColor))]
        [InlineData(typeof(TweenerImageColorAlpha))]
        [InlineData(typeof(TweenerSpriteColor))]
        [InlineData(typeof(TweenerSpriteColorAlpha))]
        public void ColorTweeners_TweenTheColourOrOnlyTheAlphaOfTheirTarget(Type type)
        {
            var go = new GameObject("Tinted");
            // The component is chosen from the tweener type's name: Image tweeners get a UI Image,
            // and the others get a SpriteRenderer. All four start from the same tint.
            bool image = type.Name.Contains("Image");
            var tint = new Color(0.2f, 0.4f, 0.6f, 1f);
            if (image) go.AddComponent<Image>().color = tint; else go.AddComponent<SpriteRenderer>().color = tint;
            Func<Color> color = () => image ? go.GetComponent<Image>().color : go.GetComponent<SpriteRenderer>().color;
            var tween = (TweenerBase)go.AddComponent(type);
            tween.Duration = tween.DurationAll = 1f;
            tween.AutoPlay = true;
            bool alpha = type.Name.EndsWith("Alpha");
            // Alpha tweeners are given alpha ends, and the others full colour ends, through their
            // serialized fields. Halfway, red to blue gives (0.5,0,0.5,1). Alpha tweening keeps
            // the tint's RGB and moves only alpha, from 1 to 0.
            if (alpha) { Set(tween, "m_startAlpha", 1f); Set(tween, "m_endAlpha", 0f); }
            else { Set(tween, "m_startColor", Color.red); Set(tween, "m_endColor", Color.blue); }

            EngineHost.Run(0.5f);
            Near(alpha ? new Vector4(0.2f, 0.4f, 0.6f, 0.5f) : new Vector4(0.5f, 0, 0.5f, 1), color());
            EngineHost.Run(1f);
            Near(alpha ? new Vector4(0.2f, 0.4f, 0.6f, 0f) : new Vector4(0, 0, 1, 1), color());
        }

        /// <summary>
        /// Compares a colour channel by channel, using the vector's x, y, z and w for r, g, b and
        /// a.
        /// </summary>
        private static void Near(Vector4 expected, Color actual)
        {
            Near(expected.x, actual.r); Near(expected.y, actual.g); Near(expected.z, actual.b); Near(expected.w, actual.a);
        }

        [Theory]
        [InlineData(typeof(TweenerImageColor), "Image")]
        [InlineData(typeof(TweenerImageColorAlpha), "Image")]
        [InlineData(typeof(TweenerSpriteColor), "SpriteRenderer")]
        [InlineData(typeof(TweenerSpriteColorAlpha), "SpriteRenderer")]
        public void ColorTweeners_LogAMissingTargetComponent(Type type, string component)
        {
            // Only the tweener is added, with no Image or SpriteRenderer. The three frames give it
            // time to start and find that its target is missing.
            var tween = (TweenerBase)new GameObject("Bare").AddComponent(type);
            tween.Duration = 1f;
            tween.AutoPlay = true;

            EngineHost.Frames(3);

            // The error line must name the object in quotes and the missing component type.
            Assert.Contains(Logs, l => l.StartsWith("Error") && l.Contains("'Bare'") && l.Contains(component));
        }

        [Theory]
        [InlineData(TweenerBase.AnimType.FORWARD, 0.3f, 0.28f)]
        [InlineData(TweenerBase.AnimType.REVERSE, 0.7f, 0.72f)]
        [InlineData(TweenerBase.AnimType.PINGPONG, 0.3f, 0.72f)]
        public void Tweener_Modes_RunEachStageForwardBackOrInTurn(TweenerBase.AnimType mode, float first, float second)
        {
            var go = new GameObject("Mode");
            var tween = Tween<TweenerScale>(go, 1f);
            // With DurationAll at 0, the stage keeps repeating. The second sample at 1.3 s
            // therefore falls in a later stage, where forward, reverse and ping-pong differ:
            // reverse runs 1 to 0, and ping-pong comes back down.
            tween.DurationAll = 0;
            tween.AnimationType = mode;
            tween.EndScale = Vector3.one;

            EngineHost.Run(0.3f);
            Near(first, go.transform.localScale.x);
            EngineHost.Run(1f);
            Near(second, go.transform.localScale.x);
        }

        [Fact]
        public void Tweener_DurationAll_EndsWithOnFinishedAfterItsStages()
        {
            var go = new GameObject("Steps");
            var tween = Tween<TweenerScale>(go, 0.5f);
            // Stages of 0.5 s inside a 1.6 s total end at 0.5, 1.0 and 1.5 s. So two step events
            // are expected by 1.4 s. By 1.7 s there should be three, and one finish event once 1.6
            // s has passed.
            tween.DurationAll = 1.6f;
            tween.EndScale = Vector3.one;
            int steps = 0, finished = 0;
            tween.OnFinishStep.AddListener(t => steps++);
            tween.OnFinished.AddListener(t => finished++);

            EngineHost.Run(1.4f);
            Assert.Equal((2, 0), (steps, finished));
            EngineHost.Run(0.3f);
            Assert.Equal((3, 1), (steps, finished));
            float scale = go.transform.localScale.x;
            // After finishing, further time must raise no events and must leave the scale
            // unchanged.
            EngineHost.Run(1f);
            Assert.Equal((3, 1), (steps, finished));
            Assert.Equal(scale, go.transform.localScale.x);
        }

        [Fact]
        public void Tweener_TimerScale_FreezesOrSpeedsTheTween_UnlessTimeScaleIsIgnored()
        {
            var timer = new GameObject("Clock").AddComponent<Timer>();
            // A timer scale of 0 means the tweens driven by this timer get no time, unless they
            // ignore the time scale.
            timer.Scale = 0;
            var frozen = new GameObject("Frozen");
            var free = new GameObject("Free");
            foreach (var go in new[] { frozen, free })
            {
                var tween = Tween<TweenerScale>(go, 1f);
                tween.StartScale = Vector3.zero;
                tween.EndScale = Vector3.one;
                tween.AnimationTimer = timer;
                tween.IgnoreTimeScale = go == free;
            }

            EngineHost.Run(0.5f);
            // The frozen tween has written nothing yet, so the object keeps its default scale of
            // one instead of the start scale of zero.
            Assert.Equal(Vector3.one, frozen.transform.localScale);
            Near(0.5f, free.transform.localScale.x);

            // At twice the speed, 0.2 s of frames moves the frozen tween 0.4 of the way.
            timer.Scale = 2;
            EngineHost.Run(0.2f);
            Near(0.4f, frozen.transform.localScale.x);
        }

        [Fact]
        public void Tweener_StaticCalls_PlayPauseStopAndResetOneGroupOfAnObject()
        {
            var go = new GameObject("Grouped");
            var move = go.AddComponent<TweenerPosition>();
            var grow = go.AddComponent<TweenerScale>();
            move.GroupName = "move";
            grow.GroupName = "grow";
            move.Duration = grow.Duration = 1f;
            move.EndPosition = new Vector3(10, 0, 0);
            grow.StartScale = Vector3.one;
            grow.EndScale = new Vector3(3, 3, 3);

            // Neither tween has AutoPlay, so nothing moves until a static call names the object
            // and the group.
            EngineHost.Run(0.2f);
            Assert.Equal(Vector3.zero, go.transform.position);

            TweenerBase.Play(go, "move");
            EngineHost.Run(0.5f);
            Near(5f, go.transform.position.x);
            Assert.Equal(Vector3.one, go.transform.localScale);

            // Pausing "move" keeps x at 5 while "grow" plays for 0.5 s, which takes the scale from
            // 1 to 2.
            TweenerBase.Pause(go, "move");
            TweenerBase.Play(go, "grow");
            EngineHost.Run(0.5f);
            Near(5f, go.transform.position.x);
            Near(2f, go.transform.localScale.x);

            // Stop leaves the scale where it is. Reset with AutoPlay set restarts "move" from its
            // start, so 0.2 s puts x at 2 of 10.
            TweenerBase.Stop(go, "grow");
            move.AutoPlay = true;
            TweenerBase.Reset(go, "move");
            EngineHost.Run(0.2f);
            Near(2f, go.transform.position.x);
            Near(2f, go.transform.localScale.x);
        }

        // ------------------------------------------------------------------ content loader

        [Fact]
        public void ContentLoader_DownloadBundleAssets_FromFilesAndHttp_ReportsEachBundleAndTheEnd()
        {
            using (var server = new Server())
            {
                server.Files["b.zip"] = Zip(("b.txt", Encoding.UTF8.GetBytes("bee")));
                // Closing the gate holds back both HTTP answers. Only the two file entries can
                // finish during the DownloadBundleAssets call itself.
                server.Gate.Reset();
                string fileA = Path.Combine(Scratch, "a.zip");
                File.WriteAllBytes(fileA, Zip(("a.txt", Encoding.UTF8.GetBytes("ay"))));
                var list = ScriptableObject.CreateInstance<AssetBundleInfoList>();
                list.AddBundleInfo("a", "file://" + fileA, 1);
                list.AddBundleInfo("b", server.Url + "b.zip", 1);
                list.AddBundleInfo("c", "file://" + Path.Combine(Scratch, "none.zip"), 1);
                list.AddBundleInfo("d", server.Url + "none.zip", 1);
                // A second entry reusing alias "a" is expected to be left out. Only four results
                // are expected, and the progress counts four bundles.
                list.AddBundleInfo("a", server.Url + "b.zip", 2);
                var loader = ContentLoader.Instance;
                var progress = new List<float>();
                var results = new List<string>();
                int finished = 0;
                loader.OnDownloadProgress.AddListener(progress.Add);
                loader.OnBundleDownloaded.AddListener((url, alias, ok) => results.Add(alias + ":" + ok));
                loader.OnDownloadFinished.AddListener(() => finished++);

                loader.DownloadBundleAssets(list);
                // Right after the call, the two file bundles (a and c) have already been reported,
                // so progress is 2 of 4, which is 0.5.
                Assert.Equal(new[] { 0.5f }, progress);
                server.Gate.Set();
                RunUntil(() => finished > 0);

                Assert.Equal(1f, progress.Last());
                // Results keep the list order even though the HTTP bundles finish later. Missing
                // files and 404 answers are reported as failures and left out of
                // BundleAssetsNames.
                Assert.Equal(new[] { "a:True", "b:True", "c:False", "d:False" }, results);
                Assert.Equal(1, finished);
                Assert.Equal(new[] { "a", "b" }, loader.BundleAssetsNames);
                // Assets are found by file name without the extension ("b" for b.txt), and text
                // files load as TextAsset.
                Assert.Equal("bee", loader.LoadAsset<TextAsset>("b", "b").text);
                Assert.Contains(Logs, l => l.StartsWith("Warning") && l.Contains("404"));
            }
        }

        [Fact]
        public void ContentLoader_LoadsAssetsNowAndAsynchronously_ThenUnloads()
        {
            var loader = Download(
                ("a", Zip(("text/hello.txt", Encoding.UTF8.GetBytes("hi")), ("pic.png", Png(4, 2)), ("beep.wav", Wav(0.5f)))),
                ("b", Zip(("b.txt", Encoding.UTF8.GetBytes("bee")))));
            var loaded = new Dictionary<string, Object>();
            loader.OnAssetLoaded.AddListener((bundle, assets) => { foreach (var p in assets) loaded[bundle + "/" + p.Key] = p.Value; });

            // The asset names keep folder paths and extensions, in the order the zip entries were
            // written. LoadAsset accepts the bare name.
            Assert.Equal(new[] { "text/hello.txt", "pic.png", "beep.wav" }, loader.GetAssetNames("a"));
            var hello = (TextAsset)loader.LoadAsset("a", "hello");
            Assert.Equal("hi", hello.text);
            var pic = loader.LoadAsset<Texture2D>("a", "pic");
            Assert.Equal((4, 2), (pic.width, pic.height));
            // A typed load returns null when the named asset is of another type, here a texture
            // asked for as audio.
            Assert.Null(loader.LoadAsset<AudioClip>("a", "pic"));
            // LoadAllAsset is expected to return the same instances the single loads gave, in zip
            // order.
            Assert.Equal(new Object[] { hello, pic, loader.LoadAsset("a", "beep") }, loader.LoadAllAsset("a"));
            Near(0.5f, loader.LoadAllAsset<AudioClip>("a").Single().length);

            Assert.True(loader.LoadAssetAsync("b", "b"));
            Assert.True(loader.LoadAssetAsync<Texture2D>("a", "pic"));
            Assert.True(loader.LoadAllAssetAsync("a"));
            Assert.True(loader.LoadAllAssetAsync<AudioClip>("a"));
            // The async calls return true at once, but their results only arrive through
            // OnAssetLoaded once frames run.
            Assert.Empty(loaded);
            EngineHost.Run(1f);
            // By-name async loads are reported under the name that was asked for ("a/pic", "b/b").
            // Load-all results are reported under the full entry path, so the picture appears
            // under both keys.
            Assert.Equal(new[] { "a/beep.wav", "a/pic", "a/pic.png", "a/text/hello.txt", "b/b" }, loaded.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Same(pic, loaded["a/pic"]);
            Assert.Same(hello, loaded["a/text/hello.txt"]);
            Assert.IsType<AudioClip>(loaded["a/beep.wav"]);

            var bee = loader.LoadAsset("b", "b");
            Assert.True(loader.Unload("a", true));
            // Unity's == treats a destroyed object as null. Unload with true therefore destroys
            // assets already loaded from that bundle.
            Assert.True(hello == null);
            Assert.Null(loader.GetAssetNames("a"));
            Assert.False(loader.Unload("a", true));
            loader.UnloadAll(false);
            Assert.Empty(loader.BundleAssetsNames);
            // UnloadAll(false) drops the bundles but keeps assets already loaded from them.
            Assert.False(bee == null);
        }

        [Fact]
        public void ContentLoader_UnknownAlias_GivesNullOrFalse()
        {
            var loader = ContentLoader.Instance;

            Assert.Null(loader.GetAssetNames("x"));
            Assert.Null(loader.GetScenePaths("x"));
            Assert.Null(loader.LoadAsset("x", "a"));
            Assert.Null(loader.LoadAsset<TextAsset>("x", "a"));
            Assert.Null(loader.LoadAllAsset("x"));
            Assert.Null(loader.LoadAllAsset<TextAsset>("x"));
            Assert.False(loader.LoadAssetAsync("x", "a"));
            Assert.False(loader.LoadAssetAsync<TextAsset>("x", "a"));
            Assert.False(loader.LoadAllAssetAsync("x"));
            Assert.False(loader.LoadAllAssetAsync<TextAsset>("x"));
            Assert.False(loader.Unload("x", false));
        }

        [Fact]
        public void ContentLoader_AliasAlreadyLoaded_KeepsTheOldBundleWithAWarning()
        {
            var loader = Download(("a", Zip(("one.txt", Encoding.UTF8.GetBytes("1")))));
            var results = new List<string>();
            loader.OnBundleDownloaded.AddListener((url, alias, ok) => results.Add(alias));

            // Downloading a new zip under an alias that is already loaded raises no bundle event
            // and keeps the old bundle's asset list.
            Download(("a", Zip(("two.txt", Encoding.UTF8.GetBytes("2")))));

            Assert.Empty(results);
            Assert.Equal(new[] { "one.txt" }, loader.GetAssetNames("a"));
            Assert.Contains(Logs, l => l.StartsWith("Warning") && l.Contains(" a "));
        }

        // ------------------------------------------------------------------ files, drag and drop, constants

        [Fact]
        public void WWWLoader_LoadsTextImagesAndSoundsFromPersistentData_AndUnloadsThem()
        {
            string dir = Application.persistentDataPath;
            File.WriteAllText(Path.Combine(dir, "note.txt"), "hello");
            Directory.CreateDirectory(Path.Combine(dir, "img"));
            File.WriteAllBytes(Path.Combine(dir, "img", "pic.png"), Png(8, 4));
            File.WriteAllBytes(Path.Combine(dir, "beep.wav"), Wav(0.25f));

            // WWWLoader paths are relative to Application.persistentDataPath, which the base class
            // sets per test.
            Assert.Equal("hello", WWWLoader.LoadText("note.txt"));
            var texture = WWWLoader.LoadTexture("img/pic.png");
            Assert.Equal((8, 4), (texture.width, texture.height));
            var sprite = WWWLoader.LoadSprite("img/pic.png");
            // The sprite covers the whole texture and has its pivot at the centre.
            Assert.Equal((new Rect(0, 0, 8, 4), new Vector2(0.5f, 0.5f)), (sprite.rect, sprite.pivot));
            var clip = WWWLoader.LoadSound("beep.wav");
            Near(0.25f, clip.length, 0.001f);

            WWWLoader.Unload(texture);
            WWWLoader.Unload(sprite);
            WWWLoader.Unload(clip);
            // Unloading destroys the objects, but Unity's Destroy takes effect at the end of the
            // frame. They still compare non-null until one frame has run.
            Assert.False(texture == null);
            EngineHost.Frame();
            Assert.True(texture == null && sprite == null && clip == null);
        }

        [Theory]
        [InlineData(true, 0.01f)]
        [InlineData(false, 0.016038f)] // 10 units in front of a 60 degree view: 2 × 10 × tan 30° over 720 pixels
        public void DragAndDrop_MovesTheObjectWithThePointer_KeepingThePressOffset(bool orthographic, float unitsPerPixel)
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographic = orthographic;
            // On a 720-pixel high screen, a size of 3.6 gives 7.2 units of height, which is 100
            // pixels a unit, or 0.01 units a pixel.
            camera.orthographicSize = 3.6f; // 100 pixels a unit on the 720 pixel high screen
            camera.transform.position = new Vector3(0, 0, -10);
            var piece = new GameObject("Piece");
            piece.transform.position = new Vector3(1, 1, 0);
            var drag = piece.AddComponent<DragAndDrop>();
            GameObject taken = null, dropped = null;
            drag.OnTake.AddListener(g => taken = g);
            drag.OnDrop.AddListener(g => dropped = g);
            // The press camera is given with the event, so the drag can convert screen pixels to
            // world positions with it.
            var data = new PointerEventData(EventSystem.current) { position = new Vector2(790, 460), pressEventCamera = camera };

            ExecuteEvents.Execute(piece, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(piece, data, ExecuteEvents.beginDragHandler);
            Assert.Same(piece, taken);
            // The pointer moves 200 pixels right and 200 down. The object is expected to move by
            // the same offset in units and not jump to the pointer, so the offset from the press
            // is kept.
            data.position = new Vector2(990, 260);
            ExecuteEvents.Execute(piece, data, ExecuteEvents.dragHandler);
            Near(new Vector3(1 + 200 * unitsPerPixel, 1 - 200 * unitsPerPixel, 0), piece.transform.position);
            Assert.Null(dropped);
            ExecuteEvents.Execute(piece, data, ExecuteEvents.endDragHandler);
            Assert.Same(piece, dropped);
        }

        [Fact]
        public void ConstSettings_AddsFindsAndDeletesConstantsByName()
        {
            var settings = ScriptableObject.CreateInstance<ConstSettings>();

            // A null entry is rejected. A second entry with a taken name is accepted, but the
            // lookup still returns the first value, "1".
            Assert.False(settings.Add(null));
            Assert.True(settings.Add(new ConstSettings.ConstInfo { Name = "speed", Value = "1" }));
            Assert.True(settings.Add(new ConstSettings.ConstInfo { Name = "speed", Value = "2" }));
            Assert.Equal("1", settings.GetConstInfo("speed").Value);
            // Lookups by name are case-sensitive.
            Assert.Null(settings.GetConstInfo("Speed"));
            Assert.True(settings.Delete("speed"));
            Assert.Null(settings.GetConstInfo("speed"));
            Assert.False(settings.Delete("speed"));
        }
    }
}
