/*
 * Fades a UI Image's alpha between two values while leaving its red, green and blue untouched.
 * OnStart, run once from the base's Start or Reset, finds the Image; OnUpdate then sets the alpha
 * on each fixed step from the curve-evaluated percent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Core
{
	public class TweenerImageColorAlpha : TweenerBase
	{
		[SerializeField, Range(0.0f, 1.0f)]
		protected float m_startAlpha;
		[SerializeField, Range(0.0f, 1.0f)]
		protected float m_endAlpha;

		[SerializeField]
		protected Image m_image;


		#region Properties

		// Стартовая прозрачность
		public float StartAlpha
		{
			get
			{
				return m_startAlpha;
			}
			// Clamps into 0..1, matching the Range on the serialized field; 1.5 is stored as 1.
			set
			{
				if (value < 0)
				{
					this.m_startAlpha = 0;
				}
				else if (value > 1.0f)
				{
					this.m_startAlpha = 1.0f;
				}
				else
				{
					this.m_startAlpha = value;
				}
			}
		}
		// Конечная прозрачность
		public float EndAlpha
		{
			get
			{
				return m_endAlpha;
			}
			set
			{
				if (value < 0)
				{
					this.m_endAlpha = 0;
				}
				else if (value > 1.0f)
				{
					this.m_endAlpha = 1.0f;
				}
				else
				{
					this.m_endAlpha = value;
				}
			}
		}

		#endregion Properties


		/// <summary>
		/// Действие, выполняемое перед первым срабатыванием OnUpdate - 1 раз
		/// </summary>
		protected override void OnStart()
		{
			if (this.m_image != null)
			{
				return;
			}

			this.m_image = this.GetComponent<Image>();
			if (this.m_image == null)
			{
				Log.Error("В объекте '{0}' отсутствует указатель на Image.", base.name);
				return;
			}
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected override void OnUpdate(float percent)
		{
			if (this.m_image == null)
			{
				Log.Error("В объекте '{0}' отсутствует указатель на Image.", base.name);
				return;
			}

			// No direction switch is needed: in REVERSE the base already passes 1 - t, so with 0
			// to 1 and t = 0.3 the alpha is 0.7 on a linear curve.
			float alpha = Mathf.Lerp(this.m_startAlpha, this.m_endAlpha, percent);
			this.m_image.color = new Color(this.m_image.color.r, this.m_image.color.g, this.m_image.color.b, alpha);
		}
	}
}
