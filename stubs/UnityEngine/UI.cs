// Stand-in for the Unity engine's UI, events and pointer event system: buttons react to the
// pointer events that the host sends them. Not the engine's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        protected enum SelectionState
        {
            Normal,
            Pressed
        }

        protected virtual void Start()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Pressed, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Normal, false);
        }

        /// <summary>
        /// The state change does nothing visible here, whereas Unity's Selectable applies its
        /// transition by tinting, swapping the sprite of or animating the target graphic.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also requires interactable to be true and the left pointer button;
            // this stub checks only that the button is active and enabled.
            if (isActiveAndEnabled)
            {
                _onClick.Invoke();
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public float lineSpacing = 1f;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ScrollRect : MonoBehaviour
    {
    }
}
