/*
 * Base component that holds a lookup key and refreshes its shown value through the overridable
 * UpdateValue: once in Awake, whenever KeyName changes, and on every language change raised by the
 * shared LocalizationManager until it is destroyed.
 */
namespace Cyvatix.Localization
{
    using Cyvatix.Core;
    using UnityEngine;

    [ExecuteInEditMode]
    public abstract class Object : MonoBehaviour
    {
        #region Variables

        [SerializeField, HideInInspector] string m_keyName;
        [SerializeField, HideInInspector] protected int m_index = -1;

        #endregion

        #region Property

        public string KeyName
        {
            get
            {
                return m_keyName;
            }
            set
            {
                if (m_keyName == value)
                {
                    return;
                }

                m_keyName = value;
                // Reset to -1 before refreshing, so an index kept for the old key is not reused
                // for the new one.
                m_index = -1;
                UpdateValue();
            }
        }

        #endregion

        #region MonoBehaviour

        protected virtual void Awake()
        {
            UpdateValue();
            SingletonGlobal<LocalizationManager>.Instance.OnChangeLanguage.AddListener(HandleChangeLanguage);
        }

        protected virtual void OnDestroy()
        {
            // The manager may be gone already when the scene closes.
            if (SingletonGlobal<LocalizationManager>.IsInit)
            {
                SingletonGlobal<LocalizationManager>.Instance.OnChangeLanguage.RemoveListener(HandleChangeLanguage);
            }
        }

        #endregion

        #region Private Method

        void HandleChangeLanguage(string language)
        {
            UpdateValue();
        }

        #endregion

        #region Virtual Method

        /// <summary>
        /// Subclasses override this to show the text for KeyName; the base does nothing and returns
        /// true.
        /// </summary>
        protected virtual bool UpdateValue()
        {
            return true;
        }

        #endregion
    }
}
