/*
 * Works out the device's scale coefficient and form factor from the settings asset and live screen
 * values. Calculate checks the settings. DetermineScaleCoefficient then picks a condition from
 * Screen.dpi and passes that condition's form factor list to DetermineFormFactor. Both results
 * stay in fields, and every read of FormFactor or ScaleCoefficient reruns the whole chain. When a
 * step fails, it logs and returns, so the previously computed or default values remain.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    public class InfoDevice : SingletonGlobal<InfoDevice>
    {
        [SerializeField]
        private InfoDeviceSettings  m_settings;
        private FormFactorTypes     m_formFactor;
        private ScaleCoefficientTypes m_scaleCoefficient;

        /// <summary>
        /// Each read recalculates, so reading both properties runs Calculate twice.
        /// </summary>
        public FormFactorTypes FormFactor
        {
            get
            {
                Calculate();

                return m_formFactor;
            }
        }

        public ScaleCoefficientTypes ScaleCoefficient
        {
            get
            {
                Calculate();

                return m_scaleCoefficient;
            }
        }
           
        protected override void OnAwaken()
        {
            Calculate();
        }

        private void DetermineScaleCoefficient(List<InfoDeviceSettings.ScaleCoefficientCondition> l_conditions)
        {
            if (l_conditions == null ||
                l_conditions.Count <= 0)
            {
                Log.Error("Список коэффициентов пуст.");

                return;
            }

            // Keeps the conditions whose minimum ppi the screen reaches. For example, with
            // minimums 120, 240 and 320 and a dpi of 300, the 120 and 240 entries remain.
            List<InfoDeviceSettings.ScaleCoefficientCondition> l_adjustedConditions = (from coefficient in l_conditions where coefficient.MinPpi <= Screen.dpi select coefficient).ToList();

            // If the dpi is below every minimum, such as a dpi of 100 against the 120, 240 and 320
            // entries, the entries that share the smallest minimum (120) are used instead. Float
            // equality is checked with a small tolerance.
            if (l_adjustedConditions.Count <= 0)
            {
                float l_minPpi = float.MaxValue;

                foreach (InfoDeviceSettings.ScaleCoefficientCondition condition in l_conditions)
                    if (l_minPpi > condition.MinPpi)
                        l_minPpi = condition.MinPpi;

                l_adjustedConditions = (from coefficient in l_conditions where Mathf.Abs(coefficient.MinPpi - l_minPpi) < 0.00001f select coefficient).ToList();
            }

            // Picks the highest minimum among the remaining entries, 240 in the example. When
            // several entries share it, the first in list order wins.
            float l_maxAdjustablePpi = float.MinValue;

            foreach (InfoDeviceSettings.ScaleCoefficientCondition condition in l_adjustedConditions)
                if (l_maxAdjustablePpi < condition.MinPpi)
                    l_maxAdjustablePpi = condition.MinPpi;

            InfoDeviceSettings.ScaleCoefficientCondition l_coefficient = (from coefficient in l_adjustedConditions where Mathf.Abs(coefficient.MinPpi - l_maxAdjustablePpi) < 0.00001f select coefficient).FirstOrDefault();

            if (l_coefficient == null)
            {
                Log.Error("Подходящий коэффициент не найден.");

                return;
            }

            m_scaleCoefficient = l_coefficient.ScaleCoefficient;
            // Form factor selection uses only the form factor list of the chosen coefficient.
            DetermineFormFactor(l_coefficient.FormFactors);
        }

        private void DetermineFormFactor(List<InfoDeviceSettings.FormFactorCondition> formFactors)
        {
            if (formFactors == null ||
                formFactors.Count <= 0)
            {
                Log.Error("Список форм-факторов пуст.");

                return;
            }

            // The physical size is the pixel count divided by dpi. For example, 1920x1080 at 400
            // dpi gives 4.8 by 2.7.
            Resolution l_resolution = Screen.currentResolution;

            Vector2 l_resolutionVector = new Vector2(l_resolution.width, l_resolution.height);
            Vector2 l_sizeVector = l_resolutionVector / Screen.dpi;

            // An entry qualifies only when both its minimum resolution and its minimum size are
            // met on both axes.
            List<InfoDeviceSettings.FormFactorCondition> l_possibleFormFactors = (from factor in formFactors where factor.ResolutionMatches(l_resolutionVector) && factor.ScreenSizeMatches(l_sizeVector) select factor).ToList();

            // When nothing qualifies, the first entry in the list becomes the fallback.
            if (l_possibleFormFactors.Count <= 0)
            {
                InfoDeviceSettings.FormFactorCondition l_defaultFactor = formFactors[0];
                l_possibleFormFactors.Add(l_defaultFactor);
            }

            // Starts from the last qualifying entry and walks toward the front. It switches to an
            // earlier entry whenever that entry's minimum resolution is at least the current one
            // on both axes, so the most demanding entry is chosen and ties go to the earlier one.
            // For example, with minimums (0,0) and (1280,720), it keeps (1280,720).
            int l_lastIndex = l_possibleFormFactors.Count - 1;

            InfoDeviceSettings.FormFactorCondition l_maxFactor = l_possibleFormFactors[l_lastIndex];

            for (int i = l_lastIndex - 1; i >= 0; i--)
            {
                InfoDeviceSettings.FormFactorCondition l_currentFactor = l_possibleFormFactors[i];

                if (l_maxFactor.ResolutionMatches(l_currentFactor.MinScreenResolution))
                    l_maxFactor = l_currentFactor;
            }

            if (l_maxFactor == null)
            {
                Log.Error("Подходящая разметка не найдена.");

                return;
            }

            m_formFactor = l_maxFactor.FormFactor;
        }

        /// <summary>
        /// Both checks log and leave the stored results unchanged, so the properties return the
        /// last successful values.
        /// </summary>
        private void Calculate()
        {
            if (m_settings == null)
            {
                Log.Error("Не задан указатель на настройки.");

                return;
            }

            if (m_settings.ScaleCoefficientConditions == null)
            {
                Log.Error("Не заданны настройки коэффициентов масштабарования.");

                return;
            }

            DetermineScaleCoefficient(m_settings.ScaleCoefficientConditions);
        }
    }
}
