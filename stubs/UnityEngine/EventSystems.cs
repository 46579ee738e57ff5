// Stand-in for the game engine's API (UnityEngine.EventSystems): the pointer-click handler
// interface, the pointer event data and the base class of the UI components.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        public PointerEventData()
        {
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
