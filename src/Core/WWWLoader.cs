using UnityEngine;

namespace Cyvatix.Core
{
	/// <summary>
	/// Loads files from Application.persistentDataPath through the WWW class, and blocks until each
	/// load is done.
	/// </summary>
	public static class WWWLoader
	{
		private static string m_applicationPath = string.Empty;
		public static string ApplicationDataPath
		{
			get
			{
				// The path is built on first use and cached, with a trailing slash so relative
				// paths can be appended directly.
				if (m_applicationPath == string.Empty)
				{
					m_applicationPath = string.Format("{0}/", Application.persistentDataPath);
				}
				return m_applicationPath;
			}
		}
		/// <summary>
		/// Загружает файл в виде текстовой содержимого
		/// </summary>
		public static string LoadText(string relativePath)
		{
			WWW www = LoadFileData(relativePath);
			if (www == null)
			{
				// When no path can be built, the result is an empty string rather than null.
				return string.Empty;
			}

			string result = www.text;
			www.Dispose();
			return result;
		}

		/// <summary>
		/// Загружает текстуру из файла
		/// </summary>
		public static Texture2D LoadTexture(string relativePath)
		{
			WWW www = LoadFileData(relativePath);
			if (www == null)
			{
				return null;
			}

			Texture2D result = www.texture;
			www.Dispose();
			return result;
		}
		/// <summary>
		/// Загружает изображение из файла
		/// </summary>
		public static Sprite LoadSprite(string relativePath)
		{
			Texture2D tex = LoadTexture(relativePath);
			if (tex == null)
			{
				return null;
			}

			// The sprite covers the whole texture and its pivot is at the centre.
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
		}
		/// <summary>
		/// Загружает аудио из файла
		/// </summary>
		public static AudioClip LoadSound(string relativePath)
		{
			WWW www = LoadFileData(relativePath);
			if (www == null)
			{
				return null;
			}

			AudioClip result = www.audioClip;
			www.Dispose();
			return result;
		}


		/// <summary>
		/// Выгружает текстуру из памяти
		/// </summary>
		public static void Unload(Texture2D texture)
		{
			if (texture != null)
			{
				// Destroy is deferred by Unity until the end of the current frame.
				UnityEngine.Object.Destroy(texture);
			}
		}
		/// <summary>
		/// Выгружает изображение из памяти
		/// </summary>
		public static void Unload(Sprite sprite)
		{
			if (sprite != null)
			{
				// The texture was made for this sprite by LoadSprite, so it goes with it.
				UnityEngine.Object.Destroy(sprite.texture);
				UnityEngine.Object.Destroy(sprite);
			}
		}
		/// <summary>
		/// Выгружает аудио из памяти
		/// </summary>
		public static void Unload(AudioClip clip)
		{
			if (clip != null)
			{
				UnityEngine.Object.Destroy(clip);
			}
		}


		private static WWW LoadFileData(string relativePath)
		{
			string fullPath = GetFullPath(relativePath);
			if (fullPath == string.Empty)
			{
				return null;
			}
			
			var www = new WWW(fullPath);
			// This spins until the load finishes, so the calling thread stalls for the whole read.
			while (!www.isDone) { }

			return www;
		}

		private static string GetFullPath(string relativePath)
		{
			if (ApplicationDataPath == string.Empty)
			{
				return string.Empty;
			}

			// The relative path is appended as given, so it should not start with a slash.
			return string.Format("file://{0}{1}", ApplicationDataPath, relativePath);
		}
	}
}
