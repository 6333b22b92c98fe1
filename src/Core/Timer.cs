using UnityEngine;

namespace Cyvatix.Core
{
	/// <summary>
	/// Local time scale of the tweeners that point at it: 1 runs them at normal speed, 0 freezes
	/// them.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		[SerializeField]
		protected float m_scale = 1.0f;


		#region Properties

		/// <summary>
		/// Множитель времени твинеров
		/// </summary>
		public float Scale
		{
			get
			{
				return m_scale;
			}
			set
			{
				m_scale = value;
			}
		}

		#endregion Properties
	}
}
