using UnityEngine;
using System.Collections.Generic;

namespace Cyvatix.UI
{
    /// <summary>
    /// Represents a bar for pagination.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.ToggleGroup))]
    [RequireComponent(typeof(UnityEngine.UI.GridLayoutGroup))]
    public class PaginationBar : MonoBehaviour
    {
        /// <summary>
        /// Предоставляет возможные варианты представления бара.
        /// Скрыт или виден.
        /// </summary>
        private enum HideStatus
        {
            /// <summary>
            /// IS_VISIBLE holds full alpha while the delay runs, IS_HIDING fades, IS_HIDDEN stays
            /// transparent until ShowBar.
            /// </summary>
            IS_VISIBLE,
            IS_HIDING,
            IS_HIDDEN
        }

        /// <summary>
        /// Появился и исчезает ли бар?
        /// </summary>
        [SerializeField]
        private bool m_isHide;

        /// <summary>
        /// Счетчик на исчезновения панели.
        /// </summary>
        private float m_counter;

        /// <summary>
        /// Статус бара.
        /// </summary>
        private HideStatus m_hideStatus;

        /// <summary>
        /// Через сколько начинает исчезать.
        /// </summary>
        [SerializeField]
        private float m_fadeAfter = 2.0f;

        /// <summary>
        /// Сколько по времени исчезать.
        /// </summary>
        [SerializeField]
        private float m_hideTime = 1.0f;

        /// <summary>
        /// Текущее значение.
        /// </summary>
        private float m_value = 0.0f;

        /// <summary>
        /// Точки бара.
        /// </summary>
        private List<UnityEngine.UI.Toggle> m_dots = new List<UnityEngine.UI.Toggle>();

        /// <summary>
        /// Группа переключателей бара.
        /// </summary>
        private UnityEngine.UI.ToggleGroup m_toggleGroup;

        /// <summary>
        /// Gets or sets the fade after.
        /// </summary>
        /// <value>The counter.</value>
        public float FadeAfter
        {
            get
            {
                return m_fadeAfter;
            }

            set
            {
                m_fadeAfter = value;
            }
        }

        /// <summary>
        /// Gets or sets the hide time.
        /// </summary>
        /// <value>The hide time.</value>
        public float HideTime
        {
            get
            {
                return m_hideTime;
            }

            set
            {
                m_hideTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public float Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // With no dots the value is left unchanged.
                if (m_dots.Count == 0)
                {
                    return;
                }

                m_value = value;
                m_value = Mathf.Clamp01(m_value);
                // The value maps linearly onto the dots and truncates: with 5 dots, 0.6 gives 2.4,
                // so dot 2 is turned on; only 1.0 reaches the last dot.
                var index = m_value * (m_dots.Count - 1);
                // Turning one toggle on lets the ToggleGroup switch the others off.
                m_dots[(int)index].isOn = true;
            }
        }

        /// <summary>
        /// Shows the bar.
        /// </summary>
        public void ShowBar()
        {
            foreach (var dot in m_dots)
            {
                SetAlpha(dot, 1.0f);
            }

            // Restarts the delay of m_fadeAfter seconds before the fade begins.
            m_counter = m_fadeAfter;
            m_hideStatus = HideStatus.IS_VISIBLE;
        }

        /// <summary>
        /// Обработчик какие точки стали видны или исчезли.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(Vector2 value)
        {
            // Only the x component is used, so the bar follows horizontal scrolling.
            Value = value.x;
        }

        /// <summary>
        /// Adds the dot.
        /// </summary>
        /// <param name="newDot">New dot.</param>
        public void AddDot(UnityEngine.UI.Toggle newDot)
        {
            if (newDot == null)
            {
                return;
            }

            newDot.group = m_toggleGroup;
            m_dots.Add(newDot);
            
            if (m_isHide)
            {
                // Bars that auto-hide start with new dots invisible so they match the hidden
                // state.
                SetAlpha(newDot, 0.0f);
            }
        }

        /// <summary>
        /// Deletes the dot.
        /// </summary>
        public void DeleteDot()
        {
            // Throws when there are no dots; always removes the last one added.
            int indexDot = m_dots.Count - 1;
            UnityEngine.UI.Toggle dot = m_dots[indexDot];
            m_dots.RemoveAt(indexDot);
            DestroyObject(dot.gameObject);
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            m_toggleGroup = GetComponent<UnityEngine.UI.ToggleGroup>();

            // Includes toggles on this object and inactive children are skipped, as
            // GetComponentsInChildren does by default.
            var toggles = GetComponentsInChildren<UnityEngine.UI.Toggle>();
            foreach (var toggle in toggles)
            {
                AddDot(toggle);
            }

            Value = 0.0f;
            m_counter = 0.0f;

            // An auto-hiding bar starts hidden until ShowBar; otherwise HideBar is never called
            // from Update, so the status has no effect.
            if (m_isHide)
            {
                m_hideStatus = HideStatus.IS_HIDDEN;
            }
            else
            {
                m_hideStatus = HideStatus.IS_HIDING;
            }
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        private void Update()
        {
            if (m_isHide)
            {
                HideBar();
            }
        }

        /// <summary>
        /// Hides the bar.
        /// </summary>
        private void HideBar()
        {
            // The counter runs twice: first the delay while visible, then the fade while hiding.
            if (m_hideStatus != HideStatus.IS_HIDDEN && m_counter > 0.0f)
            {
                m_counter -= Time.deltaTime;
                if (m_hideStatus == HideStatus.IS_HIDING)
                {
                    // Alpha falls from 1 to 0 over m_hideTime: with a hide time of 1 second and
                    // 0.25 left, alpha is 0.25.
                    float alpha = 1.0f * m_counter / m_hideTime;
                    foreach (var dot in m_dots)
                    {
                        SetAlpha(dot, alpha);
                    }
                }
            }
            else
            {
                if (m_hideStatus == HideStatus.IS_VISIBLE)
                {
                    m_hideStatus = HideStatus.IS_HIDING;
                    // Adds rather than sets, so an overshoot below zero shortens the fade
                    // slightly.
                    m_counter += m_hideTime;
                }
                else
                {
                    if (m_hideStatus == HideStatus.IS_HIDING)
                    {
                        m_hideStatus = HideStatus.IS_HIDDEN;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the alpha.
        /// </summary>
        /// <param name="dot">Dot.</param>
        /// <param name="alpha">Alpha.</param>
        private void SetAlpha(UnityEngine.UI.Toggle dot, float alpha)
        {
            // Throws if the toggle has no target image.
            var color = dot.image.color;
            dot.image.color = new Color(color.r, color.g, color.b, alpha);
            
            var graphic = dot.graphic;
            if (graphic != null)
            {
                color = graphic.color;
                graphic.color = new Color(color.r, color.g, color.b, alpha);
            }
        }
    }
}
