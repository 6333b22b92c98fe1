/*
 * Stores Text settings for the UI Text on the same object, one entry for each form factor and
 * scale coefficient pair. The base class sees these entries only through the untyped FormFactors
 * list. The Text component is found lazily and cached, and the class also runs in edit mode. Each
 * entry can carry its own string, font, size, colour, wrapping, best-fit range and material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Adaptation
{
    [RequireComponent (typeof (Text))]
    [ExecuteInEditMode]
    public class AdaptationObjectText : AdaptationObjectBase
    {
        /// <summary>
        /// One text variant, keyed by its formFactor and scaleCoefficient fields. The fields are
        /// public so Unity serializes them in the list, and the two properties expose the key to
        /// IAdaptationStruct.
        /// </summary>
        [Serializable]
        private class SelfText: IAdaptationStruct
        {
            public FormFactorTypes      formFactor = FormFactorTypes.MEDIUM;

            public ScaleCoefficientTypes scaleCoefficient = ScaleCoefficientTypes.X1_00;

            public string               text = string.Empty;
            /// <summary>
            /// A new entry starts at size 14 with black text, line spacing 1 and a best-fit range
            /// of 10 to 40.
            /// </summary>
            public int                  fontSize = 14;
            public Font                 font;
            public FontStyle            fontStyle;
            public bool                 doSupportRichText;
            public float                lineSpacing = 1f;
            public Color                color = Color.black;
            public TextAnchor           alignment;
            public HorizontalWrapMode   horizontalOverflow;
            public VerticalWrapMode     verticalOverflow;
            public bool                 doResizeTextForBestFit;
            public int                  resizeTextMinSize = 10;
            public int                  resizeTextMaxSize = 40;
            public Material             material;

            public FormFactorTypes      FormFactor
            {
                get { return formFactor; }
                set { formFactor = value; }
            }

            public ScaleCoefficientTypes ScaleCoefficient
            {
                get { return scaleCoefficient; }
                set { scaleCoefficient = value; }
            }
        }

        [SerializeField][HideInInspector]
        private Text                    text;

        [SerializeField][HideInInspector]
        private List<SelfText>          selfTextList = new List<SelfText>();

        /// <summary>
        /// Fetches the Text on first access and keeps it. When the Text is absent it logs an error
        /// and yields null.
        /// </summary>
        private Text                    Text
        {
            get
            {
                if (text == null)
                {
                    text = GetComponent<Text>();
                    if (text == null)
                        Log.Error("Компонент Text не найден.");
                }

                return text;
            }
        }

        /// <summary>
        /// The setter uses an 'as' cast, so any list that is not a List&lt;SelfText&gt; becomes
        /// null.
        /// </summary>
        override public IList FormFactors
        {
            get { return selfTextList; }
            set { selfTextList = value as List<SelfText>; }
        }

        override public void ChangeState(
            FormFactorTypes formFactor,
            ScaleCoefficientTypes scaleCoefficient)
        {
        }

    }
}
