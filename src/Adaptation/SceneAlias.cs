/*
 * A named group of scene templates, so one alias can stand for several scene variants. Templates
 * can be looked up by name or by the form factor and scale coefficient cell in each template's
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [Serializable]
    public class SceneAlias
    {
        [SerializeField]
        private string                          m_alias = string.Empty;

        [SerializeField]
        private List<SceneTemplate>             m_templates = new List<SceneTemplate>();


        public string Alias
        {
            get { return m_alias; }
            set { m_alias = value; }
        }

        public List<SceneTemplate> Templates
        {
            get { return m_templates; }
        }

        /// <summary>
        /// Both overloads return the first match in list order, or null when no template matches.
        /// </summary>
        public SceneTemplate GetTemplate(string name)
        {
            return (from template in Templates where template.Name == name select template).FirstOrDefault();
        }

        public SceneTemplate GetTemplate(FormFactorTypes factor, ScaleCoefficientTypes coefficient)
        {
            return (from template in Templates where template.GetValue(factor, coefficient) select template).FirstOrDefault();
        }
    }
}
