/*
 * Shows and hides a hint by activating or deactivating its own GameObject, and can hide it again
 * after a delay through a coroutine. Every action does nothing while IsEnabled is false.
 */
using UnityEngine;
using UnityEngine.Events;
using Cyvatix.Core;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////////////////////////////////////////

namespace Cyvatix.Gameplay
{

////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class HintBase : MonoBehaviour
{
    #region Variables

    [Tooltip("Флаг активности компонента.")]
    [SerializeField] protected bool m_isEnabled = false;

    #endregion


    #region Properties

    /// <summary>
    /// Флаг указывает на будет ли работать подсказка.
    /// </summary>
    public bool IsEnabled { get { return m_isEnabled; } set { m_isEnabled = value; } }

    #endregion


    #region Public methods

    /// <summary>
    /// Выполняет показ подсказки.
    /// </summary>
    public virtual void Show(object obj = null)
    {
        if(m_isEnabled) gameObject.SetActive(true);
    }

    /// <summary>
    /// Выполняет показ подсказки на определенное время.
    /// </summary>
    public virtual void Show(float time, object obj = null)
    {
        // Show(obj) activates the object first, which matters because Unity cannot start a
        // coroutine on an inactive GameObject. Each call starts its own timer, so the earliest one
        // to expire hides the hint.
        if (m_isEnabled)
        {
            Show(obj);

            StartCoroutine(HideDelayed(time));
        }
    }

    /// <summary>
    /// Выполняет скрытие подсказки.
    /// </summary>
    public virtual void Hide()
    {
        // Hiding also checks the flag, so clearing IsEnabled while the hint is visible leaves it
        // on screen.
        if (m_isEnabled) gameObject.SetActive(false);
    }

    #endregion


    #region Coroutines

    /// <summary>
    /// Отложенный метод скрывающий подсказку.
    /// </summary>
    protected virtual System.Collections.IEnumerator HideDelayed(float time)
    {
		yield return new WaitForSeconds(time);
        Hide();
	}

    #endregion
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////
