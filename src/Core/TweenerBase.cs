using UnityEngine;
using UnityEngine.Events;
using System;

namespace Cyvatix.Core
{
	/// <summary>
	/// Base for all tweeners. Each fixed step it turns elapsed time into a normalised 0..1 value,
	/// passes it through the curve and hands the result to OnUpdate in the subclass.
	/// </summary>
	public class TweenerBase : MonoBehaviour
	{
		#region Types

		/// <summary>
		/// Marked Serializable so Unity can store and show listeners of this event type.
		/// </summary>
		[Serializable]
		public class EventTweener : UnityEvent<TweenerBase>
		{
		}

		public enum AnimType
		{
			FORWARD,
			PINGPONG,
			REVERSE
		}

		#endregion Types


		#region Fields

		#region Event Public

		/// <summary>
		/// Событие старта твинера
		/// </summary>
		[HideInInspector]
		public EventTweener OnPlay = new EventTweener();
		/// <summary>
		/// Событие завершения твинера
		/// </summary>
		[HideInInspector]
		public EventTweener OnFinished = new EventTweener();
		/// <summary>
		/// Событие завершения шага твинера
		/// </summary>
		[HideInInspector]
		public EventTweener OnFinishStep = new EventTweener();

		#endregion Event


		#region Inpector Fields

		[SerializeField]
		protected string m_groupName;

		[SerializeField]
		protected bool m_autoPlay;

		[SerializeField]
		protected bool m_ignoreTimeScale;

		[SerializeField]
		protected Timer m_timer;

		[SerializeField]
		protected AnimType m_animationType;

		/// <summary>
		/// Задержка (sec) перед началом анимации
		/// </summary>
		[SerializeField]
		protected float m_delay;
		/// <summary>
		/// Длительность (sec), одного этапа анимации
		/// </summary>
		[SerializeField]
		protected float m_duration;
		/// <summary>
		/// Длительность (sec), анимации
		/// </summary>
		[SerializeField]
		protected float m_durationAll;

		[SerializeField, HideInInspector]
		protected AnimationCurve m_animField = AnimationCurve.Linear(0, 0, 1, 1);

		#endregion Inpector Fields


		#region Other Fields

		/// <summary>
		/// Runtime state, not saved. Play and Start reset it.
		/// </summary>
		protected bool m_play = false;
		protected bool m_pause = false;
		protected float m_startTime = 0;

		protected float m_durationTimer = 0;
		protected float m_durationAllTimer = 0;
		/// <summary>
		/// Only Start sets this to true, and only for PINGPONG. Play does not reset it, so
		/// replaying continues from the current direction.
		/// </summary>
		protected bool m_pingPongForward = false;

		#endregion Other Fields

		#endregion Fields


		#region Properties

		public string GroupName
		{
			get 
			{
				return m_groupName;
			}
			set 
			{
				m_groupName = value;
			}
		}
		public bool AutoPlay
		{
			get 
			{
				return m_autoPlay;
			}
			set 
			{
				m_autoPlay = value;
			}
		}
		public bool IgnoreTimeScale
		{
			get 
			{
				return m_ignoreTimeScale;
			}
			set 
			{
				m_ignoreTimeScale = value;
			}
		}
		public Timer AnimationTimer
		{
			get 
			{
				return m_timer;
			}
			set 
			{
				m_timer = value;
			}
		}
		public AnimType AnimationType
		{
			get 
			{
				return m_animationType;
			}
			set 
			{
				m_animationType = value;
			}
		}
		/// <summary>
		/// Задержка (sec) перед началом анимации
		/// </summary>
		public float Delay
		{
			get
			{
				return m_delay;
			}
			set
			{
				m_delay = value;
			}
		}
		/// <summary>
		/// Длительность (sec), одного этапа анимации
		/// </summary>
		public float Duration 
		{
			get 
			{
				return m_duration;
			}
			set
			{
				m_duration = value;
			}
		}
		/// <summary>
		/// Длительность (sec), общая анимации
		/// </summary>
		public float DurationAll 
		{
			get 
			{
				return m_durationAll;
			}
			set
			{
				m_durationAll = value;
			}
		}
		public AnimationCurve AnimCurve
		{
			get 
			{
				return m_animField;
			}
			set 
			{
				m_animField = value;
			}
		}

		#endregion Properties


		#region Methods

		#region Public Methods

		/// <summary>
		/// Запуск твинера
		/// </summary>
		public void Play()
		{
			this.m_play = true;
			this.m_pause = false;
			// The delay is measured in unscaled-by-Timer Time.time, so Timer.Scale does not
			// stretch or shorten it.
			this.m_startTime = Time.time + this.m_delay;
			this.m_durationTimer = 0.0f;
			this.m_durationAllTimer = 0.0f;

			OnPlay.Invoke(this);
		}
		/// <summary>
		/// Останов твинера
		/// </summary>
		public void Stop()
		{
			this.m_play = false;
			this.m_startTime = 0.0f;
		}
		/// <summary>
		/// Пауза твинера
		/// </summary>
		public void Pause()
		{
			// There is no resume. Play clears the pause but also restarts from zero.
			this.m_pause = true;
		}
		/// <summary>
		/// Сбросить твинер к параметрам по умолчанию
		/// </summary>
		public void Reset()
		{
			// Runs Start again, so OnStart and autoplay run a second time.
			this.Start();
		}
		/// <summary>
		/// Запустить все твинеры группы, применительно к объекту
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="group"></param>
		public static void Play(GameObject obj, string group)
		{
			// Only components on this object are searched, not its children. Group names must
			// match exactly, and null does not equal an empty string.
			TweenerBase[] tweeners = obj.GetComponents<TweenerBase>();
			foreach (TweenerBase tweener in tweeners)
			{
				if (tweener.GroupName == group)
				{
					tweener.Play();
				}
			}
		}
		/// <summary>
		/// Остановить все твинеры группы, применительно к объекту
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="group"></param>
		public static void Stop(GameObject obj, string group)
		{
			TweenerBase[] tweeners = obj.GetComponents<TweenerBase>();
			foreach (TweenerBase tweener in tweeners)
			{
				if (tweener.GroupName == group)
				{
					tweener.Stop();
				}
			}
		}
		/// <summary>
		/// Приостановить все твинеры группы, применительно к объекту
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="group"></param>
		public static void Pause(GameObject obj, string group)
		{
			TweenerBase[] tweeners = obj.GetComponents<TweenerBase>();
			foreach (TweenerBase tweener in tweeners)
			{
				if (tweener.GroupName == group)
				{
					tweener.Pause();
				}
			}
		}
		/// <summary>
		/// Сбросить все твинеры группы, применительно к объекту
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="group"></param>
		public static void Reset(GameObject obj, string group)
		{
			TweenerBase[] tweeners = obj.GetComponents<TweenerBase>();
			foreach (TweenerBase tweener in tweeners)
			{
				if (tweener.GroupName == group)
				{
					tweener.Reset();
				}
			}
		}

		#endregion Public Methods


		#region Private Methods

		/// <summary>
		/// Вызывается до обновления кадра первым кадром, в котором скрипт включен
		/// </summary>
		void Start()
		{
			this.m_durationTimer = 0.0f;
			this.m_durationAllTimer = 0.0f;

			if (this.m_animationType == AnimType.PINGPONG)
			{
				this.m_pingPongForward = true;
			}

			// Subclasses resolve their target here, before any autoplay call can reach OnUpdate.
			this.OnStart();

			// Автозапуск твинера
			if (this.m_autoPlay == true)
			{
				this.Play();
			}
		}
		/// <summary>
		/// Вызывается каждый фиксированный шаг обновления, если включен MonoBehaviour
		/// </summary>
		void FixedUpdate()
		{
			// A zero duration is skipped here because dTime is divided by it below. The last
			// condition holds the tween until the delay has passed.
			if (this.m_play == false ||
				this.m_pause == true ||
				this.m_duration == 0 ||
				(this.m_startTime - Time.time) > 0)
			{
				return;
			}

			float dTime = Time.fixedDeltaTime;
			if (this.m_ignoreTimeScale == false && this.m_timer != null)
			{
				// A Timer scale of 0 gives dTime 0, which freezes the tween without pausing it.
				dTime = Time.fixedDeltaTime * this.m_timer.Scale;
			}

			if (dTime == 0.0f)
			{
				return;
			}

			// Progress is kept in units of one stage. For example, with duration 2 s and
			// fixedDeltaTime 0.02, each step adds 0.01, so a stage takes 100 steps.
			float dt = dTime / this.m_duration;

			m_durationTimer += dt;
			m_durationAllTimer += dt;

			float percent = 0;
			switch (this.m_animationType)
			{
				case AnimType.FORWARD:
					{
						percent = this.m_durationTimer;
						break;
					}
				case AnimType.REVERSE:
					{
						percent = 1.0f - this.m_durationTimer;
						break;
					}
				case AnimType.PINGPONG:
					{
						if (this.m_pingPongForward == true)
						{
							percent = this.m_durationTimer;
						}
						else
						{
							percent = 1.0f - this.m_durationTimer;
						}
						break;
					}
			}

			// Коррекция в связи с ошибками округления
			if (percent > 1.0f)
			{
				// The clamp only bounds the curve input. A curve may still return values outside
				// 0..1.
				percent = 1;
			}
			else if (percent < 0.0f)
			{
				percent = 0;
			}

			float evaluate = m_animField.Evaluate(percent);

			// OnUpdate runs before the stage check, so the final step of a stage is drawn with
			// percent clamped to 1.
			this.OnUpdate(evaluate);

			// Проверка на окончание одного этапа
			if (this.m_durationTimer > 1.0f)
			{
				// Any overshoot past 1 is dropped, not carried into the next stage. The direction
				// flips for every type, but only PINGPONG reads it.
				this.m_durationTimer = 0.0f;
				this.m_pingPongForward = !this.m_pingPongForward;

				OnFinishStep.Invoke(this);
			}

			// Проверка завершения всего твинера
			float durationCheck = this.m_durationAll / this.m_duration;
			if (m_durationAll != 0 &&
				this.m_durationAllTimer >= durationCheck)
			{
				// Stop runs before OnFinished, so a listener may call Play again.
				this.Stop();

				OnFinished.Invoke(this);
			}
		}
		/// <summary>
		/// Действие, выполняемое перед первым срабатыванием FixedUpdate, после простого включения/выключения экземпляра
		/// </summary>
		protected virtual void OnStart()
		{
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected virtual void OnUpdate(float percent) 
		{
		}

		#endregion Private Methods


		#endregion Methods
	}
}
