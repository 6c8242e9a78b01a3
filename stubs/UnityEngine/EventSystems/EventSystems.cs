// Stand-in for Unity's UI event system: the handler interfaces and event data; no pointer input is raycast.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }
}
