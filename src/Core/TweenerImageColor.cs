/*
 * Blends a UI Image's colour between a start and an end colour. The base class calls OnStart once
 * from Start or Reset to find the Image, then OnUpdate on each fixed step with the curve-evaluated
 * percent, which each branch writes straight to the Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cyvatix.Core
{
	public class TweenerImageColor : TweenerBase
	{
		[SerializeField]
		protected Color m_startColor;
		[SerializeField]
		protected Color m_endColor;

		/// <summary>
		/// When left empty, OnStart fills it from this same object.
		/// </summary>
		[SerializeField]
		protected Image m_image;


		#region Properties

		// Стартовый цвет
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
		// Конечный цвет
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
			if (this.m_image != null)
			{
				return;
			}

			this.m_image = this.GetComponent<Image>();
			if (this.m_image == null)
			{
				Log.Error("В объекте '{0}' отсутствует компонент Image.", base.name);
				return;
			}
		}
		/// <summary>
		/// Действие, выполняемое каждый кадр
		/// </summary>
		/// <param name="percent"></param>
		protected override void OnUpdate(float percent)
		{
			// Logs on every fixed step while the Image is missing, and skips the write.
			if (this.m_image == null)
			{
				Log.Error("В объекте '{0}' отсутствует компонент Image.", base.name);
				return;
			}
			
			switch (this.m_animationType)
			{
				case AnimType.FORWARD:
					{
						this.m_image.color = Color.Lerp(this.m_startColor, this.m_endColor, percent);
						break;
					}
				case AnimType.REVERSE:
					{
						// Lerp(end, start, 1 - p) equals Lerp(start, end, p): black to white at p
						// = 0.25 gives 25% grey either way, so the base's falling percent alone
						// sets the direction.
						this.m_image.color = Color.Lerp(this.m_endColor, this.m_startColor, 1f - percent);
						break;
					}
				case AnimType.PINGPONG:
					{
						if (this.m_pingPongForward == true)
						{
							this.m_image.color = Color.Lerp(this.m_startColor, this.m_endColor, percent);
						}
						else
						{
							this.m_image.color = Color.Lerp(this.m_endColor, this.m_startColor, 1f - percent);
						}
						break;
					}
			}
		}
	}
}
