/*
 * Serves as a base for components that remember which form factor and scale coefficient they are
 * currently set to. Both values are kept in hidden serialized fields, so they persist with the
 * scene. ChangeState only records the two values and is virtual, so subclasses can extend it;
 * subclasses also supply their own list of per-form-factor entries. In play mode the base Awake
 * destroys the component, so a subclass that calls base.Awake removes itself on load.
 */
namespace Cyvatix.Adaptation
{
    using System.Collections;
    using UnityEngine;


    public abstract class AdaptationObjectBase : MonoBehaviour
    {
        /// <summary>
        /// The defaults MEDIUM and X1_00 hold until ChangeState or a subclass setter assigns other
        /// values.
        /// </summary>
        [SerializeField, HideInInspector] FormFactorTypes currentFormFactor = FormFactorTypes.MEDIUM;
        [SerializeField, HideInInspector] ScaleCoefficientTypes currentScaleCoefficient = ScaleCoefficientTypes.X1_00;


        /// <summary>
        /// Форм-Фактор, установленный в данный момент.
        /// </summary>
        public FormFactorTypes CurrentFormFactor
        {
            get
            {
                return currentFormFactor;
            }
            protected set
            {
                currentFormFactor = value;
            }
        }

        /// <summary>
        /// Коэффициент масштабирования, установленный в данный момент.
        /// </summary>
        public ScaleCoefficientTypes CurrentScaleCoefficient
        {
            get
            {
                return currentScaleCoefficient;
            }
            protected set
            {
                currentScaleCoefficient = value;
            }
        }


        /// <summary>
        /// Untyped IList, so each subclass picks its own element type.
        /// </summary>
        public abstract IList FormFactors { get; set; }


        /// <summary>
        /// Установить заданные Форм-фактор и коэффициент масштабирования.
        /// </summary>
        /// <param name="formFactor">Форм-фактор.</param>
        /// <param name="scaleCoefficient">Коэффициент масштабирования.</param>
        public virtual void ChangeState(FormFactorTypes formFactor, ScaleCoefficientTypes scaleCoefficient)
        {
            currentFormFactor = formFactor;
            currentScaleCoefficient = scaleCoefficient;
        }


        protected virtual void Awake()
        {
            // Removes only this component, not its GameObject; in edit mode it stays.
            if (Application.isPlaying)
                Destroy(this);
        }


        /// <summary>
        /// Интерфейс структуры, определяющей дочерний элемент первого уровня.
        /// </summary>
        public interface IAdaptationStruct
        {
            FormFactorTypes FormFactor { get; set; }
            ScaleCoefficientTypes ScaleCoefficient { get; set; }
        } // interface IAdaptationStruct
    } // class AdaptationObjectBase
} // namespace Cyvatix.Adaptation
