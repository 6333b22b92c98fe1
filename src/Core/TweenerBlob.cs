using UnityEngine;

namespace Cyvatix.Core
{
	/// <summary>
	/// A scale tween with a decaying sine wobble on top of the linear scale.
	/// </summary>
	public class TweenerBlob : TweenerScale
	{
		/// <summary>
		/// Амплитуда, максимально увеличение (от 0 до 1)
		/// </summary>
		[SerializeField]
		private float m_amplitude;
		/// <summary>
		/// Частота ,0 - 1 раз за m_duration, >1 - чаще, <1 - реже
		/// </summary>
		[SerializeField,Range(0.0f,1.0f)]
		private float m_frequency;

		public float Amplitude
		{
			get
			{
				return m_amplitude;
			}

			set 
			{
				m_amplitude = value;
			}
		}

		public float Frequency 
		{
			get 
			{
				return m_frequency;
			}
		
			set 
			{
				m_frequency = value;
			}
		}

		protected override Vector3 GetScale(Vector3 vecFrom, Vector3 vecTo, float percent)
		{
			Vector3 result = base.GetScale(vecFrom, vecTo, percent);
			// The exact end value is returned without wobble.
			if (percent == 1.0f)
			{
				return result;
			}
			
			float frequency = this.m_frequency;
			if (frequency == 0.0f)
			{
				// Zero means one wobble over the whole tween: the timer runs from 0 to 1.
				frequency = this.m_duration;
			}

			// For example, with duration 1, frequency 0.5 and percent 0.25: timer is 0.5, the sine
			// is 1, and the scale is 1 + 0.75 × amplitude.
			float timer = this.m_duration / frequency * percent;
			float amp = this.m_amplitude * (1f - percent);
			float scale = 1 + Mathf.Sin(Mathf.PI * timer) * amp;

			return result * scale;
		}
	}
}
