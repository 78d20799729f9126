/*
 * Carries one frame of pointer input from InputManager to its receivers: the type, hit object,
 * screen and world positions, drag start and delta, and accumulated duration. ToString formats
 * these fields on separate lines for logging.
 */
using UnityEngine;

public class InputMessage
{
    public enum InputType
    {
        NULL = 0,
        OnTap,
        OnPress,
        OnDrag,
        OnRelease,
        OnPressAndOnRelease
    }

    public GameObject Selection;
    public InputType Type;

    //how long the touch remained in the OnPress phase
    public float TouchDuration = 0;

    public Vector3 ScreenPos = Vector3.zero;
    /// <summary>
    /// Set to the raycast hit point; it stays at zero when nothing was hit.
    /// </summary>
    public Vector3 WorldPos = Vector3.zero;
    public Vector3 StartPos = Vector3.zero;
    public Vector3 DeltaPos = Vector3.zero;

    public Camera Camera;
    public bool TouchInput = false;
    public bool IsUI;

    public override string ToString()
    {
        string toString = "Selection: " + (Selection == null ? string.Empty : Selection.name) + "\n";
        toString += "Type: " + Type.ToString() + "\n";
        toString += "ScreenPos: " + ScreenPos.ToString() + "\n";
        toString += "WorldPos: " + WorldPos.ToString() + "\n";
        toString += "StartPos: " + StartPos.ToString() + "\n";
        toString += "DeltaPos: " + DeltaPos.ToString() + "\n";
        toString += "Camera: " + Camera.ToString() + "\n";
        toString += "TouchInput: " + TouchInput.ToString();
        return toString;
    }
}
