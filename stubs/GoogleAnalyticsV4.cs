// Stand-in for the analytics service: events are logged, not sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) => Debug.Log("[Analytics] " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
}
