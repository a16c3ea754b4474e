/*
 * Routes GameEventArgs payloads to every handler registered on the single EventsManager instance,
 * either at once through SendEvent or on the next Update through SendEventDeferred. The static
 * Register, UnRegister and Send methods all go through Instance, so they have no effect before
 * Awake sets it or after OnDestroy clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEventArgs : EventArgs
{
    public eEventType nType;
    public GameObject obj1;
    public GameObject obj2;
    public int nParam1;
    public int nParam2;
    public float fParam1;
    public float fParam2;
    public string strParam1 = string.Empty;
    public string strParam2 = string.Empty;

    public GameEventArgs() { }

    public GameEventArgs(eEventType type)
    {
        nType = type;
    }
}

public class EventsManager : MonoBehaviour
{
    public delegate void GameEventHandler(EventsManager sender, GameEventArgs _event);
    public static EventsManager Instance;
    /// <summary>
    /// Events queued by SendEventDeferred wait here until the next Update drains them.
    /// </summary>
    List<GameEventArgs> arrDeferredEvents = new List<GameEventArgs>();
    private event GameEventHandler GameEvent;

    public void Awake()
    {
        if (EventsManager.Instance != null)
        {
            Debug.LogWarning("More then one Events Manager!");
        }
        EventsManager.Instance = this;
    }

    public void Update()
    {
        if (arrDeferredEvents.Count > 0)
        {
            // The queue is copied and cleared before dispatch, so a handler that calls
            // SendEventDeferred adds to the queue for the next frame. Without this, the list would
            // change while foreach is iterating over it, which throws.
            List<GameEventArgs> arrCopy = new List<GameEventArgs>();
            foreach (GameEventArgs evt in arrDeferredEvents)
            {
                arrCopy.Add(evt);
            }

            arrDeferredEvents.Clear();

            foreach (GameEventArgs evt in arrCopy)
            {
                if (GameEvent != null)
                {
                    GameEvent(EventsManager.Instance, evt);
                }
            }

            arrCopy.Clear();
        }
    }

    public void OnDestroy()
    {
        EventsManager.Instance = null;
    }

    public static void Register(GameEventHandler handler)
    {
        // Unity's bool conversion is false both for null and for a destroyed instance.
        if (EventsManager.Instance)
        {
            EventsManager.Instance.GameEvent += handler;
        }
        else
        {
            Debug.Log("Invalid event register");
        }
    }

    public static void UnRegister(GameEventHandler handler)
    {
        if (EventsManager.Instance)
        {
            EventsManager.Instance.GameEvent -= handler;
        }
    }

    public static void SendEvent(GameEventArgs _event)
    {
        // Raising an event that has no subscribers would throw, so the handler list is checked
        // first.
        if (EventsManager.Instance && EventsManager.Instance.GameEvent != null)
        {
            EventsManager.Instance.GameEvent(EventsManager.Instance, _event);
        }
        else
        {
            Debug.Log("No handlers");
        }
    }

	public static void SendEventDeferred(GameEventArgs _event)
	{
        if (EventsManager.Instance)
		{
            EventsManager.Instance.arrDeferredEvents.Add(_event);
		}
	}
}
