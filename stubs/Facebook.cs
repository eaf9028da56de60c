// Stand-in for the Facebook SDK (Facebook.Unity), not the SDK itself: it initialises at once and
// prints each app event instead of sending it. No network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[facebook] app activated");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine($"[facebook] event \"{logEvent}\" value {valueToSum} {string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => $"{p.Key}={p.Value}"))}");
    }
}
