using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen touch button (Pass, Shoot, Sprint): touchStart is true while the button is pressed.
/// </summary>
public class TouchDetection : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool touchStart;

    public void OnPointerDown(PointerEventData eventData)
    {
        touchStart = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        touchStart = false;
    }
}
