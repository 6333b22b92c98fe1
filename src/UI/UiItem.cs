using System;
using UnityEngine;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Предоставляет базовый класс для построения элемента некоторого списка. 
    /// </summary>
    public class UiItem : MonoBehaviour
    {
        /// <summary>
        /// Сообщает о выборе какого-либо элемента списка.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class EventUiItem : UnityEngine.Events.UnityEvent<UiItem> {}

        /// <summary>
        /// Срабатывает при выборе элемента списка.
        /// </summary>
        public EventUiItem OnSelect;
        
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public virtual Dictionary<string, object> Data 
        { 
            // The base item holds no data; subclasses override Data to store and show it.
            get 
            { 
                return null; 
            } 

            // Assignments are discarded in the base class.
            set 
            {
            } 
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public virtual bool Init()
        {
            // Returns true because the base class has nothing to prepare; ListBox and TabControl
            // ignore the result.
            return true;
        }
    }
}
