// Stand-in for the Unity engine's UnityEngine.EventSystems pointer interfaces (plain, for running
// the game's scripts on .NET): the host delivers a pointer down/up on a touch button by calling
// these handlers on the scripts of the touched object.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
