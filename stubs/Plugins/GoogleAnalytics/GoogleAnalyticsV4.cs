// Stand-in for Google Analytics for Unity (GAv4): every hit only writes one Debug.Log line, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("GoogleAnalyticsV4 (stand-in): session start");
    }

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalyticsV4 (stand-in): screen \"" + title + "\"");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log(string.Format("GoogleAnalyticsV4 (stand-in): event category=\"{0}\" action=\"{1}\" label=\"{2}\" value={3}",
            eventCategory, eventAction, eventLabel, value));
    }

    public void LogEvent(EventHitBuilder builder)
    {
        if (builder == null)
        {
            Debug.LogWarning("GoogleAnalyticsV4 (stand-in): event hit is null");
            return;
        }
        Debug.Log("GoogleAnalyticsV4 (stand-in): event " + builder);
    }
}
