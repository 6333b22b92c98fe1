/*
 * A settings asset that describes the adaptation rules. It holds a list of scale coefficient
 * conditions, each keyed by a minimum ppi. Each condition owns the form factor conditions that
 * apply under it, and every form factor condition sets a minimum resolution and a minimum physical
 * size. InfoDevice reads the list to choose the current coefficient and then searches that
 * coefficient's own form factor list.
 */
using System;
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [Serializable]
    public class InfoDeviceSettings: ScriptableObject
    {
        /// <summary>
        /// A form factor threshold. All of its values are minimums, so the greatest minimum the
        /// screen meets is the one that applies.
        /// </summary>
        [Serializable]
        public class FormFactorCondition
        {
            [SerializeField]
            private FormFactorTypes     m_formFactor;

            [SerializeField]
            private Vector2             m_minScreenSize = Vector2.zero;

            [SerializeField]
            private Vector2             m_minScreenResolution = Vector2.zero;

            public FormFactorTypes      FormFactor
            {
                get { return m_formFactor; }
                set { m_formFactor = value; }
            }

            /// <summary>
            /// This returns the minimum resolution, not the
            /// screen's own resolution.
            /// </summary>
            public Vector2 MinScreenResolution
            {
                get { return m_minScreenResolution; }
                set { m_minScreenResolution = value; }
            }

            public Vector2 MinScreenSize
            {
                get { return m_minScreenSize; }
                set { m_minScreenSize = value; }
            }

            /// <summary>
            /// Both axes must reach the minimum. For example, a minimum of (1280,720) accepts
            /// (1920,1080) but rejects (1920,600).
            /// </summary>
            public bool ResolutionMatches(Vector2 screenResolution)
            {
                return (
                    m_minScreenResolution.x <= screenResolution.x &&
                    m_minScreenResolution.y <= screenResolution.y
                );
            }

            /// <summary>
            /// Compared against pixel resolution divided by dpi, so the size is in inches per axis.
            /// </summary>
            public bool ScreenSizeMatches(Vector2 screenSize)
            {
                return (
                    m_minScreenSize.x <= screenSize.x &&
                    m_minScreenSize.y <= screenSize.y
                );
            }
        }

        [Serializable]
        public class ScaleCoefficientCondition
        {
            [SerializeField]
            private ScaleCoefficientTypes   m_scaleCoefficient;

            /// <summary>
            /// The lowest screen dpi at which this coefficient applies, exposed as MinPpi.
            /// </summary>
            [SerializeField]
            private float                   m_ppi;

            [SerializeField]
            private List<FormFactorCondition>
                                            m_formFactors = new List<FormFactorCondition>();

            public ScaleCoefficientTypes ScaleCoefficient
            {
                get { return m_scaleCoefficient; }
                set { m_scaleCoefficient = value; }
            }

            public float MinPpi
            {
                get { return m_ppi; }
                set { m_ppi = value; }
            }

            public List<FormFactorCondition> FormFactors { get { return m_formFactors; } }
        }

        [SerializeField]
        private List<ScaleCoefficientCondition> m_scaleCoefficients = new List<ScaleCoefficientCondition>();

        public List<ScaleCoefficientCondition> ScaleCoefficientConditions
        {
            get { return m_scaleCoefficients; }
        }

        /// <summary>
        /// Searches from the end, so the last entry with the given coefficient wins. If none
        /// matches, it returns a new empty list rather than null.
        /// </summary>
        public List<FormFactorCondition> GetFormFactorConditions(ScaleCoefficientTypes value)
        {
            for (int i = m_scaleCoefficients.Count - 1; i >= 0; i--)
            {
                ScaleCoefficientCondition l_coefficient = m_scaleCoefficients[i];
                if (l_coefficient.ScaleCoefficient == value)
                    return l_coefficient.FormFactors;
            }

            return new List<FormFactorCondition>();
        }
    }
}
