// Stand-in for Google Analytics for Unity (GAv4): builds an event hit (category, action, custom dimensions and metrics).
using System.Collections.Generic;
using System.Text;

public class EventHitBuilder
{
    private readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();
    private readonly Dictionary<int, string> customMetrics = new Dictionary<int, string>();
    private string eventCategory = string.Empty;
    private string eventAction = string.Empty;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        // A null category or action becomes an empty string here; the plugin's builder stores the
        // argument as given.
        this.eventCategory = eventCategory ?? string.Empty;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        this.eventAction = eventAction ?? string.Empty;
        return this;
    }

    public EventHitBuilder SetCustomDimension(int dimensionNumber, string value)
    {
        customDimensions[dimensionNumber] = value;
        return this;
    }

    public EventHitBuilder SetCustomMetric(int metricNumber, string value)
    {
        customMetrics[metricNumber] = value;
        return this;
    }

    // category="…" action="…" dimension1="…" metric1="…"
    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        text.Append("category=\"").Append(eventCategory).Append("\" action=\"").Append(eventAction).Append('"');
        foreach (KeyValuePair<int, string> dimension in customDimensions)
        {
            text.Append(" dimension").Append(dimension.Key).Append("=\"").Append(dimension.Value).Append('"');
        }
        foreach (KeyValuePair<int, string> metric in customMetrics)
        {
            text.Append(" metric").Append(metric.Key).Append("=\"").Append(metric.Value).Append('"');
        }
        return text.ToString();
    }
}
