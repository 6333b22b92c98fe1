/*
 * Tests for the adaptation components. A simulated screen and a settings asset written as JSON
 * decide which scale coefficient and form factor InfoDevice reports, and the canvas scaler, camera
 * scaler and scene name lookup are checked against that choice. Each test sets the static Screen
 * and Debug values before building its scene, because the components read them when they start.
 */
using System;
using Cyvatix.Adaptation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Cyvatix.Tests
{
    public class AdaptationTests : EngineTest
    {
        // Under each coefficient: MEDIUM needs 1280x720, SMALL 800x480, LARGE 1920x1080 and 7x4 inches.
        const string FormFactors = "[{\"m_formFactor\":\"MEDIUM\",\"m_minScreenResolution\":{\"x\":1280,\"y\":720}},"
            + "{\"m_formFactor\":\"SMALL\",\"m_minScreenResolution\":{\"x\":800,\"y\":480}},"
            + "{\"m_formFactor\":\"LARGE\",\"m_minScreenResolution\":{\"x\":1920,\"y\":1080},\"m_minScreenSize\":{\"x\":7,\"y\":4}}]";

        /// <summary>
        /// Builds one coefficient entry as JSON. The ppi is concatenated as is, and every value
        /// passed is a whole number, so 240 gives "m_ppi":240.
        /// </summary>
        static string Coefficient(string type, float ppi, string formFactors = FormFactors)
        {
            return "{\"m_scaleCoefficient\":\"" + type + "\",\"m_ppi\":" + ppi + ",\"m_formFactors\":" + formFactors + "}";
        }

        /// <summary>
        /// The ppi values are listed out of order (240, 120, 320, 320), so the choice cannot simply
        /// follow list order. X3_00 and X4_00 share 320 to give a tie.
        /// </summary>
        static readonly string DeviceSettings = "{\"$type\":\"Cyvatix.Adaptation.InfoDeviceSettings\",\"m_scaleCoefficients\":["
            + Coefficient("X2_00", 240) + "," + Coefficient("X1_00", 120) + "," + Coefficient("X3_00", 320) + "," + Coefficient("X4_00", 320) + "]}";

        static void SetScreen(float dpi, int width, int height)
        {
            Screen.dpi = dpi;
            Screen.width = width;
            Screen.height = height;
            Screen.currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
        }

        /// <summary>An InfoDevice on the scene with the settings asset (none when json is null).</summary>
        InfoDevice Device(string json)
        {
            var go = new GameObject("InfoDevice");
            // The object stays inactive while the component and settings are added, so InfoDevice
            // starts at SetActive(true) with its settings already in place; with null json it
            // starts with none.
            go.SetActive(false);
            var device = go.AddComponent<InfoDevice>();
            if (json != null)
            {
                WriteResource("device.asset", json);
                Set(device, "m_settings", Resources.Load<InfoDeviceSettings>("device"));
            }
            go.SetActive(true);
            return device;
        }

        /// <summary>
        /// The expected results fit this rule: the highest ppi not above the dpi wins, so 300 dpi
        /// picks 240 (X2_00). LARGE also needs inches, and 1920 / 300 = 6.4 &lt; 7, so MEDIUM wins.
        /// At 100 dpi the screen is 19.2 x 10.8 inches, so LARGE wins over the also-met MEDIUM and
        /// SMALL. At 400 dpi the two 320 entries tie, and 640 x 360 meets no minimum.
        /// </summary>
        [Theory]
        [InlineData(300, 1920, 1080, ScaleCoefficientTypes.X2_00, FormFactorTypes.MEDIUM)] // LARGE too small in inches
        [InlineData(240, 1024, 600, ScaleCoefficientTypes.X2_00, FormFactorTypes.SMALL)]   // minimum dpi reached exactly
        [InlineData(100, 1920, 1080, ScaleCoefficientTypes.X1_00, FormFactorTypes.LARGE)]  // below every dpi: the smallest
        [InlineData(400, 640, 360, ScaleCoefficientTypes.X3_00, FormFactorTypes.MEDIUM)]   // dpi tie: first; no form factor met: first
        public void InfoDevice_PicksCoefficientAndFormFactorFromScreen(float dpi, int width, int height, ScaleCoefficientTypes coefficient, FormFactorTypes formFactor)
        {
            SetScreen(dpi, width, height);
            var device = Device(DeviceSettings);

            Assert.Equal(coefficient, device.ScaleCoefficient);
            Assert.Equal(formFactor, device.FormFactor);
            Assert.DoesNotContain(Logs, l => l.StartsWith("Error"));
        }

        /// <summary>
        /// The three cases stop at successive levels: no asset, no coefficient list, and a
        /// coefficient without form factors; each must log its own error text.
        /// </summary>
        [Theory]
        [InlineData(null, "Не задан указатель на настройки.")]
        [InlineData("{\"$type\":\"Cyvatix.Adaptation.InfoDeviceSettings\"}", "Список коэффициентов пуст.")]
        [InlineData("{\"$type\":\"Cyvatix.Adaptation.InfoDeviceSettings\",\"m_scaleCoefficients\":[{\"m_scaleCoefficient\":\"X2_00\"}]}", "Список форм-факторов пуст.")]
        public void InfoDevice_MissingSettingsAreLogged(string json, string error)
        {
            Device(json);

            Assert.Contains("Error: " + error, Logs);
        }

        [Theory]
        [InlineData(ScaleCoefficientTypes.X0_75, 0.75f)]
        [InlineData(ScaleCoefficientTypes.X1_00, 1f)]
        [InlineData(ScaleCoefficientTypes.X1_50, 1.5f)]
        [InlineData(ScaleCoefficientTypes.X2_00, 2f)]
        [InlineData(ScaleCoefficientTypes.X3_00, 3f)]
        [InlineData(ScaleCoefficientTypes.X4_00, 4f)]
        public void CanvasScaler_FollowsDeviceCoefficient(ScaleCoefficientTypes coefficient, float factor)
        {
            // A single coefficient with ppi 0 is reached by any dpi, so it is chosen whatever the
            // screen. Its name maps to the factor in the row, e.g. X1_50 to 1.5.
            Device("{\"$type\":\"Cyvatix.Adaptation.InfoDeviceSettings\",\"m_scaleCoefficients\":[" + Coefficient(coefficient.ToString(), 0) + "]}");

            var canvas = new GameObject("Canvas");
            canvas.AddComponent<AdaptationCanvasScaler>();

            Assert.Equal(factor, canvas.GetComponent<CanvasScaler>().scaleFactor);
        }

        [Fact]
        public void CanvasScaler_WithoutInfoDevice_LogsErrorAndKeepsFactor()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<AdaptationCanvasScaler>();

            // With no InfoDevice the scaler keeps factor 1 and logs an error, and the failed
            // lookup must not have initialised the singleton.
            Assert.Equal(1f, canvas.GetComponent<CanvasScaler>().scaleFactor);
            Assert.Contains("Error: На сцене отсутствует компонент InfoDevice.", Logs);
            Assert.False(Cyvatix.Core.SingletonGlobal<InfoDevice>.IsInit);
        }

        /// <summary>
        /// At 1080 pixels high the size starts at 540. After the height becomes 720 and 1.1 seconds
        /// pass, only a debug build follows it to 360; a release build keeps 540.
        /// </summary>
        [Theory]
        [InlineData(true, 360f)]
        [InlineData(false, 540f)]
        public void CameraScaler_OrthographicSizeIsHalfScreenHeight(bool debugBuild, float sizeAfterResize)
        {
            Debug.isDebugBuild = debugBuild;
            SetScreen(160, 1920, 1080);
            var go = new GameObject("Camera");
            go.SetActive(false);
            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            go.AddComponent<CameraScaler>();
            go.SetActive(true);
            Assert.Equal(540f, camera.orthographicSize);

            Screen.height = 720;
            EngineHost.Run(1.1f);

            Assert.Equal(sizeAfterResize, camera.orthographicSize);
        }

        [Fact]
        public void CameraScaler_PerspectiveCamera_IsLeftAloneWithWarning()
        {
            var go = new GameObject("Camera");
            var camera = go.AddComponent<Camera>();
            go.AddComponent<CameraScaler>();
            EngineHost.Run(1.1f);

            // The perspective camera keeps its orthographic size of 5, and a warning is logged
            // instead.
            Assert.Equal(5f, camera.orthographicSize);
            Assert.Contains(Logs, l => l.StartsWith("Warning: ") && l.Contains("не ортографической"));
        }

        // Templates: "SmallMenu" serves X2_00/SMALL, "MediumMenu" X2_00/MEDIUM (template mode on).
        const string ScenesJson = "{\"$type\":\"Cyvatix.Adaptation.SceneSettings\",\"m_aliases\":[{\"m_alias\":\"Menu\",\"m_templates\":["
            + "{\"m_name\":\"SmallMenu\",\"m_table\":{\"m_rows\":[\"X2_00\"],\"m_columns\":[\"SMALL\",\"MEDIUM\"],\"m_data\":[{\"m_doUse\":true,\"m_row\":\"X2_00\",\"m_column\":\"SMALL\"}]}},"
            + "{\"m_name\":\"MediumMenu\",\"m_useTemplateMode\":TEMPLATE,\"m_table\":{\"m_rows\":[\"X2_00\"],\"m_columns\":[\"MEDIUM\"],\"m_data\":[{\"m_doUse\":true,\"m_row\":\"X2_00\",\"m_column\":\"MEDIUM\"}]}}]},"
            + "{\"m_alias\":\"Empty\"}]}";

        /// <summary>
        /// The screen matches the first InfoDevice case, so the device is X2_00/MEDIUM. With
        /// template mode off the name joins alias, form factor and coefficient. MediumMenu is
        /// returned only with its template mode on in a debug build. An unknown alias, or one
        /// without templates, gives an empty name.
        /// </summary>
        [Theory]
        [InlineData("Menu", false, true, "Menu_MEDIUM_X2_00")]
        [InlineData("Menu", true, true, "MediumMenu")]
        [InlineData("Menu", true, false, "Menu_MEDIUM_X2_00")]
        [InlineData("Game", false, true, "")]
        [InlineData("Empty", false, true, "")]
        public void SceneManager_GetName_NamesTheDevicesScene(string alias, bool templateMode, bool debugBuild, string expected)
        {
            Debug.isDebugBuild = debugBuild;
            SetScreen(300, 1920, 1080);
            Device(DeviceSettings);
            WriteResource("scenes.asset", ScenesJson.Replace("TEMPLATE", templateMode ? "true" : "false"));
            SceneManager.Instance.Settings = Resources.Load<SceneSettings>("scenes");

            Assert.Equal(expected, SceneManager.Instance.GetName(alias));
        }

        [Fact]
        public void SceneManager_GetName_WithoutSettings_IsEmpty()
        {
            Device(DeviceSettings);

            // Without SceneSettings, GetName returns an empty string rather than null and logs an
            // error.
            Assert.Equal("", SceneManager.Instance.GetName("Menu"));
            Assert.Contains("Error: SceneSettings не заданы.", Logs);
        }

        [Theory]
        [InlineData(typeof(AdaptationObjectGrid))]
        [InlineData(typeof(AdaptationObjectText))]
        [InlineData(typeof(AdaptationObjectTransform))]
        public void AdaptationObjects_RemoveThemselvesWhenSceneStarts(Type type)
        {
            var go = new GameObject("Item");
            go.AddComponent(type);
            // After one frame each component must be gone while the GameObject survives; the
            // engine's == is true for a destroyed object.
            EngineHost.Frame();

            Assert.Null(go.GetComponent(type));
            Assert.False(go == null);
        }
    }
}
