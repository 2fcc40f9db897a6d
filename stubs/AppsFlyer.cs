// Stand-in for the AppsFlyer analytics SDK: prints each event with its values.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Console.WriteLine("AppsFlyer.trackRichEvent " + eventName + " " + string.Join(", ", eventValues));
    }
}
