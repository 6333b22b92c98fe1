/*
 * Hides its game object from the hierarchy on Awake. When automatic loading from the database is
 * off, it removes itself at once; when it is on, any coroutine chosen for the wrapper type is
 * started on this component.
 */
namespace Cyvatix.WebServices
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Контроллер очереди врапперов.
    /// </summary>
    public class WrapperTypeQueueController : MonoBehaviour
    {
        /// <summary>
        /// Тип врапера.
        /// </summary>
        [SerializeField, Tooltip("Тип враппера."), HideInInspector]
        public WrapperType m_wrapperType = WrapperType.PARSE;

        /// <summary>
        /// Автоматическая загрузка из базы данных.
        /// </summary>
        [SerializeField, Tooltip("Автоматическая загрузка из базы данных.")]
        public bool m_autoLoadFromDB = true;

        /// <summary>
        /// Имя таблицы из базы данных.
        /// </summary>
        [SerializeField, Tooltip("Имя таблицы из базы данных.")]
        public string m_tableNameFromDB = "WrapperTypeQuene";

        private void Awake()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            if (m_autoLoadFromDB)
            {
                IEnumerator coroutine = null;
                switch (m_wrapperType)
                {
                    default:
                        break;
                }
                if (coroutine != null)
                {
                    // The coroutine runs on this component, so it stops if the component is
                    // destroyed or its game object is deactivated.
                    StartCoroutine(coroutine);
                }
            }
            else
            {
                // Only the component is removed; the hidden game object stays.
                Destroy(this);
            }
        }
    }
}
