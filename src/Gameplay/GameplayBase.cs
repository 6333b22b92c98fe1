/*
 * Base for a game session that subclasses can override. Run, Stop, Pause, Resume, Restart and
 * Finish each fire a 'will' UnityEvent, may change the shared run and pause flags, then fire a
 * 'did' event, passing the session to listeners. Duration is measured from the Time.time stored at
 * Run. Pause and Resume only act while the session is running.
 */
using UnityEngine;
using UnityEngine.Events;
using Cyvatix.Core;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////////////////////////////////////////

namespace Cyvatix.Gameplay
{

////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class GameplayBase : MonoBehaviour
{
    #region Constants

    public const string SETTINGS_DEBUG  = "DEBUG";
    public const string SETTINGS_EDITOR = "EDITOR";

    #endregion

    #region Variables

    /// <summary>
    /// Time.time at the last Run or ResetDuration; AllDuration subtracts it from the current time.
    /// Example: Run at 12.0 and a read at 30.5 give 18.5. Pausing does not adjust this value, so
    /// paused time is counted, and after Stop the duration reads 0.
    /// </summary>
    protected float m_gameplayStartTime = 0.0f;

    protected bool  m_isGameplayRun = false;

    protected bool  m_isGameplayPaused = false;

    #endregion

    #region Events

    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Serializable]
    public class EventGameplayBase : UnityEvent<GameplayBase> { }

    #endregion

    #region Events - Variables

    public EventGameplayBase OnWillRun;
    public EventGameplayBase OnDidRun;

    public EventGameplayBase OnWillStop;
    public EventGameplayBase OnDidStop;

    public EventGameplayBase OnWillRestart;
    public EventGameplayBase OnDidRestart;

    public EventGameplayBase OnWillPause;
    public EventGameplayBase OnDidPause;

    public EventGameplayBase OnWillResume;
    public EventGameplayBase OnDidResume;

    public EventGameplayBase OnWillFinish;
    public EventGameplayBase OnDidFinish;

    #endregion

    #region Properties

    /// <summary>
    /// Возвращает время работы геймплея в секундах.
    /// </summary>
    public virtual float  AllDuration   { get { return m_isGameplayRun ? Time.time - m_gameplayStartTime : 0.0f; } }

    #endregion

    #region Public methods

    /// <summary>
    /// Выполняет инициализацию.
    /// </summary>
    public virtual bool Init(Dictionary<string, object> settings)
    {
        // Ignores the settings, including null, and reports success.
        return true;
    }

    /// <summary>
    /// Выполняет запуск геймплея.
    /// </summary>
    public virtual bool Run()
    {
        // 'Will' listeners run before the flags change, so they still see the previous state.
        // ResetDuration runs before OnDidRun, so 'did' listeners read a duration near zero.
        OnWillRun.Invoke(this);
		m_isGameplayRun = true;
        m_isGameplayPaused = false;
        ResetDuration();
        OnDidRun.Invoke(this);

        // The flag is read after OnDidRun, so a listener that stops the session during that event
        // makes the result false.
        return m_isGameplayRun;
    }

    /// <summary>
    /// Выполняет остановку геймплея.
    /// </summary>
    public virtual bool Stop()
    {
        OnWillStop.Invoke(this);
        m_isGameplayRun = false;
        m_isGameplayPaused = false;
        OnDidStop.Invoke(this);

        return !m_isGameplayRun;
    }

    /// <summary>
    /// Выполняет перезапуск геймплея.
    /// </summary>
    public virtual bool Restart()
    {
        OnWillRestart.Invoke(this);

        OnDidRestart.Invoke(this);
        return true;
    }

    /// <summary>
    /// Выполняет приостановку геймплея.
    /// </summary>
    public virtual bool Pause()
    {
        // A stopped session cannot pause or resume and fires no events. Pausing a session that is
        // already paused fires both events again and returns true.
        if (!m_isGameplayRun) return false;

        OnWillPause.Invoke(this);
        m_isGameplayPaused = true;
        OnDidPause.Invoke(this);

        return m_isGameplayPaused;
    }

    /// <summary>
    /// Выполняет восстановление геймплея.
    /// </summary>
    public virtual bool Resume()
    {
        if (!m_isGameplayRun) return false;

        OnWillResume.Invoke(this);
        m_isGameplayPaused = false;
        OnDidResume.Invoke(this);

        return !m_isGameplayPaused;
    }

    /// <summary>
    /// Выполняет завершение геймплея.
    /// </summary>
    public virtual bool Finish()
    {
        // Fires both events without touching the run or pause flags.
        OnWillFinish.Invoke(this);

        OnDidFinish.Invoke(this);
        return true;
    }

    /// <summary>
    /// Выполняет сброс таймера.
    /// </summary>
    public virtual void ResetDuration()
    {
        m_gameplayStartTime = Time.time;
    }

    #endregion
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////
