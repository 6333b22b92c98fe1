namespace Cyvatix.Audio
{
	using UnityEngine;

	/// <summary>
	/// Компонент проигрывания звуков.
	/// </summary>
	public class Sound : SoundBase
	{
	}
}
