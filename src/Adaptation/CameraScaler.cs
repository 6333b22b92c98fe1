/*
 * Sets an orthographic camera's size to half the screen height, so one world unit covers one
 * screen pixel vertically; for example, 1080 pixels gives a size of 540.
 */
using UnityEngine;
using Cyvatix.Core;

namespace Cyvatix.Adaptation
{
    [RequireComponent (typeof (Camera))]
    public class CameraScaler : MonoBehaviour
    {
        private Camera m_camera;

        private void Awake()
        {
            m_camera = GetComponent<Camera>();

            if (!m_camera.orthographic)
            {
                Log.Warning("Компонент прикреплён к камере с не ортографической проекцией");

                return;
            }

            RescaleCamera();

            // Debug builds repeat this every second after a one-second delay. The call goes by
            // method name, so renaming RescaleCamera breaks it.
            if (Debug.isDebugBuild)
                InvokeRepeating("RescaleCamera", 1f, 1f);
        }

        private void RescaleCamera()
        {
            if (m_camera.orthographic)
                m_camera.orthographicSize = 0.5f * Screen.height;
        }
    }
}
