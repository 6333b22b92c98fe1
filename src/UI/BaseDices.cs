/*
 * Rolls a number of integers, each uniformly from Min to Max inclusive, and can pass them to
 * OnReady listeners. The Min and Max setters refuse, with a warning, any value that would make Min
 * greater than Max.
 */
using Cyvatix.Core;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Cyvatix.UI
{
	public class BaseDices : MonoBehaviour
	{
		[ComVisible(false)]
		[Serializable]
		public class BaseDicesIntEvent : UnityEngine.Events.UnityEvent<int[]>
		{
		}

		[SerializeField]
		private int m_min;

		[SerializeField]
		private int m_max;

		public BaseDicesIntEvent OnReady;

		public int Min
		{
			get
			{
				return m_min;
			}
			set
			{
				if (value > m_max)
				{
					Log.Warning("Текущее максимальное значение меньше устанавливаемого минимального.");
				}
				else
				{
					m_min = value;
				}
			}
		}

		public int Max
		{
			get
			{
				return m_max;
			}
			set
			{
				if (value < m_min)
				{
					Log.Warning("Текущее минимальное значение больше устанавливаемого максимального.");
				}
				else
				{
					m_max = value;
				}
			}
		}

		/// <summary>
		/// A count of 0 gives an empty array. A negative count, or Max below Min (possible when set
		/// in the inspector), gives null, and ExCast passes that null to listeners unchanged.
		/// </summary>
		public int[] Cast(int count = 1)
		{
			if (count < 0)
			{
				return null;
			}
			if (m_max < m_min)
			{
				return null;
			}
			int[] values = new int[count];
			for (int i = 0; i < count; i++)
			{
				// Random.Range for integers excludes its upper bound, hence the +1. For example,
				// Min 1 and Max 6 calls Range(1, 7) and yields 1 to 6.
				values[i] = UnityEngine.Random.Range(Min, Max + 1);
			}
			return values;
		}

		public virtual void ExCast(int count = 1)
		{
			OnReady.Invoke(Cast(count));
		}
	}
}
