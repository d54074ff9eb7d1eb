// Stand-in for the Google Universal Analytics plug-in: gua is ready with no setup and prints each event hit.
using System;

public static class Analytics
{
    public static readonly Tracker gua = new Tracker();

    public class Tracker
    {
        public void sendEventHit(string eventCategory, string eventAction, string eventLabel, long eventValue) =>
            Console.WriteLine("Analytics hit: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + eventValue);
    }
}
