using System;
using UnityEngine;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Базовый класс слайда для контроллера слайдов.
    /// </summary>
    [DisallowMultipleComponent]
    public class SlideBase : MonoBehaviour
    {
        /// <summary>
        /// Базовое событие сообщающее об изменении состояния слайда.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class SlideEvent : UnityEngine.Events.UnityEvent<SlideBase> { }

        /// <summary>
        /// Родительский контроллер слайдов.
        /// </summary>
        protected SlideControllerBase m_controller;

        /// <summary>
        /// Событие, которое срабатывает перед показом слайда.
        /// </summary>
        [HideInInspector]
        public SlideEvent OnWillShow = new SlideEvent();

        /// <summary>
        /// Событие, которое срабатывает после показа слайда.
        /// </summary>
        [HideInInspector]
        public SlideEvent OnDidShow = new SlideEvent();

        /// <summary>
        /// Событие, которое срабатывает перед скрытием слайда.
        /// </summary>
        [HideInInspector]
        public SlideEvent OnWillHide = new SlideEvent();

        /// <summary>
        /// Событие, которое срабатывает после скрытия слайда.
        /// </summary>
        [HideInInspector]
        public SlideEvent OnDidHide = new SlideEvent();

        /// <summary>
        /// Время жизни (показа) слайда.
        /// </summary>
        /// <value>Время в секундах.</value>
        [SerializeField] [Tooltip("Время жизни (показа) слайда.")]
        private float m_lifeTime;

        /// <summary>
        /// Возвращает или устанавливает время жизни слайда.
        /// </summary>
        /// <value>Время в секундах.</value>
        public float LifeTime 
        { 
            get 
            { 
                return m_lifeTime; 
            } 

            set 
            { 
                m_lifeTime = value; 
            } 
        }

        /// <summary>
        /// Показан ли слайд?
        /// </summary>
        /// <value><c>true</c>, если видим, либо <c>false</c>, если невидим.</value>
        public virtual bool IsVisible
        {
            get
            {
                return this.gameObject.activeSelf;
            } 
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public virtual bool Show()
        {
            // Will-listeners run while the object is still inactive, and did-listeners after
            // activation.
            OnWillShow.Invoke(this);
            this.gameObject.SetActive(true);
            OnDidShow.Invoke(this);
            // Returns false if the object is activated but a parent is inactive? No: activeSelf
            // ignores parents, so the result reports only this object's own flag.
            return IsVisible;
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public virtual bool Hide()
        {
            // Coroutines are stopped first because deactivating the object would stop them anyway,
            // and will-hide listeners should not see them still running.
            this.StopAllCoroutines();
            OnWillHide.Invoke(this);
            this.gameObject.SetActive(false);
            OnDidHide.Invoke(this);
            // Returns true when the object's own active flag ended up off, even if a listener
            // turned it back on in between it would return false.
            return !IsVisible;
        }

        /// <summary>
        /// Инициализация слайда.
        /// </summary>
        /// <param name="parameter">Параметры.</param>
        public virtual void Initialize(Dictionary<string, object> parameter)
        {
        }

        /// <summary>
        /// Инициализация свойств при создании слайда.
        /// </summary>
        private void Start()
        {
            // Должен находиться внутри контроллера слайдов.
            m_controller = GetComponentInParent<SlideControllerBase>();
            // The slide keeps working without a controller; m_controller is simply null for
            // subclasses to check.
            if (m_controller == null)
            {
                Core.Log.Error("Слайд должен находиться внутри контроллера слайдов.");
            }
        }
    }
}
