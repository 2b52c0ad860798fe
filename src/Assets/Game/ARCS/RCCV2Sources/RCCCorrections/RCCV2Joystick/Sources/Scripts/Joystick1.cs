/*
 * Moves an on-screen joystick knob to follow the pointer, kept within a circle around its parent,
 * and eases it back to the centre once released. Down and Up set the pressed flag that stops
 * Update from pulling the knob back, and each frame the knob's local x and y become the input
 * vector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick1 : MonoBehaviour
{
    public Vector2 input;

    public bool isPressed;

    void Update ()
    {
        if(!isPressed)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, 20 * Time.deltaTime);
        }
        input = new Vector2(transform.localPosition.x, transform.localPosition.y);
    }

    public void Down()
    {
        isPressed = true;
    }

    public void Up()
    {
        isPressed = false;
    }

    public void Drag(BaseEventData eventData)
    {
        Vector2 pos = ((PointerEventData)eventData).position;
        Vector2 dir = pos - new Vector2(transform.parent.position.x, transform.parent.position.y);
        // The radius is 8% of screen width, compared squared to skip a square root; on a
        // 1000-pixel-wide screen, a drag beyond 80 pixels pins the knob to that ring.
        if (dir.sqrMagnitude > 0.08f * Screen.width * 0.08f * Screen.width)
        {
            dir.Normalize();
            transform.position = new Vector2(transform.parent.position.x, transform.parent.position.y) + dir * 0.08f * Screen.width;
        }
        else
        {
            transform.position = new Vector3(pos.x, pos.y, 0);

        }
    }
}
