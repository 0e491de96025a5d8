/*
 * Mirrors log messages on screen while still sending them to Unity's console. Awake creates a
 * child GUIText anchored at its lower left and subscribes it to a private static event. Each
 * static Log, LogWarning or LogError call raises that event, then calls the matching Debug method,
 * passing the context only when one is given. Messages are appended to the text without limit,
 * each on a new line.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
    public Vector2 Position = new Vector2(0.01f, 0.75f);

    private GUIText _gText;

    private delegate void LogEvent(object message);
    private static event LogEvent OnLogUpdateEvent;

    void Awake()
    {
        GameObject logDisplayObj = new GameObject("LogDisplay");
        logDisplayObj.transform.parent = this.transform;
        _gText = logDisplayObj.AddComponent<GUIText>();
        // GUIText places itself by its transform's x and y in viewport space, so the default puts
        // text near the left edge, three quarters up, when this object sits at the origin.
        logDisplayObj.transform.localPosition = Position;
        _gText.fontSize = 24;
        _gText.anchor = UnityEngine.TextAnchor.LowerLeft;
        OnLogUpdateEvent += new LogEvent(LogDisplay_OnDisplayLogUpdateEvent);
    }
    void OnDestroy()
    {
        // Removal works with a newly created delegate because delegate equality compares target
        // and method, so this detaches the handler added in Awake.
        OnLogUpdateEvent -= new LogEvent(LogDisplay_OnDisplayLogUpdateEvent);
    }
    void LogDisplay_OnDisplayLogUpdateEvent(object message)
    {
        _gText.text += "\n" + message;
    }
    public static void Log(object message)
    {
        Log(message, null);
    }
    public static void Log(object message, Object context)
    {
        updateDisplayLogs(message);

        if (context != null)
        {
            Debug.Log(message, context);
        }
        else
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }
    public static void LogWarning(object message, Object context)
    {
        updateDisplayLogs(message);

        if (context)
        {
            Debug.LogWarning(message, context);
        }
        else
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        LogError(message, null);
    }
    public static void LogError(object message, Object context)
    {
        updateDisplayLogs(message);

        if (context)
        {
            Debug.LogError(message, context);
        }
        else
        {
            Debug.LogError(message);
        }
    }
    /// <summary>
    /// With no Logger alive, the event is null and only the console receives the message.
    /// </summary>
    static void updateDisplayLogs(object message)
    {
        if (OnLogUpdateEvent != null)
        {
            OnLogUpdateEvent(message);
        }
    }
}
