/*
 * Makes a Button whose child objects act as named stickers. All the stickers are hidden in Awake
 * and afterwards shown or hidden by name. One sticker marks the lock: while IsLocked is set,
 * clicks go to OnClickLock instead of OnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cyvatix.UI
{
	[RequireComponent(typeof(Button))]
	public class StickersButton : MonoBehaviour
	{
		[SerializeField]
		private bool m_isLocked;

		[SerializeField]
		private string m_lockSticker;

		public UnityEvent OnClick;

		public UnityEvent OnClickLock;

		private List<GameObject> m_stickers = new List<GameObject>();

		private List<string> m_stickerNames = new List<string>();

		public bool IsLocked
		{
			get
			{
				return m_isLocked;
			}
			set
			{
				// The lock sticker's visibility follows the flag.
				m_isLocked = value;
				ShowSticker(m_lockSticker, m_isLocked);
			}
		}

		public string LockSticker
		{
			get
			{
				return m_lockSticker;
			}
			set
			{
				// The value is accepted only if it names an existing child and differs from the
				// current one. Before Awake the list of names is empty, so every value is ignored.
				if (m_lockSticker != value && m_stickerNames.Contains(value))
				{
					if (m_isLocked)
					{
						// While the button is locked, the old lock sticker is hidden and the new one
						// shown at once.
						HideSticker(m_lockSticker);
						ShowSticker(value);
					}
					m_lockSticker = value;
				}
			}
		}

		public bool ShowSticker(string name)
		{
			return ShowSticker(name, true);
		}

		public bool HideSticker(string name)
		{
			return ShowSticker(name, false);
		}

		private void ClickHandler()
		{
			if (m_isLocked)
			{
				OnClickLock.Invoke();
			}
			else
			{
				OnClick.Invoke();
			}
		}

		private void Awake()
		{
			// Every direct child becomes a sticker. With duplicate names, lookups find the first
			// child.
			foreach (Transform child in transform)
			{
				GameObject sticker = child.gameObject;
				m_stickers.Add(sticker);
				m_stickerNames.Add(sticker.name);
				sticker.SetActive(false);
			}
			// Once all children are hidden, the lock sticker's serialized state is applied again.
			ShowSticker(m_lockSticker, m_isLocked);
			GetComponent<Button>().onClick.AddListener(ClickHandler);
		}

		private bool ShowSticker(string name, bool visible)
		{
			// Returns false for an unknown name or a destroyed child.
			int index = m_stickerNames.IndexOf(name);
			if (index < 0)
			{
				return false;
			}
			GameObject sticker = m_stickers[index];
			if (sticker == null)
			{
				return false;
			}
			sticker.SetActive(visible);
			return true;
		}
	}
}
