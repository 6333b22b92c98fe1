/*
 * Stores GridLayoutGroup settings for the grid on the same object, one entry for each form factor
 * and scale coefficient pair. The list is serialized with the component and reaches the shared
 * adaptation base only as an untyped IList through FormFactors. The grid component is looked up on
 * first use and cached, and the class runs in edit mode as well as in play mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Adaptation
{
    [RequireComponent(typeof (GridLayoutGroup))]
    [ExecuteInEditMode]
    public class AdaptationObjectGrid: AdaptationObjectBase
    {
        /// <summary>
        /// One grid variant. formFactor and scaleCoefficient identify the entry, and the other
        /// public fields mirror GridLayoutGroup settings so Unity can serialize them inside the
        /// list. The properties implement IAdaptationStruct over the same two key fields.
        /// </summary>
        [Serializable]
        private class SelfGrid: IAdaptationStruct
        {
            public FormFactorTypes              formFactor = FormFactorTypes.MEDIUM;

            public ScaleCoefficientTypes        scaleCoefficient = ScaleCoefficientTypes.X1_00;

            public GridLayoutGroup.Corner       startCorner;
            public GridLayoutGroup.Axis         startAxis;
            public Vector2                      cellSize = Vector2.zero;
            public Vector2                      spacing = Vector2.zero;

            public GridLayoutGroup.Constraint   constraint;
            public int                          constraintCount;

            public RectOffset                   padding = new RectOffset();
            public TextAnchor                   childAlignment;

            public FormFactorTypes              FormFactor
            {
                get { return formFactor; }
                set { formFactor = value; }
            }

            public ScaleCoefficientTypes        ScaleCoefficient
            {
                get { return scaleCoefficient; }
                set { scaleCoefficient = value; }
            }
        }

        [SerializeField][HideInInspector]
        private GridLayoutGroup                 gridComponent;

        [SerializeField][HideInInspector]
        private List<SelfGrid>                  selfGridList = new List<SelfGrid>();

        /// <summary>
        /// Calls GetComponent only while the cached field is null. If no GridLayoutGroup is found,
        /// it logs an error and returns null, so any caller must expect null.
        /// </summary>
        private GridLayoutGroup                 GridComponent
        {
            get
            {
                if (gridComponent == null)
                {
                    gridComponent = GetComponent<GridLayoutGroup>();
                    if (gridComponent == null)
                        Log.Error("Компонент GridLayoutGroup не найден.");
                }

                return gridComponent; 
            }
        }

        /// <summary>
        /// The setter casts with 'as', so assigning a list with any other element type sets
        /// selfGridList to null instead of throwing.
        /// </summary>
        override public IList FormFactors
        {
            get { return selfGridList; }
            set { selfGridList = value as List<SelfGrid>; }
        }

        override public void ChangeState(
            FormFactorTypes formFactor,
            ScaleCoefficientTypes scaleCoefficient)
        {
        }

    }
}
