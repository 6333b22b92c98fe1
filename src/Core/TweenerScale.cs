/*
 * Scales a Transform's local scale between two vectors. OnStart picks this object's Transform when
 * none is assigned, and OnUpdate writes the scale on each fixed step.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class TweenerScale : TweenerBase
	{
		[SerializeField]
		protected Transform m_tweenTransform;

		[SerializeField]
		protected Vector3 m_startScale;
		[SerializeField]
		protected Vector3 m_endScale;
		
		
		#region Properties
				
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
		
		#endregion Properties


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
			this.m_tweenTransform.localScale = this.GetScale(this.m_startScale, this.m_endScale, percent);
		}
		
		/// <summary>
		/// Unclamped linear blend: (1,1,1) to (2,2,2) at 0.5 gives (1.5,1.5,1.5), and a curve value
		/// past 1 overshoots the end. TweenerBlob overrides it to add a wobble.
		/// </summary>
		protected virtual Vector3 GetScale(Vector3 vecFrom, Vector3 vecTo, float percent)
		{
			return (vecTo - vecFrom) * percent + vecFrom;
		}
	}
}
