/*
 * Plays a list of clips one after another through the inherited audio source, optionally in random
 * order and optionally repeating. A working queue holds the clips still to play, with the current
 * clip at its head. Play assigns the head, the finish coroutine drops it once the source goes
 * quiet and calls Play again, and an empty queue is refilled from the serialized clips. Stop and
 * Restart empty the queue, so the following Play starts a new round.
 */
namespace Cyvatix.Audio
{
	using Core;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Компонент проигрывания пейлиста.
	/// </summary>
	public class Playlist : SoundBase
	{
		/// <summary>
		/// Флаг случайного порядка воспроизведения аудио клипов.
		/// </summary>
		[SerializeField, Tooltip("Флаг случайного порядка воспроизведения аудио клипов.")]
		private bool m_doShuffle = false;

		/// <summary>
		/// Минимальное время задержки перед запуском следующего аудио клипа.
		/// </summary>
		[SerializeField, Tooltip("Минимальное время задержки перед запуском следующего аудио клипа.")]
		private float m_minDelay = 0;

		/// <summary>
		/// Максимальное время задержки перед запуском следующего аудио клипа.
		/// </summary>
		[SerializeField, Tooltip("Максимальное время задержки перед запуском следующего аудио клипа.")]
		private float m_maxDelay = 0;

		/// <summary>
		/// Список аудиолипов.
		/// </summary>
		[SerializeField, Tooltip("Список аудиолипов.")]
		private AudioClip[] m_clips = null;

		/// <summary>
		/// Список аудиоклипов, которые осталось проиграть.
		/// </summary>
		private List<AudioClip> m_clipsToPlay = new List<AudioClip>();

		/// <summary>
		/// Получить или задать флаг случайного порядка воспроизведения аудио клипов.
		/// </summary>
		public bool DoShuffle
		{
			get { return m_doShuffle; }
			set { m_doShuffle = value; }
		}

		/// <summary>
		/// Получить или задать минимальное время задержки перед запуском следующего аудио клипа.
		/// </summary>
		public float MinDelay
		{
			get { return m_minDelay; }
			set { m_minDelay = value; }
		}

		/// <summary>
		/// Получить или задать максимальное время задержки перед запуском следующего аудио клипа.
		/// </summary>
		public float MaxDelay
		{
			get { return m_maxDelay; }
			set { m_maxDelay = value; }
		}

		#region SoundBase

		/// <summary>
		/// Воспроизведение звука.
		/// </summary>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public override bool Play()
		{
			// An empty queue means a round has ended or never started, so it is rebuilt here;
			// false comes back only when the serialized clip list holds no clips.
			if (m_clipsToPlay.Count <= 0 && !BuildPlaylist())
				return false;

			AudioSource.clip = m_clipsToPlay[0];
			return base.Play();
		}

		/// <summary>
		/// Остановка воспроизведения звука.
		/// </summary>
		/// <param name="time">Параметр fade-out эффекта.</param>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public override bool Stop(float time = 0)
		{
			// Emptying the queue makes the next Play build a fresh round, reshuffled when
			// DoShuffle is set, instead of resuming at the old head. The fade time is passed on.
			m_clipsToPlay.Clear();
			return base.Stop(time);
		}

		/// <summary>
		/// Перезапустить воспроизведение звука.
		/// </summary>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		public override bool Restart()
		{
			m_clipsToPlay.Clear();
			return base.Restart();
		}

		#endregion // SoundBase

		/// <summary>
		/// Корутина проверки фактического воспроизведения для вызова событий обратного вызова.
		/// </summary>
		/// <returns>Возвращает коллекцию, которую можно использовать в IEnumerator.</returns>
		protected override IEnumerator CallFinishEvents()
		{
			// A paused listener also keeps this loop waiting, so pausing the game is not taken as
			// the clip ending.
			while (AudioSource.isPlaying || AudioListener.pause)
				yield return null;

			OnFinishStep.Invoke();

			m_clipsToPlay.RemoveAt(0);

			// Example with clips A and B and no looping: after A the queue is [B], so B plays;
			// after B it is empty and OnFinishAll fires. With DoLoop set, Play refills the empty
			// queue.
			if (m_clipsToPlay.Count > 0 || DoLoop)
			{
				Play();
				yield break;
			}

			StopCoroutine("CallFinishEvents");
			OnFinishAll.Invoke();
		}

		/// <summary>
		/// Сформировать плейлист из списка аудиоклипов.
		/// </summary>
		/// <returns>Возвращает результат операции: <c>true</c> - успешно, <c>false</c>- неудача.</returns>
		protected virtual bool BuildPlaylist()
		{
			m_clipsToPlay.Clear();
			m_clipsToPlay.AddRange(m_clips);

			if (m_clipsToPlay.Count <= 0)
			{
				Log.Warning("Плейлист '{0}' пуст.", Name);
				return false;
			}

			if (DoShuffle)
				do
				{
					// Ordering by fresh random GUIDs shuffles the list. The loop retries while the
					// first clip equals the one currently assigned, so a new round does not open
					// with the clip just heard, and the count check stops endless retries with a
					// single clip.
					m_clipsToPlay = m_clipsToPlay.OrderBy(clip => Guid.NewGuid()).ToList();
				} while (m_clipsToPlay.Count > 1 && m_clipsToPlay[0] == AudioSource.clip);

			return true;
		}
	}
}
