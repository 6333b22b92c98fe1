/*
 * A single scene variant with a name, flags and a table. The table has one row for each scale
 * coefficient name and one column for each form factor name, and a true cell marks a pair this
 * variant serves. SetValue writes a cell, and GetValue, SceneAlias and SceneManager read cells.
 */
using System;
using BeldaTor;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [Serializable]
    public class SceneTemplate
    {
        [SerializeField]
        private bool                        m_doUseAssetBundle; 

        [SerializeField]
        private bool                        m_useTemplateMode;

        [SerializeField]
        private string                      m_name = string.Empty;

        [SerializeField]
        private CrossSettingsTable          m_table = new CrossSettingsTable();

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool DoUseAssetBundle
        {
            get { return m_doUseAssetBundle; }
            set { m_doUseAssetBundle = value; }
        }

        public CrossSettingsTable Table
        {
            get { return m_table; }
        }

        public bool UseTemplateMode
        {
            get { return m_useTemplateMode; }
            set { m_useTemplateMode = value; }
        }

        /// <summary>
        /// Adds the row and column for this pair before writing, so the cell exists when it is
        /// assigned.
        /// </summary>
        public void SetValue(FormFactorTypes factor, ScaleCoefficientTypes coefficient, bool val)
        {
            string l_row = coefficient.ToString();
            string l_column = factor.ToString();

            Table.AddRow(l_row);
            Table.AddColumn(l_column);

            Table[l_row, l_column] = val;
        }

        /// <summary>
        /// A cell that was never set reads as null and is treated as false.
        /// </summary>
        public bool GetValue(FormFactorTypes factor, ScaleCoefficientTypes coefficient)
        {
            bool? l_val = Table[coefficient.ToString(), factor.ToString()];

            return l_val != null ? l_val.Value : false;
        }
    }
}
