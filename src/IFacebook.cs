using System;
using System.Collections.Generic;

namespace Connect2048.Src
{
    /// <summary>
    /// Analytics: initialisation and app events.
    /// </summary>
    public interface IFacebook
    {
        bool IsInitialized { get; }

        void Init(Action<bool> onInit = null, Action<bool> onHide = null);

        void SendEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null);
    }
}
