// Stand-in for Unity's UI (UnityEngine.UI), pointer events (UnityEngine.EventSystems) and
// UnityEvent (UnityEngine.Events): the members src/ calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	/// <summary>
	/// A plain class holding only a pivot here, whereas Unity's RectTransform is a Transform
	/// component.
	/// </summary>
	public class RectTransform {
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}

	public class CanvasGroup : Behaviour {
		float a = 1f;
		public bool interactable = true, blocksRaycasts = true;
		public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour {
		public Color color = new Color(1, 1, 1, 1);
		/// <summary>
		/// Each Graphic gets its own new Material in this stub; in Unity an unset material falls
		/// back to a shared default.
		/// </summary>
		public Material material = new Material();
		public readonly RectTransform rectTransform = new RectTransform();
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class RawImage : Graphic { }

	public class Button : Behaviour {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour {
		float normalized;
		public float normalizedValue { get { return normalized; } set { normalized = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}
