/*
 * Plays this object's child slides one after another. On Awake it can first replace the existing
 * slides with new ones built from a JSON config, where each entry picks a prefab by its type
 * string. It then collects the active child slides and calls Run. Run links the slides through
 * their events, so hiding one shows the next, and hiding the last raises OnAllSlidesFinished.
 * Finish removes those links and hides the current slide, and m_isRunning makes Run and Finish
 * take turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using Cyvatix.Core;
using Newtonsoft.Json;

namespace Cyvatix.UI
{
	public class SlideControllerBase : MonoBehaviour
	{
		/// <summary>
		/// Inspector pair that maps a type string from the config to the slide prefab created for
		/// it.
		/// </summary>
		[System.Serializable]
		public class Data
		{
			[SerializeField] 
			private SlideBase m_slide;

			[SerializeField]
			private string m_type = string.Empty;

			public string Key
			{
				get 
				{
					return this.m_type;
				}
			}
			public SlideBase Slide
			{
				get 
				{
					return this.m_slide;
				}
			}
		}

		[Tooltip("Флаг, отвечает за использование, при генерации слайдов, файла-настройки.")]
		[HideInInspector]
		[SerializeField] 
		protected bool m_doUseConfigFile = false;

		[Tooltip("Флаг, вывод информации в консоль.")]
		[HideInInspector]
		[SerializeField] 
		protected bool m_doShowDebugInfo = false;

		[SerializeField]
		[HideInInspector] 
		[Tooltip("Путь до файла-настройки слайдов.")]
		protected string m_configPath;

		[HideInInspector]
		[SerializeField] 
		[Tooltip("Флаг, автоматическая смена слайдов.")]
		protected bool m_doAutoChange;

		[SerializeField] 
		[Tooltip("Флаг, смены слайдов при помощи клика.")]
		[HideInInspector] 
		protected bool m_doClickSkip;

		[HideInInspector]
		[SerializeField] 
		protected SlideControllerBase.Data[] m_slideTypePrefabs = new SlideControllerBase.Data[0];

		/// <summary>
		/// Filled only in Awake, so Run must not be called before Awake.
		/// </summary>
		protected List<SlideBase> m_slideList;
		protected SlideBase m_currentSlide;
		protected bool m_isRunning;

		[HideInInspector]
		public UnityEvent OnSingleSlideFinished = new UnityEvent();

		[HideInInspector]
		public UnityEvent OnAllSlidesFinished = new UnityEvent();

		public string ConfigPath
		{
			get 
			{
				return this.m_configPath;
			}
			set
			{
				this.m_configPath = value;
			}
		}

		public bool DoAutoChange
		{
			get 
			{
				return this.m_doAutoChange;
			}
			set
			{
				this.m_doAutoChange = value;
			}
		}

		public bool DoClickSkip
		{
			get 
			{
				return this.m_doClickSkip;
			}
			set
			{
				this.m_doClickSkip = value;
			}
		}

		public bool DoShowDebugInfo
		{
			get 
			{
				return this.m_doShowDebugInfo;
			}
		}
		public SlideControllerBase.Data[] SlideTypePrefabs
		{
			get 
			{
				return this.m_slideTypePrefabs;
			}
		}
		public virtual bool Run()
		{
			if (this.m_isRunning)
			{
				return false;
			}
			if (m_slideList.Count <= 0)
			{
				if (this.DoShowDebugInfo)
				{
					Log.Warning("Список слайдов пуст.");
				}
				return false;
			}
			// With slides A, B, C: hiding A shows B, hiding B shows C, and hiding C raises
			// OnAllSlidesFinished. Each hide first raises OnSingleSlideFinished, because that
			// listener is added before the one that shows the next slide.
			for (int i = 0; i < this.m_slideList.Count; i++)
			{
				SlideBase slide = this.m_slideList[i];
				// The slide being shown becomes current, so Finish hides the one on screen.
				slide.OnWillShow.AddListener((SlideBase slideb) => { this.m_currentSlide = slideb; });
				if (this.DoAutoChange)
				{
					slide.OnDidShow.AddListener((SlideBase slideb) =>
						{
							// The timer runs on the slide itself. A Hide that stops the slide's
							// coroutines, as SlideImage's does, therefore cancels the timer when
							// the slide is skipped early.
							slideb.StartCoroutine(HideDelayed(slideb, slideb.LifeTime));
						});
				}
				slide.OnDidHide.AddListener((SlideBase slideb) =>
					{
						this.OnSingleSlideFinished.Invoke();
					});
				if (i < this.m_slideList.Count - 1)
				{
					SlideBase l_nextSlide = this.m_slideList[i + 1];
					slide.OnDidHide.AddListener((SlideBase slideb) =>
						{
							l_nextSlide.Show();
						});
				}
			}
			m_slideList.Last().OnDidHide.AddListener((SlideBase slideb) => 
				{
					this.OnAllSlidesFinished.Invoke();
				});
			
			this.m_currentSlide = this.m_slideList[0];
			this.m_currentSlide.Show();
			this.m_isRunning = true;
			return this.m_isRunning;
		}
		public virtual bool Finish()
		{
			if (!this.m_isRunning)
			{
				return false;
			}
			// Removes every listener on these events, including any added outside this class, so a
			// later Run starts from empty lists instead of adding a second chain.
			foreach (SlideBase current in this.m_slideList)
			{
				current.OnWillShow.RemoveAllListeners();
				current.OnDidShow.RemoveAllListeners();
				current.OnWillHide.RemoveAllListeners();
				current.OnDidHide.RemoveAllListeners();
			}
			base.StopAllCoroutines();
			// After it fires, this listener clears the slide's OnDidHide, so a later hide of the
			// same slide raises nothing.
			UnityAction<SlideBase> onDidHide = delegate(SlideBase slide)
			{
				this.OnAllSlidesFinished.Invoke();
				slide.OnDidHide.RemoveAllListeners();
			};
			this.m_currentSlide.OnDidHide.AddListener(onDidHide);
			this.m_isRunning = false;
			return this.m_currentSlide.Hide();
		}
		protected IEnumerator HideDelayed(SlideBase slide, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			slide.Hide();
		}
		private void Awake()
		{
			if (m_doUseConfigFile)
			{
				this.DeleteAllSlides();
				this.GenerateFromConfig();
			}

			// Without arguments, GetComponentsInChildren skips inactive objects and includes this
			// object, so the slides run in the hierarchy order of the active ones.
			m_slideList = new List<SlideBase>(base.GetComponentsInChildren<SlideBase>());
			this.Run();
		}
		private void GenerateFromConfig()
		{
			string configText = this.GetConfigText();
			if (configText == null)
			{
				Log.Warning("Не удалось найти конфиг-файл.");
				return;
			}
			// The config must be a JSON array of objects. Each object goes to Create in array
			// order, which also becomes the order the slides are shown.
			var slides = JsonConvert.DeserializeObject<Dictionary<string, object>[]>(configText);
			if (slides == null)
			{
				Log.Warning("Не удалось дессериализовать конфиг-файл.");
				return;
			}
			foreach (var current in slides)
			{
				this.Create(current);
			}
		}
		private string GetConfigText()
		{
			string path = this.ConfigPath;
			// Adds the extension when it is missing, so "Slides/intro" becomes
			// "Slides/intro.json".
			if (!path.EndsWith(".json"))
			{
				path += ".json";
			}
			return WWWLoader.LoadText(path);
		}
		private void DeleteAllSlides()
		{
			// Awake collects the slides right after this runs, so they are destroyed at once. A
			// deferred Destroy would leave the old slides to be collected and run.
			SlideBase[] components = base.GetComponentsInChildren<SlideBase>();
			for (int i = 0; i < components.Length; i++)
			{
				SlideBase slideBase = components[i];
				GameObject slideObject = slideBase.gameObject;
				// A slide component on the controller's own object is removed by itself, so the
				// controller survives.
				if (slideObject == gameObject)
				{
					Object.DestroyImmediate(slideBase);
				}
				else
				{
					Object.DestroyImmediate(slideObject);
				}
			}
		}
		/// <summary>
		/// Searches in order, so with duplicate keys the first entry wins. An unknown type gives
		/// null.
		/// </summary>
		protected SlideBase GetPrefab(string prefabType)
		{
			for (int i = 0; i < this.m_slideTypePrefabs.Length; i++)
			{
				SlideControllerBase.Data data = this.m_slideTypePrefabs[i];
				if (data.Key == prefabType)
				{
					return data.Slide;
				}
			}
			return null;
		}
		protected void Create(Dictionary<string, object> jsonSlide)
		{
			if (jsonSlide == null)
			{
				return;
			}
			object type;
			if (!jsonSlide.TryGetValue("type", out type))
			{
				Log.Warning("В структуре не был найден тип слайда");
				return;
			}
			// A type value that is not a JSON string makes this cast throw. An unknown type is
			// skipped without a warning.
			SlideBase prefab = this.GetPrefab((string)type);
			if (prefab == null)
			{
				return;
			}
			SlideBase slide = Instantiate<SlideBase>(prefab);
			slide.Initialize(jsonSlide);
			// SetParent adds the slide as the last child, after the ones created before it.
			// Passing false keeps the prefab's local layout rather than its world position.
			slide.transform.SetParent(transform, false);
		}
	}
}
