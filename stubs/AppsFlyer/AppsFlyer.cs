// Stand-in for the AppsFlyer SDK for Unity (install attribution). Not the maker's code.
// Nothing is sent: the dev key and each tracked event are kept where a test can read them.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string DevKey;

    // Every tracked event: its name and values, in order.
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void init(string devKey)
    {
        DevKey = devKey;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
    }
}
