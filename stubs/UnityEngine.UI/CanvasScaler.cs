// Stand-in for the Unity engine's UI (UnityEngine.UI.CanvasScaler): keeps the factor by which the
// canvas's UI is scaled (1 by default); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }
}
