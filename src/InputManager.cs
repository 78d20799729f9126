/*
 * Turns single-touch input into InputMessage events each frame. Update calls ProcessInput, which
 * skips the frame if the manager is locked, there is no touch, or the first touch is over UI,
 * stationary, or moving without a prior press. GenerateMessage then raycasts from the pointer,
 * classifies the frame as press, drag or release, and chains it to the previous message to carry
 * the start position, delta and duration forward. SendMessage delivers each message to the hit
 * object and to OnInput subscribers. On release it also sends a tap if the pointer never moved
 * past the tap threshold.
 */
using UnityEngine;
using UnityEngine.Internal;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    public delegate void InputEvent(InputMessage message);

    public delegate void OnMouseDown(Vector3 screenPos);

    public delegate void OnMouseUp(Vector3 screenPos);

    public event OnMouseUp MouseUp;

    public event OnMouseDown MouseDown;

    public event InputEvent OnInput;

    /// <summary>
    /// Tap tolerance as a fraction of screen size; the horizontal and vertical offsets are divided
    /// by screen width and height before the distance is measured.
    /// </summary>
    [SerializeField]
    private float m_TapThresholdByPercent = 0.0625f;

    [SerializeField, Tooltip("The speed above which input is considered a swipe, in percentage of screen width per second.")]
    private float m_swipeSpeed = 1.75f;
    private float m_lastInputTime = 0f;
    public float LastInputTime
    {
        get
        {
            return m_lastInputTime;
        }
    }
    private bool m_wasPressed;

    private bool m_IsTap;
    private bool m_locked;

    public bool Locked
    {
        get { return m_locked; }
        set { m_locked = value; }
    }

    private InputMessage m_previousMessage;

    public Vector3 GetCurrentScreenPosition()
    {
        return Input.mousePosition;
    }

    void Update()
    {
        ProcessInput();
    }

    public void ProcessInput()
    {
        if (!InputIsValid())
        {
            return;
        }

        InputMessage message = GenerateMessage(Camera.main);

        if (message != null)
        {
            // Updated only when a message is produced, so it records the time of the last accepted
            // input frame.
            m_lastInputTime = Time.time;
            this.SendMessage(message);
        }
    }

    public InputMessage GenerateMessage(Camera camera)
    {
        if (camera == null)
        {
            return null;
        }
        RaycastHit hitInfo;

        Raycast(camera, out hitInfo);

        InputMessage message = new InputMessage();

        // Positions and button states are read through the mouse API, while validity is checked
        // against touches. If no branch matches, Type stays NULL and the message is still
        // returned.
        if (Input.GetMouseButtonDown(0))
        {
            message.Type = InputMessage.InputType.OnPress;
        }
        else if (m_wasPressed && Input.GetMouseButtonUp(0))
        {
            message.Type = InputMessage.InputType.OnRelease;
        }
        else if (m_wasPressed && Input.GetMouseButton(0))
        {
            message.Type = InputMessage.InputType.OnDrag;
        }

        message.Selection = hitInfo.collider != null ? hitInfo.collider.gameObject : null;

        if (message.Type == InputMessage.InputType.OnPress)
        {
            message.StartPos = Input.mousePosition;
            // A press starts a new chain: clearing the previous message resets the start position,
            // delta and TouchDuration.
            m_previousMessage = null;
            m_wasPressed = true;
            m_IsTap = true;
        }

        InputMessage previousMessage = m_previousMessage;

        if (message.Type == InputMessage.InputType.OnDrag)
        {
            // Example: on a 1000x800 screen, moving 80 px right of the start gives 0.08, which is
            // above the 0.0625 default, so the gesture is no longer a tap.
            Vector3 delta = Input.mousePosition - previousMessage.StartPos;
            delta.x /= Screen.width;
            delta.y /= Screen.height;
            delta.z = 0;

            float dist = delta.magnitude;

            if (dist > m_TapThresholdByPercent)
            {
                m_IsTap = false;
            }
        }
        if (message.Type == InputMessage.InputType.OnRelease)
        {
            m_wasPressed = false;
        }
        message.Camera = camera;
        message.ScreenPos = Input.mousePosition;
        message.WorldPos = hitInfo.point;
        // IsUI reflects only the pause state here, not whether a UI element was under the pointer.
        message.IsUI = Game.Instance().IsPaused;//this might not be right if we add other UI later

        if (previousMessage != null)
        {
            // StartPos is copied from the previous message, so the press position carries forward
            // through every drag and the release.
            message.DeltaPos = (message.ScreenPos - previousMessage.ScreenPos);
            message.StartPos = previousMessage.StartPos;
            message.TouchDuration = previousMessage.TouchDuration + Time.deltaTime;
        }

        m_previousMessage = message;

        return message;
    }

    private bool InputIsValid()
    {
        if (Locked)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            int toucID = Input.GetTouch(0).fingerId;
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(toucID))
            {
                return false;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                return false;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved && !m_wasPressed)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    public bool Raycast(Camera CurrentCamera, out RaycastHit HitInfo)
    {
        Vector3 position = Input.mousePosition;

        Ray ray = CurrentCamera.ScreenPointToRay(position);

        // Twice the far clip plane keeps anything the camera can render within range. The culling
        // mask limits hits to layers the camera draws.
        float dist = CurrentCamera.farClipPlane * 2;

        int mask = CurrentCamera.cullingMask;

        if (Debug.isDebugBuild)
            Debug.DrawRay(ray.origin, ray.direction.normalized * dist, Color.magenta);

        return Physics.Raycast(ray, out HitInfo, dist, mask);
    }

    private void SendMessage(InputMessage Message)
    {
        if (Message.Selection != null)
        {
            Message.Selection.SendMessage("OnInput", Message, SendMessageOptions.DontRequireReceiver);
        }
        if (OnInput != null)
        {
            OnInput(Message);
        }

        // The same message object is retyped to OnTap and sent again, so any receiver that kept a
        // reference sees its Type change.
        if (Message.Type == InputMessage.InputType.OnRelease && m_IsTap)
        {
            Message.Type = InputMessage.InputType.OnTap;
            if (Message.Selection != null)
            {
                Message.Selection.SendMessage("OnInput", Message, SendMessageOptions.DontRequireReceiver);
            }
            if (OnInput != null)
            {
                OnInput(Message);
            }
        }
    }
}
