/*
 * Wraps the Facebook SDK: initializes it once, activates the app when initialization succeeds, and
 * passes app events straight through to FB.LogAppEvent.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace Connect2048.Src
{
    public class UnityFacebook : IFacebook
    {
        public bool IsInitialized => FB.IsInitialized;

        /// <summary>
        /// If the SDK is already up, onInit is called immediately with its state; otherwise it is
        /// called from the SDK's init callback. onHide receives the flag the SDK passes when it
        /// hides or shows the game.
        /// </summary>
        public void Init(Action<bool> onInit = null, Action<bool> onHide = null)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                        {
                            if (FB.IsInitialized)
                            {
                                FB.ActivateApp();
                            }

                            onInit?.Invoke(FB.IsInitialized);
                        },
                        f => onHide?.Invoke(f)
                );
            }
            else
            {
                onInit?.Invoke(FB.IsInitialized);
            }
        }

        public void SendEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            FB.LogAppEvent(
                logEvent,
                valueToSum,
                parameters);
        }
    }
}
