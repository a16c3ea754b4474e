/*
 * Turns EasyButton's static press and release events into pollable state for four on-screen
 * buttons, and each component reacts only to its own button name. ActivateButton, ChangeButton and
 * ChangeLeftButton share one pattern: GetPressed tells whether the button is held, and GetDown
 * reports a press and asks the next Update to clear it. AimButton keeps only a press flag, which
 * GetPressed consumes. Each component also clears its flags in Update whenever EasyTouch reports
 * no touches, which covers a release event that never arrives.
 */
using UnityEngine;

public class ActivateButton : MonoBehaviour
{
    bool Pressed = false;
    bool Down = false;
    bool ResetDown = false;

    /// <summary>
    /// The events are static, so handlers are removed on disable; removing them again in OnDestroy
    /// does nothing, because removing an absent delegate is a no-op.
    /// </summary>
    void OnEnable()
    {
        EasyButton.On_ButtonDown += On_ButtonDown;
        EasyButton.On_ButtonUp += On_ButtonUp;
    }

    void OnDisable()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void OnDestroy()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    /// <summary>
    /// ResetDown is checked first, so a Down that GetDown read since the last Update is cleared at
    /// the start of this one.
    /// </summary>
    void Update()
    {
        if(ResetDown)
        {
            ResetDown = false;
            Down = false;
        }

        // With no fingers on the screen the button cannot be held, so both flags drop even without
        // an up event.
        if (EasyTouch.GetTouchCount() == 0)
        {
            Pressed = false;
            Down = false;
        }
    }

    void On_ButtonDown(string buttonName)
    {
        if (buttonName == "ActivateButton")
        {
            Pressed = true;
            Down = true;
        }
    }

    void On_ButtonUp(string buttonName)
    {
        if (buttonName == "ActivateButton")
        {
            Pressed = false;
            Down = false;
        }
    }

    public bool GetPressed()
    {
        return Pressed;
    }

    /// <summary>
    /// Edge read: it returns true on a press and schedules Down to clear in the next Update;
    /// several calls before that Update all return true.
    /// </summary>
    public bool GetDown()
    {
        bool tmp = Down;
        if (tmp)
            ResetDown = true;
        return tmp;
    }
}

public class AimButton : MonoBehaviour
{
    /// <summary>
    /// Only a down event sets this; there is no up handler, so it marks that a press happened, not
    /// that the button is held.
    /// </summary>
    bool Pressed = false;

    void OnEnable()
    {
        EasyButton.On_ButtonDown += On_ButtonDown;
    }

    void OnDisable()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
    }

    void OnDestroy()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
    }

    void Update()
    {
        if (EasyTouch.GetTouchCount() == 0)
        {
            Pressed = false;
        }
    }

    void On_ButtonDown(string buttonName)
    {
        if (buttonName == "AimButton")
        {
            Pressed = true;
        }
    }

    /// <summary>
    /// Consuming read: the first call after a press returns true and clears the flag, so at most
    /// one caller sees each press.
    /// </summary>
    public bool GetPressed()
    {
        bool tmp = Pressed;
        Pressed = false;
        return tmp;
    }
}

public class ChangeButton : MonoBehaviour
{
    bool Pressed = false;
    bool Down = false;
    bool ResetDown = false;
    
    void OnEnable()
    {
        EasyButton.On_ButtonDown += On_ButtonDown;
        EasyButton.On_ButtonUp += On_ButtonUp;
    }

    void OnDisable()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void OnDestroy()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void Update()
    {
        if (ResetDown)
        {
            ResetDown = false;
            Down = false;
        }

        if (EasyTouch.GetTouchCount() == 0)
        {
            Pressed = false;
            Down = false;
        }
    }

    void On_ButtonDown(string buttonName)
    {
        if (buttonName == "ChangeButton")
        {
            Pressed = true;
            Down = true;
        }
    }

    void On_ButtonUp(string buttonName)
    {
        if (buttonName == "ChangeButton")
        {
            Pressed = false;
            Down = false;
        }
    }

    public bool GetPressed()
    {
        return Pressed;
    }

    public bool GetDown()
    {
        bool tmp = Down;
        if (tmp)
            ResetDown = true;
        return tmp;
    }
}

public class ChangeLeftButton : MonoBehaviour
{
    bool Pressed = false;
    bool Down = false;
    bool ResetDown = false;

    void OnEnable()
    {
        EasyButton.On_ButtonDown += On_ButtonDown;
        EasyButton.On_ButtonUp += On_ButtonUp;
    }

    void OnDisable()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void OnDestroy()
    {
        EasyButton.On_ButtonDown -= On_ButtonDown;
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void Update()
    {
        if (ResetDown)
        {
            ResetDown = false;
            Down = false;
        }

        if (EasyTouch.GetTouchCount() == 0)
        {
            Pressed = false;
            Down = false;
        }
    }

    void On_ButtonDown(string buttonName)
    {
        if (buttonName == "ChangeLeftButton")
        {
            Pressed = true;
            Down = true;
        }
    }

    void On_ButtonUp(string buttonName)
    {
        if (buttonName == "ChangeLeftButton")
        {
            Pressed = false;
            Down = false;
        }
    }

    public bool GetPressed()
    {
        return Pressed;
    }

    public bool GetDown()
    {
        bool tmp = Down;
        if (tmp)
            ResetDown = true;
        return tmp;
    }
}
