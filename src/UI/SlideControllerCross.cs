/*
 * Runs the same slide chain as the base controller, but the slides overlap: the next slide is
 * shown as soon as the current one starts hiding, so both animate at once. Every slide is
 * deactivated before the first one is shown.
 */
using UnityEngine;
using System.Linq;
using Cyvatix.Core;
using System;

namespace Cyvatix.UI
{
	public class SlideControllerCross : SlideControllerBase
	{
		public override bool Run()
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

			for (int i = 0; i < this.m_slideList.Count; i++)
			{
				SlideBase slide = this.m_slideList[i];
				// The slide being shown becomes current, so Finish hides the one on screen.
				slide.OnWillShow.AddListener((SlideBase slideb) => { this.m_currentSlide = slideb; });
				slide.gameObject.SetActive(false);
				if (this.DoAutoChange)
				{
					slide.OnDidShow.AddListener((SlideBase slideb) =>
						{
							slideb.StartCoroutine(HideDelayed(slideb, slideb.LifeTime));
						});
				}

				if (i < this.m_slideList.Count - 1)
				{
					var l_nextSlide = this.m_slideList[i + 1];
					// The next slide's OnWillShow fires here, so m_currentSlide moves to it while
					// the old slide is still hiding. OnSingleSlideFinished therefore comes after
					// the next slide has started.
					slide.OnWillHide.AddListener((showingSlide) =>
						{
							l_nextSlide.Show();
						});
				}
				slide.OnDidHide.AddListener((SlideBase slideb) =>
					{
						this.OnSingleSlideFinished.Invoke();
					});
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
	}
}
