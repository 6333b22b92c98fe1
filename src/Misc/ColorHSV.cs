/*
 * Converts colors between Unity's RGB Color and hue, saturation and value, with hue in degrees and
 * alpha passed through unchanged. The Color constructor takes value from the largest channel and
 * saturation from the spread between the largest and smallest. It picks the hue by which channel
 * is largest. ToColor reverses this by splitting the hue into six sixty-degree sectors. Grey and
 * black store hue -1 with zero saturation, and ToColor returns grey whenever saturation is zero.
 */
using UnityEngine;

namespace Cyvatix.Misc
{
	/// <summary>
	/// Color representation in hsv format.
	/// </summary>
	internal class ColorHSV
	{
		private float h, s, v, a;

		public ColorHSV (float h, float s, float v)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = 1.0f;
		}

		public ColorHSV (float h, float s, float v, float a)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = a;
		}

		public ColorHSV (Color color)
		{
			float min = Mathf.Min (Mathf.Min (color.r, color.g), color.b);
			float max = Mathf.Max (Mathf.Max (color.r, color.g), color.b);
			float delta = max - min;

			a = color.a;
			v = max;
			if (!Mathf.Approximately (max, 0.0f))
			{
				s = delta / max;
			}
			else
			{
				// r = g = b = 0.
				s = 0.0f;
				// Black returns early, so the hue code below never divides by a zero delta.
				h = -1.0f;
				return;
			}

			if (Mathf.Approximately (min, max))
			{
				// r = g = b.
				v = max;
				s = 0.0f;
				h = -1.0f;
			}
			else
			{
				if (color.r == max)
				{
					h = (color.g - color.b) / delta;
				}
				else if (color.g == max)
				{
					h = 2.0f + ((color.b - color.r) / delta);
				}
				else
				{
					h = 4.0f + ((color.r - color.g) / delta);
				}

				// Example: (1, 0, 0.5) gives (0 - 0.5) / 1 = -0.5, times 60 is -30, wrapped to
				// 330.
				h *= 60.0f;
				if (h < 0.0f)
				{
					h += 360.0f;
				}
			}
		}

		public Color ToColor()
		{
			if (s == 0.0f)
			{
				return new Color (v, v, v, a);
			}

			// The sector 0 to 5 picks the RGB order; a hue of exactly 360 is taken as 0, red.
			float sector = (h % 360.0f) / 60.0f;
			int i = (int)Mathf.Floor (sector);
			float fraction = sector - i;
			float lowest = v * (1.0f - s);
			float falling = v * (1.0f - (s * fraction));
			// Example: h 90, s 1, v 1 gives sector 1.5, i 1 and fraction 0.5, so falling is 0.5
			// and lowest is 0, and case 1 yields (0.5, 1, 0).
			float rising = v * (1.0f - (s * (1.0f - fraction)));

			Color color = new Color (0.0f, 0.0f, 0.0f, a);
			switch (i)
			{
				case 0:
					color.r = v;
					color.g = rising;
					color.b = lowest;
					break;

				case 1:
					color.r = falling;
					color.g = v;
					color.b = lowest;
					break;

				case 2:
					color.r = lowest;
					color.g = v;
					color.b = rising;
					break;

				case 3:
					color.r = lowest;
					color.g = falling;
					color.b = v;
					break;

				case 4:
					color.r = rising;
					color.g = lowest;
					color.b = v;
					break;

				default:
					color.r = v;
					color.g = lowest;
					color.b = falling;
					break;
			}

			return color;
		}

		/// <summary>
		/// Gets color by values.
		/// </summary>
		/// <param name="h">Color's hue.</param>
		/// <param name="s">Color's saturation.</param>
		/// <param name="v">Color's value.</param>
		/// <returns>Color;</returns>
		public static Color GetColor (float h, float s, float v)
		{
			ColorHSV color = new ColorHSV (h, s, v);
			return color.ToColor();
		}
	}
}
