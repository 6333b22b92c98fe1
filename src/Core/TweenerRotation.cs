using UnityEngine;

namespace Cyvatix.Core
{
	/// <summary>
	/// Rotates a Transform about the Z axis, using angles in degrees.
	/// </summary>
	public class TweenerRotation : TweenerBase
	{
		[SerializeField]
		protected Transform m_tweenTransform;
		[SerializeField]
		protected bool m_isRelative;

		[SerializeField]
		protected float m_startAngle;
		[SerializeField]
		protected float m_endAngle;


		#region Properties

		/// <summary>
		/// Стартовый угол (в градусах)
		/// </summary>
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
		/// <summary>
		/// Конечный угол (в градусах)
		/// </summary>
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
		/// <summary>
		/// Делает единицы изменения угла для равными единицам вращения в инспекторе
		/// </summary>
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
			// When relative, the parent's rotation is kept. Otherwise the world rotation is set
			// outright.
			if (this.m_isRelative == true)
			{
				this.m_tweenTransform.localRotation = this.GetRotation(this.m_startAngle, this.m_endAngle, percent);
			}
			else
			{
				this.m_tweenTransform.rotation = this.GetRotation(this.m_startAngle, this.m_endAngle, percent);
			}
		}

		/// <summary>
		/// For example, from 30 to 90 with percent 0.5, the angle passed is (30 − 90) × 0.5 − 30 =
		/// −60. The axis is Vector3.back, so the object turns 60 degrees about Z.
		/// </summary>
		protected virtual Quaternion GetRotation(float angleFrom, float angleTo, float percent)
		{
			return Quaternion.AngleAxis((angleFrom - angleTo) * percent - angleFrom, Vector3.back);
		}
	}
}
