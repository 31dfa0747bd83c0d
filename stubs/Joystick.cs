// Stand-in for the on-screen joystick control: a pointer drag that starts on it (within Radius of
// Center, in screen pixels) gives virtualAxes, the offset over Radius, at most 1 long.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector2 Center = new Vector2(100, 100);
    public float Radius = 80;
    public Vector2 virtualAxes;
    bool Dragging;

    void Update()
    {
        Vector2 Offset = (Vector2)Input.mousePosition - Center;
        if (Input.GetMouseButtonDown(0)) Dragging = Offset.magnitude <= Radius;
        if (!Input.GetMouseButton(0)) Dragging = false;
        virtualAxes = Dragging ? Offset / System.Math.Max(Radius, Offset.magnitude) : new Vector2(0, 0);
    }
}
