/*
 * Base of the sound components: plays the clip of the audio source on the same object and, by the
 * coroutine CallFinishEvents started by name, raises the finish events once the source goes quiet
 * (and plays again when DoLoop is set). Stop fades the volume out over the given time, stops the
 * source and puts the volume back, so the next Play is heard at the old volume.
 */
namespace Cyvatix.Audio
{
	using Core;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>
	/// Базовый компонент проигрывания звуков.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class SoundBase : MonoBehaviour
	{
		/// <summary>
		/// Имя звука.
		/// </summary>
		[SerializeField, Tooltip("Имя звука.")]
		private string m_name = string.Empty;

		/// <summary>
		/// Флаг повторения воспроизведения.
		/// </summary>
		[SerializeField, Tooltip("Флаг повторения воспроизведения.")]
		private bool m_doLoop = false;

		/// <summary>
		/// Событие окончания одного аудио клипа.
		/// </summary>
		public UnityEvent OnFinishStep;

		/// <summary>
		/// Событие окончания всего воспроизведения.
		/// </summary>
		public UnityEvent OnFinishAll;

		/// <summary>
		/// Источник звука.
		/// </summary>
		private AudioSource m_audioSource;

		/// <summary>
		/// Корутина fade-out эффекта и громкость до его начала.
		/// </summary>
		private Coroutine m_fade;
		private float m_fadeVolume;

		/// <summary>
		/// Получить источник звука.
		/// </summary>
		public AudioSource AudioSource
		{
			get
			{
				if (m_audioSource == null)
					m_audioSource = GetComponent<AudioSource>();
				return m_audioSource;
			}
		}

		/// <summary>
		/// Получить имя звука.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Получить флаг повторения воспроизведения.
		/// </summary>
		public bool DoLoop
		{
			get { return m_doLoop; }
		}

		/// <summary>
		/// Воспроизведение звука.
		/// </summary>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public virtual bool Play()
		{
			if (AudioSource.clip == null)
			{
				Log.Warning("Звук '{0}' не имеет аудио клипа.", Name);
				return false;
			}

			CancelFade();
			StopCoroutine("CallFinishEvents");
			AudioSource.Play();
			StartCoroutine("CallFinishEvents");
			return true;
		}

		/// <summary>
		/// Остановка воспроизведения звука.
		/// </summary>
		/// <param name="time">Параметр fade-out эффекта.</param>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public virtual bool Stop(float time = 0)
		{
			// A stopped sound raises no finish events.
			StopCoroutine("CallFinishEvents");
			CancelFade();

			if (time > 0 && AudioSource.isPlaying)
			{
				m_fadeVolume = AudioSource.volume;
				m_fade = StartCoroutine(FadeOut(time));
			}
			else
			{
				AudioSource.Stop();
			}
			return true;
		}

		/// <summary>
		/// Перезапустить воспроизведение звука.
		/// </summary>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public virtual bool Restart()
		{
			Stop();
			return Play();
		}

		/// <summary>
		/// Корутина проверки фактического воспроизведения для вызова событий обратного вызова.
		/// </summary>
		/// <returns>Возвращает коллекцию, которую можно использовать в IEnumerator.</returns>
		protected virtual IEnumerator CallFinishEvents()
		{
			while (AudioSource.isPlaying || AudioListener.pause)
				yield return null;

			// One clip is both a step and the whole.
			OnFinishStep.Invoke();
			OnFinishAll.Invoke();

			if (DoLoop)
				Play();
		}

		/// <summary>
		/// Корутина fade-out эффекта: громкость падает до нуля за <paramref name="time"/> секунд.
		/// </summary>
		private IEnumerator FadeOut(float time)
		{
			for (float passed = 0; passed < time; passed += Time.deltaTime)
			{
				AudioSource.volume = m_fadeVolume * (1 - passed / time);
				yield return null;
			}

			m_fade = null;
			AudioSource.Stop();
			AudioSource.volume = m_fadeVolume;
		}

		/// <summary>
		/// Прервать fade-out эффект и вернуть громкость.
		/// </summary>
		private void CancelFade()
		{
			if (m_fade == null)
				return;

			StopCoroutine(m_fade);
			m_fade = null;
			AudioSource.volume = m_fadeVolume;
		}
	}
}
