/*
 * Drives a Transform's position, Z rotation and local scale together from one percent. Positions
 * and scales are stored as 2D values; OnStart defaults the target to this object's Transform, and
 * OnUpdate writes all three on each fixed step, in local or world space.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class TweenerTransform : TweenerBase
	{
		[SerializeField]
		protected Transform m_tweenTransform;
		/// <summary>
		/// Chooses local position and rotation over world ones; scale is always local.
		/// </summary>
		[SerializeField]
		protected bool m_isRelative;

		[SerializeField]
		protected Trajectory m_trajectory = null;

		[SerializeField]
		protected Vector2 m_startPosition;
		[SerializeField]
		protected Vector2 m_endPosition;

		[SerializeField]
		protected float m_startAngle;
		[SerializeField]
		protected float m_endAngle;

		[SerializeField]
		protected Vector2 m_startScale;
		[SerializeField]
		protected Vector2 m_endScale;


		/// <summary>
		/// Reading gives z = 0 and assigning drops z, since the field is a Vector2.
		/// </summary>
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
		public float StartAngle
		{
			get 
			{
				return m_startAngle;
			}
		
			set 
			{
				m_startAngle = value;
			}
		}
		public float EndAngle
		{
			get 
			{
				return m_endAngle;
			}
		
			set 
			{
				m_endAngle = value;
			}
		}
		public Vector3 StartScale
		{
			get 
			{
				return m_startScale;
			}
		
			set 
			{
				m_startScale = value;
			}
		}
		public Vector3 EndScale
		{
			get 
			{
				return m_endScale;
			}
		
			set 
			{
				m_endScale = value;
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


		/// <summary>
		/// Действие, выполняемое перед первым срабатыванием OnUpdate - 1 раз
		/// </summary>
		protected override void OnStart()
		{
			if (this.m_tweenTransform == null)
			{
				this.m_tweenTransform = transform;
			}
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected override void OnUpdate(float percent) 
		{
			if (this.m_isRelative == true)
			{
				this.m_tweenTransform.localPosition = this.GetPosition(this.m_startPosition, this.m_endPosition, percent);
				this.m_tweenTransform.localRotation = this.GetRotation(this.m_startAngle, this.m_endAngle, percent);
			}
			else
			{
				this.m_tweenTransform.position = this.GetPosition(this.m_startPosition, this.m_endPosition, percent);
				this.m_tweenTransform.rotation = this.GetRotation(this.m_startAngle, this.m_endAngle, percent);
			}

			#region Trajectory Movement

			// Runs after the position write, so the trajectory's world position replaces it while
			// the rotation set above stays.
			if (m_trajectory != null)
			{
				m_tweenTransform.position = m_trajectory.GetPosition(percent);
			}

			#endregion Trajectory Movement


			// The Vector2 scales convert with z = 0, so the local z scale is written as 0.
			this.m_tweenTransform.localScale = this.GetScale(this.m_startScale, this.m_endScale, percent);
		}


		/// <summary>
		/// Keeps the current z: from (0,0) to (4,2) at 0.5 with z = -1 gives (2,1,-1). The blend is
		/// unclamped.
		/// </summary>
		protected Vector3 GetPosition(Vector3 vecFrom, Vector3 vecTo, float percent)
		{
			Vector3 result = (vecTo - vecFrom) * percent + vecFrom;
			if (this.m_isRelative == true)
			{
				result += Vector3.forward * this.m_tweenTransform.localPosition.z;
			}
			else
			{
				result += Vector3.forward * ( this.m_tweenTransform.position.z );
			}

			return result;
		}
		/// <summary>
		/// Turns about Z from angleFrom to angleTo: from 0 to 90 at 0.5 gives -45 about
		/// Vector3.back, which is 45 degrees about forward.
		/// </summary>
		protected Quaternion GetRotation(float angleFrom, float angleTo, float percent)
		{
			return Quaternion.AngleAxis((angleFrom - angleTo) * percent - angleFrom, Vector3.back);
		}
		protected Vector3 GetScale(Vector3 vecFrom, Vector3 vecTo, float percent)
		{
			return (vecTo - vecFrom) * percent + vecFrom;

		}
	}
}
