/*
 * Stores RectTransform and Transform values for this object, one entry for each form factor and
 * scale coefficient pair. The entries are handed to the adaptation base as an untyped list. Unlike
 * the grid and text variants, it requires no extra component and caches no reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [ExecuteInEditMode]
    public class AdaptationObjectTransform: AdaptationObjectBase
    {
        /// <summary>
        /// One layout variant keyed by formFactor and scaleCoefficient. It holds pivot, anchors,
        /// offsets, size delta, position, rotation and local scale.
        /// </summary>
        [Serializable]
        private class SelfTransform : IAdaptationStruct
        {
            public FormFactorTypes formFactor = FormFactorTypes.MEDIUM;

            public ScaleCoefficientTypes scaleCoefficient = ScaleCoefficientTypes.X1_00;

            public Vector2 pivot = Vector2.zero;
            public Vector2 anchoredPosition = Vector2.zero;
            public Vector2 anchorMax = Vector2.zero;
            public Vector2 anchorMin = Vector2.zero;
            public Vector2 offsetMax = Vector2.zero;
            public Vector2 offsetMin = Vector2.zero;

            public Vector3 position = Vector3.zero;
            public Quaternion rotation = Quaternion.identity;
            public Vector3 localScale = Vector3.zero;

            public Vector2 sizeDelta = Vector2.zero;


            public FormFactorTypes FormFactor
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

        [HideInInspector][SerializeField]
        private List<SelfTransform> selfTransformList = new List<SelfTransform>();

        /// <summary>
        /// The base class reads and replaces this list as an IList. A replacement that is not a
        /// List&lt;SelfTransform&gt; turns into null through the 'as' cast.
        /// </summary>
        override public IList FormFactors
        {
            get { return selfTransformList; }
            set { selfTransformList = value as List<SelfTransform>; }
        }

        override public void ChangeState(
            FormFactorTypes formFactor,
            ScaleCoefficientTypes scaleCoefficient)
        {
        }
    }
}
