using UnityEngine;

namespace Cyvatix.Core
{
	/// <summary>
	/// A path of points, local to this object's transform, joined by straight segments.
	/// </summary>
	public class Trajectory : MonoBehaviour
	{
		[SerializeField]
		protected Vector3[] m_points;


		/// <summary>
		/// World position at the given share (0..1) of the path's length. Values outside 0..1 are
		/// clamped, and a path without points gives this object's position.
		/// </summary>
		public Vector3 GetPosition(float percent)
		{
			if (this.m_points == null || this.m_points.Length == 0)
			{
				return transform.position;
			}

			float length = 0.0f;
			for (int i = 1; i < this.m_points.Length; i++)
			{
				length += Vector3.Distance(this.m_points[i - 1], this.m_points[i]);
			}

			float distance = Mathf.Clamp01(percent) * length;
			for (int i = 1; i < this.m_points.Length; i++)
			{
				float segment = Vector3.Distance(this.m_points[i - 1], this.m_points[i]);
				if (segment > 0.0f && distance <= segment)
				{
					return transform.TransformPoint(Vector3.Lerp(this.m_points[i - 1], this.m_points[i], distance / segment));
				}
				distance -= segment;
			}

			return transform.TransformPoint(this.m_points[this.m_points.Length - 1]);
		}
	}
}
