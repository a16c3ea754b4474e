// Stand-in for the EasyTouch plug-in (not the plug-in): swipes, buttons and a joystick read from the
// engine's Input touches. Positions are screen pixels from the bottom left, as Input gives them.
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public Vector2 position;
    public Vector2 deltaPosition;
    public GameObject pickObject;
}

/// <summary>
/// One in the scene. A touch becomes a swipe once it has moved beyond the stationary tolerance from
/// where it began; every move after that is a swipe step, and lifting the finger ends it.
/// </summary>
public class EasyTouch : MonoBehaviour
{
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);

    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;

    static float stationaryTolerance = 15f;
    readonly Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();
    readonly HashSet<int> swiping = new HashSet<int>();

    public static int GetTouchCount() => Input.touchCount;

    public static void SetStationnaryTolerance(float tolerance) { stationaryTolerance = tolerance; }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            Gesture gesture = new Gesture { fingerIndex = touch.fingerId, position = touch.position, deltaPosition = touch.deltaPosition };
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (swiping.Remove(touch.fingerId)) On_SwipeEnd?.Invoke(gesture);
                starts.Remove(touch.fingerId);
                continue;
            }
            if (!starts.TryGetValue(touch.fingerId, out Vector2 start)) starts[touch.fingerId] = start = touch.position;
            if (!swiping.Contains(touch.fingerId) && (touch.position - start).magnitude > stationaryTolerance)
            {
                swiping.Add(touch.fingerId);
                On_SwipeStart?.Invoke(gesture);
            }
            if (swiping.Contains(touch.fingerId) && touch.deltaPosition != Vector2.zero) On_Swipe?.Invoke(gesture);
        }
    }
}

/// <summary>
/// A screen area. A touch that starts in it sends On_ButtonDown with the name of the button's
/// GameObject, and On_ButtonUp when that touch ends.
/// </summary>
public class EasyButton : MonoBehaviour
{
    public delegate void ButtonDownHandler(string buttonName);
    public delegate void ButtonUpHandler(string buttonName);

    public static event ButtonDownHandler On_ButtonDown;
    public static event ButtonUpHandler On_ButtonUp;

    public Rect area;
    public Texture2D NormalTexture;
    public Texture2D ActiveTexture;
    int finger = -1;

    public Rect GetButtonRect() => area;

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (finger < 0 && touch.phase == TouchPhase.Began && area.Contains(touch.position))
            {
                finger = touch.fingerId;
                On_ButtonDown?.Invoke(name);
            }
            else if (touch.fingerId == finger && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                finger = -1;
                On_ButtonUp?.Invoke(name);
            }
        }
    }

    void OnDisable() { finger = -1; }
}

/// <summary>
/// A round area. JoystickValue is the offset of the touch that started in it from its centre, over
/// its radius, at most of length 1; zero once released.
/// </summary>
public class EasyJoystick : MonoBehaviour
{
    public Vector2 areaCenter;
    public float areaRadius = 100f;
    int finger = -1;

    public Vector2 JoystickValue { get; private set; }

    public bool TestPoint(Vector2 position) => (position - areaCenter).magnitude <= areaRadius;

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (finger < 0 && touch.phase == TouchPhase.Began && TestPoint(touch.position)) finger = touch.fingerId;
            if (touch.fingerId != finger) continue;
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                OnDisable();
                continue;
            }
            Vector2 offset = (touch.position - areaCenter) / areaRadius;
            JoystickValue = offset.magnitude > 1f ? offset.normalized : offset;
        }
    }

    void OnDisable()
    {
        finger = -1;
        JoystickValue = Vector2.zero;
    }
}
