/*
 * Fades a SpriteRenderer's alpha between two values and keeps its red, green and blue. OnStart,
 * called from the base's Start or Reset, finds the renderer when none is assigned; OnUpdate sets
 * the alpha on each fixed step from the curve-evaluated percent.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class TweenerSpriteColorAlpha : TweenerBase
	{
		[SerializeField, Range(0.0f, 1.0f)]
		protected float m_startAlpha;
		[SerializeField, Range(0.0f, 1.0f)]
		protected float m_endAlpha;

		[SerializeField]
		protected SpriteRenderer m_renderer;


		#region Properties

		public float StartAlpha
		{
			get 
			{
				return m_startAlpha;
			}
		
			// Clamps into 0..1 like the inspector Range: -0.2 is stored as 0.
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
			if (this.m_renderer != null)
			{
				return;
			}

			this.m_renderer = this.GetComponent<SpriteRenderer>();
			if (this.m_renderer == null)
			{
				Log.Error("В объекте '{0}' отсутствует указатель на SpriteRenderer.", base.name);
				return;
			}
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected override void OnUpdate(float percent) 
		{
			if (this.m_renderer == null)
			{
				Log.Error("В объекте '{0}' отсутствует указатель на SpriteRenderer.", base.name);
				return;
			}

			// Mathf.Lerp clamps its factor, so an overshooting curve still yields an alpha between
			// the two ends; start 1, end 0 at 0.25 gives 0.75.
			float alpha = Mathf.Lerp(this.m_startAlpha, this.m_endAlpha, percent);
			this.m_renderer.color = new Color(this.m_renderer.color.r, this.m_renderer.color.g, this.m_renderer.color.b, alpha);
		}
	}
}
