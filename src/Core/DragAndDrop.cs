/*
 * Lets a scene object be dragged with the pointer through the event system's drag callbacks. The
 * press records the offset between the object and the pointer's world point, so the object does
 * not jump to the pointer. Each drag step reapplies that offset to the current pointer point, and
 * drag start and end raise events carrying the dragged object.
 */
namespace Cyvatix.Core
{
	using UnityEngine;
	using UnityEngine.EventSystems;

	/// <summary>
	/// Компонент перетаскивания игровых объектов.
	/// </summary>
	public class DragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
	{
		/// <summary>
		/// Дельта смещение между точкой тача и позиции элемента.
		/// </summary>
		private Vector3 m_clickDelta;

		/// <summary>
		/// Событие захвата элемента.
		/// </summary>
		public EventGameObject OnTake;

		/// <summary>
		/// Событие отпускания элемента.
		/// </summary>
		public EventGameObject OnDrop;

		#region IBeginDragHandler

		/// <summary>
		/// Поймать элемент.
		/// </summary>
		/// <param name="eventData">Данные о событии.</param>
		public void OnBeginDrag( PointerEventData eventData )
		{
			OnTake.Invoke( gameObject );
		}

		#endregion // IBeginDragHandler

		#region IDragHandler

		/// <summary>
		/// Перетаскивание элемента.
		/// </summary>
		/// <param name="eventData">Данные о событии.</param>
		public void OnDrag( PointerEventData eventData )
		{
			SetDraggedPosition( eventData );
		}

		#endregion // IDragHandler

		#region IEndDragHandler

		/// <summary>
		/// Отпустить элемент.
		/// </summary>
		/// <param name="eventData">Данные о событии.</param>
		public void OnEndDrag( PointerEventData eventData )
		{
			OnDrop.Invoke( gameObject );
		}

		#endregion // IEndDragHandler

		#region IPointerDownHandler

		/// <summary>
		/// Начать перетаскивание элемента.
		/// </summary>
		/// <param name="eventData">Данные о событии.</param>
		public void OnPointerDown( PointerEventData eventData )
		{
			Vector3 l_worldPoint = GetWorldPoint( eventData );
			Vector3 l_position = transform.position;
			// When there is no press camera the world point is zero, so the offset equals the
			// current position, and every drag step puts the object back where it was.
			m_clickDelta = l_position - l_worldPoint;
		}

		#endregion // IPointerDownHandler

		private void SetDraggedPosition( PointerEventData data )
		{
			Vector3 l_worldPoint = GetWorldPoint( data );
			transform.position = l_worldPoint + m_clickDelta;
		}

		private Vector3 GetWorldPoint( PointerEventData data )
		{
			// The pointer is put at the object's depth in front of the camera, so that a
			// perspective camera maps it onto the plane the object moves in.
			Vector3 l_pointerPosition = data.position;
			Camera l_camera = data.pressEventCamera;

			if ( l_camera != null )
			{
				l_pointerPosition.z = Vector3.Dot( transform.position - l_camera.transform.position, l_camera.transform.forward );
				return l_camera.ScreenToWorldPoint( l_pointerPosition );
			}

			return Vector3.zero;
		}
	}
}
