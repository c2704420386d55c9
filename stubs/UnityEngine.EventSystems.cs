// Stands in for Unity's UnityEngine.EventSystems API (not Unity itself).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData { }

    /// <summary>
    /// PointerEventData is built here without arguments and carries only the button, while Unity's
    /// constructor takes an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    internal static class PointerDispatch
    {
        // As ExecuteEvents does: every active and enabled handler on the object gets the event (Button too, via its click handler).
        internal static void Send(GameObject go, PointerKind kind, bool right)
        {
            if (go == null || !go.activeInHierarchy) return;
            var data = new PointerEventData { button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
            foreach (var c in go.GetComponentsInChildren<Component>(true))
            {
                if (c.gameObject != go || c is Behaviour b && !b.enabled) continue;
                switch (kind)
                {
                    case PointerKind.Down: (c as IPointerDownHandler)?.OnPointerDown(data); break;
                    case PointerKind.Up: (c as IPointerUpHandler)?.OnPointerUp(data); break;
                    case PointerKind.Click: (c as IPointerClickHandler)?.OnPointerClick(data); break;
                    case PointerKind.Enter: (c as IPointerEnterHandler)?.OnPointerEnter(data); break;
                    case PointerKind.Exit: (c as IPointerExitHandler)?.OnPointerExit(data); break;
                }
            }
        }
    }
}
