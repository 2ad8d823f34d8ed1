using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen joystick. The finger's offset from the joystick's centre, divided by radius and
/// cut to length 1, is the input: a finger 50 px right of the centre with radius 100 gives
/// (0.5, 0). Letting go puts the input back to zero. UserControlPerson reads it every frame.
/// </summary>
public class JoystickController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Screen pixels from the centre to full deflection.
    /// </summary>
    public float radius = 100f;

    /// <summary>
    /// The knob, moved with the finger inside the joystick's ring.
    /// </summary>
    public RectTransform handle;

    /// <summary>
    /// True while build mode is on (set by PanelBuilding); the action button does nothing then.
    /// </summary>
    public bool isBuild;

    private Vector2 _input;

    public Vector2 input
    {
        get
        {
            return _input;
        }
        set
        {
            _input = value.magnitude > 1f ? value / value.magnitude : value;
            handle.anchoredPosition = _input * radius;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // On a screen-space canvas the joystick's position is in screen pixels.
        input = (eventData.position - (Vector2)transform.position) / radius;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
    }

    /// <summary>
    /// A hidden joystick gets no pointer-up, so the player would keep walking.
    /// </summary>
    void OnDisable()
    {
        input = Vector2.zero;
    }
}
