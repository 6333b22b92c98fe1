/*
 * Moves a Transform between two positions, or along a Trajectory when one is set. OnStart, run
 * from the base's Start or Reset, falls back to this object's Transform; OnUpdate then places it
 * on each fixed step from the curve-evaluated percent.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class TweenerPosition : TweenerBase
	{
		[SerializeField]
		protected Transform m_tweenTransform;
		[SerializeField]
		protected bool m_isRelative;

		[SerializeField]
		protected Vector3 m_startPosition;
		[SerializeField]
		protected Vector3 m_endPosition;

		/// <summary>
		/// When set, it takes over the movement and the start and end positions are not used.
		/// </summary>
		[SerializeField]
		protected Trajectory m_trajectory = null;


		#region Properties

		// Стартовая позиция
		public Vector3 StartPosition
		{
			get 
			{
				return m_startPosition;
			}
		
			set 
			{
				m_startPosition = value;
			}
		}
		// Конечная позиция
		public Vector3 EndPosition
		{
			get 
			{
				return m_endPosition;
			}
		
			set 
			{
				m_endPosition = value;
			}
		}
		public bool IsRelative
		{
			get 
			{
				return m_isRelative;
			}
			set 
			{
				m_isRelative = value;
			}
		}
		public Trajectory MoveTrajectory
		{
			get 
			{
				return m_trajectory;
			}
			set 
			{
				m_trajectory = value;
			}
		}

		#endregion Properties


		/// <summary>
		/// Действие, выполняемое перед первым срабатыванием OnUpdate - 1 раз
		/// </summary>
		protected override void OnStart()
		{
			if (this.m_tweenTransform != null)
			{
				return;
			}
			
			this.m_tweenTransform = transform;
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected override void OnUpdate(float percent)
		{
			#region Trajectory Movement

			if (m_trajectory != null)
			{
				m_tweenTransform.position = m_trajectory.GetPosition(percent);
				return;
			}

			#endregion Trajectory Movement


			// Relative mode writes the position against the parent; otherwise it writes the world
			// position.
			if (this.IsRelative == true)
			{
				this.m_tweenTransform.localPosition = this.GetPosition(this.m_startPosition, this.m_endPosition, percent);
			}
			else
			{
				this.m_tweenTransform.position = this.GetPosition(this.m_startPosition, this.m_endPosition, percent);
			}
		}

		/// <summary>
		/// Both branches use the clamped Vector3.Lerp, so from (0,0,0) to (10,0,0) at 0.25 gives
		/// (2.5,0,0), and a curve value above 1 stops at the end point.
		/// </summary>
		protected virtual Vector3 GetPosition(Vector3 vecFrom, Vector3 vecTo, float percent)
		{
			if (this.IsRelative == true)
			{
				return Vector3.Lerp(vecFrom, vecTo, percent);
			}
			else
			{
				return Vector3.Lerp(vecFrom, vecTo, percent);
			}
		}
	}
}
