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
        public Vector2 position { get; set; }

        public PointerEventData()
        {
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
