// Stand-in for the AppsFlyer SDK for Unity (install attribution). Not the maker's code.
// No attribution server is reachable: nothing is sent, the calls do nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void init(string devKey)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}
