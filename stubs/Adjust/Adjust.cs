// Stand-in for com.adjust.sdk (Adjust SDK): tracked events are printed and recorded in Adjust.TrackedEvents.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            // Only recorded and logged in this stub; the Adjust SDK sends the event to Adjust's
            // servers.
            TrackedEvents.Add(adjustEvent);
            Debug.Log("Adjust: event " + adjustEvent.eventToken
                + (adjustEvent.revenue.HasValue ? " revenue " + adjustEvent.revenue.Value + " " + adjustEvent.currency : ""));
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        public string eventToken { get; }
        public double? revenue { get; private set; }
        public string currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }
}
