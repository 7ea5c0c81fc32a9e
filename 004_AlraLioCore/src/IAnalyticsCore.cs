/*
 * Declares the disposable analytics entry point. It can be enabled with a product key and
 * reference-type app data, sends custom events, sets one of the CvNum variables, flushes with a
 * default timeout of -1, and closes.
 */
using System;

namespace AlraLioCore
{
    /// <summary>
    /// Interface IAnalyticsCore
    /// </summary>
    public interface IAnalyticsCore : IDisposable
    {
        bool AnalyticsEnabled { get; }

        void Enable<T>(string productKey, T appData) where T : class;
        void Close();

        void SendCustomEvent(string eventName, object info = null);

        void SetCustomVariable(CvNum cvNum, string value, string name = null);

        void Flush(int timeOutMiliseconds=-1);
    }
}
