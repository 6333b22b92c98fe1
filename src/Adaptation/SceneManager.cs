/*
 * Turns a scene alias into the name of the scene variant to load. It asks InfoDevice for the
 * current form factor and scale coefficient, then finds the alias in the settings asset. Next it
 * finds the first template whose table is true for that pair and builds the name. Any missing
 * piece logs an error and returns an empty string, so callers must check for empty.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Cyvatix.Core;
using BeldaTor;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [ComVisible(false)]
    public class SceneManager : SingletonGlobal<SceneManager>
    {
        [Tooltip("Настройки сцен и их шаблонов.")]
        [SerializeField]
        private SceneSettings               m_settings;

        public SceneSettings Settings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }

        public string GetName(string alias)
        {
            if (m_settings == null)
            {
                Log.Error("SceneSettings не заданы.");

                return string.Empty;
            }

            // Each property read makes InfoDevice recompute from the current screen. The enum
            // names become the table keys and parts of the scene name.
            string l_formFactor = InfoDevice.Instance.FormFactor.ToString();
            string l_scaleCoefficient = InfoDevice.Instance.ScaleCoefficient.ToString();

            Log.Info(l_formFactor);
            Log.Info(l_scaleCoefficient);

            SceneAlias l_alias = (from data in m_settings.Aliases where data.Alias == alias select data).FirstOrDefault();

            if (l_alias == null)
            {
                Log.Error("SceneAlias с указанным псевдонимом не найден в SceneSettings.");

                return string.Empty;
            }

            if (l_alias.Templates.Count <= 0)
            {
                Log.Error("Список шаблонов в SceneAlias пуст.");

                return string.Empty;
            }

            // Rows are keyed by scale coefficient and columns by form factor, matching
            // SceneTemplate.SetValue. A null cell does not equal true, so an unset cell never
            // matches.
            SceneTemplate l_template = (from data in l_alias.Templates where data.Table[l_scaleCoefficient, l_formFactor] == true select data).FirstOrDefault();

            if (l_template == null)
            {
                Log.Error("Шаблон с параметрами текущего коэффициента масштабирования и форм-фактора не найден.");

                return string.Empty;
            }

            // A template's own name is used only in debug builds with template mode on. Otherwise
            // the name is built as alias_formFactor_coefficient, for example Menu_MEDIUM_X1_00.
            bool l_doUseTemplateName = l_template.UseTemplateMode && Debug.isDebugBuild;

            return l_doUseTemplateName ? l_template.Name : string.Format("{0}_{1}_{2}", alias, l_formFactor, l_scaleCoefficient);
        }
    }
}
