// Stand-in for the Umeng analytics SDK (namespace Umeng): each call is printed with its values,
// e.g. "Umeng Analytics.Event(ysj_stage, {xiuxian=mofaDie})".
using System;
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>
        /// Only writes to the console; the real SDK records these events and sends them to Umeng's
        /// service.
        /// </summary>
        protected static void Print(string call, params object[] values)
            => Console.WriteLine("Umeng " + call + "(" + string.Join(", ", values.Select(v =>
                v is IDictionary<string, string> d ? "{" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}" : v)) + ")");

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Print("Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
        public static void SetLogEnabled(bool value) => Print("Analytics.SetLogEnabled", value);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Print("Analytics.Event", eventId, attributes);
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string puid) => Print("GA.ProfileSignIn", puid);
        public static void ProfileSignOff() => Print("GA.ProfileSignOff");
    }
}
