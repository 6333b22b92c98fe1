/*
 * Concrete serializable subclasses of the generic UnityEvent, one per argument type, so that event
 * fields of these types can be saved by Unity and wired up in the Inspector. ContentLoader uses
 * EventFloat for download progress, and DragAndDrop uses EventGameObject for take and drop.
 */
namespace Cyvatix.Core
{
	using UnityEngine;
	using UnityEngine.Events;

	[System.Serializable]
	public class EventBool : UnityEvent< bool > { }

	[System.Serializable]
	public class EventInt : UnityEvent< int > { }

	[System.Serializable]
	public class EventString : UnityEvent< string > { }

	[System.Serializable]
	public class EventFloat : UnityEvent< float > { }

	[System.Serializable]
	public class EventChar : UnityEvent< char > { }

	[System.Serializable]
	public class EventByte : UnityEvent< byte > { }

	[System.Serializable]
	public class EventVector2 : UnityEvent< Vector2 > { }

	[System.Serializable]
	public class EventVector3 : UnityEvent< Vector3 > { }

	[System.Serializable]
	public class EventVector4 : UnityEvent< Vector4 > { }

	[System.Serializable]
	public class EventRect : UnityEvent< Rect > { }

	[System.Serializable]
	public class EventObject : UnityEvent< Object > { }

	[System.Serializable]
	public class EventGameObject : UnityEvent< GameObject > { }
}
