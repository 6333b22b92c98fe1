/*
 * When the component wakes, it reads the device's scale class from the global InfoDevice singleton
 * and writes the matching numeric factor to the CanvasScaler on the same object, so the UI size
 * follows the detected class. If the singleton is not initialised, it logs an error and leaves the
 * scaler untouched.
 */
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;


namespace Cyvatix.Adaptation
{
    /// <summary>
    /// RequireComponent guarantees that GetComponent&lt;CanvasScaler&gt; in Awake finds a scaler.
    /// </summary>
    [RequireComponent(typeof(CanvasScaler))]
    public class AdaptationCanvasScaler : MonoBehaviour
    {
        void Awake()
        {
            if (!SingletonGlobal<InfoDevice>.IsInit)
            {
                Log.Error("На сцене отсутствует компонент InfoDevice.");
                return;
            }
            var canvasScaler = GetComponent<CanvasScaler>();
            ScaleCoefficientTypes scaleCoefficient = SingletonGlobal<InfoDevice>.Instance.ScaleCoefficient;
            canvasScaler.scaleFactor = GetScaleFactor(scaleCoefficient);
        }

        

        float GetScaleFactor(ScaleCoefficientTypes scaleCoefficient)
        {
            switch (scaleCoefficient)
            {
                case ScaleCoefficientTypes.X0_75:
                    return 0.75f;

                case ScaleCoefficientTypes.X1_00:
                    return 1f;

                case ScaleCoefficientTypes.X1_50:
                    return 1.5f;

                case ScaleCoefficientTypes.X2_00:
                    return 2f;

                case ScaleCoefficientTypes.X3_00:
                    return 3f;

                case ScaleCoefficientTypes.X4_00:
                    return 4f;
            }

            // Any class not handled by the switch lands here, logs a warning and gets a factor of
            // 10.
            Log.Warning("Коэффициенту {0} не задано числовое значение.", scaleCoefficient);
            return 10;
        }
    } // class AdaptationCanvasScaler
} // namespace Cyvatix.Adaptation
