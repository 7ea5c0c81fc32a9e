/*
 * Extends the events logger with the switches read from the debug settings file. Each event path
 * is forwarded to the base logger only when its flag allows it, and every appended event is
 * time-shifted first. The base class reaches AddBaseEvent and AppendEventToRequest through virtual
 * calls, so these filters also cover events it raises itself, such as the update event. The base
 * class's own settings checks still apply after these ones.
 */
using System;
using AlraLioCore.AnalyticsSettings;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;

namespace AlraLioCore
{
    internal class EventsLoggerDebugMode : EventsLogger
    {
        #region IEventsLogger overrides
        public override void StartLogging(EventsLoggerInitData initData)
        {
            // A non-empty debug product key replaces the caller's key, both in the init data and
            // in ConstantValuesProvider, before base start-up runs.
            if (!string.IsNullOrEmpty(SettingsManager.SettingsDebugMode.ProductKey))
            {
                initData.ProductKey = SettingsManager.SettingsDebugMode.ProductKey;
                ConstantValuesProvider.ProductKey = initData.ProductKey;
            }

            base.StartLogging(initData);
        }

        public override void AddBaseEvent(WebEvent.WebEvent baseEvent)
        {
            // With base events off, every base event is dropped. Otherwise BaseEventsSettings must
            // be non-null, and each lifecycle event name is matched ordinally to its flag. For
            // example, ApplicationDidBecomeActive is dropped when FocusEventOn is false. Names not
            // in this list always pass.
            if (SettingsManager.SettingsDebugMode.BaseEventsOn)
            {
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.InstallEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationDidFinishFirstLaunching",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.LaunchEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationDidFinishLaunching",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.FocusEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationDidBecomeActive",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.UnfocusEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationDidResignActive",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.CloseEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationWillTerminate",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                if (!SettingsManager.SettingsDebugMode.BaseEventsSettings.UpdatedEventOn &&
                    string.Compare(baseEvent.AdditionalInfo.EventName,
                    "ApplicationDidUpdated",
                    StringComparison.Ordinal) == 0)
                {
                    return;
                }
                base.AddBaseEvent(baseEvent);
            }
        }

        

        public override void AddSystemEvent(WebEvent.WebEvent sysEvent)
        {
            // System events pass only when the debug flag allows them.
            if (SettingsManager.SettingsDebugMode.SystemEventsOn)
            {
                base.AddSystemEvent(sysEvent);
            }
        }

        public override void AddCustomEvent(string eventName)
        {
            if (SettingsManager.SettingsDebugMode.CustomEventsOn)
            {
                base.AddCustomEvent(eventName);
            }
        }

        protected override void CollectChunkSystemInfo()
        {
            // Both this flag and the base class's HardwareInfoOn check must allow collection.
            if (SettingsManager.SettingsDebugMode.HardwareInfoOn)
            {
                base.CollectChunkSystemInfo();
            }
        }

        public override void AppendEventToRequest(WebEvent.WebEvent webEvent)
        {
            // The event is shifted by the offset from the debug file before the base class links
            // and caches it.
            webEvent.ShiftEventTime(SettingsManager.SettingsDebugMode.EventsTimeOffset);
            base.AppendEventToRequest(webEvent);
        }
        #endregion
    }
}
