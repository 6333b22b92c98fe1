/*
 * Blends a SpriteRenderer's colour between a start and an end colour. OnStart, run once from the
 * base's Start or Reset, uses the assigned renderer or finds one on this object; OnUpdate then
 * writes the blended colour on each fixed step.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public class TweenerSpriteColor : TweenerBase
	{
		[SerializeField]
		protected Color m_startColor;
		[SerializeField]
		protected Color m_endColor;

		[SerializeField]
		protected SpriteRenderer m_renderer;


		#region Properties

		/// <summary>
		/// Стартовый цвет
		/// </summary>
		public Color StartColor
		{
			get 
			{
				return m_startColor;
			}
		
			set 
			{
				m_startColor = value;
			}
		}
		/// <summary>
		/// Конечный цвет
		/// </summary>
		public Color EndColor
		{
			get 
			{
				return m_endColor;
			}
		
			set 
			{
				m_endColor = value;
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
			// Logs on every step while no renderer is found, and skips the write.
			if (this.m_renderer == null)
			{
				Log.Error("В объекте '{0}' отсутствует указатель на SpriteRenderer.", base.name);
				return;
			}

			switch (this.m_animationType)
			{
				case AnimType.FORWARD:
					{
						this.m_renderer.color = Color.Lerp(this.m_startColor, this.m_endColor, percent);
						break;
					}
				case AnimType.REVERSE:
					{
						// Lerp(end, start, 1 - p) equals Lerp(start, end, p), so the direction
						// comes from the base's percent, which already falls from 1 to 0 here.
						this.m_renderer.color = Color.Lerp(this.m_endColor, this.m_startColor, 1f - percent);
						break;
					}
				case AnimType.PINGPONG:
					{
						if (this.m_pingPongForward == true)
						{
							this.m_renderer.color = Color.Lerp(this.m_startColor, this.m_endColor, percent);
						}
						else
						{
							// On the way back the base passes 1 - t, so this blend runs from the
							// end colour toward the start.
							this.m_renderer.color = Color.Lerp(this.m_endColor, this.m_startColor, 1f - percent);
						}
						break;
					}
			}
		}
	}
}
