/*
 * Holds the enabled state and session timing for analytics and forwards calls to an injected
 * events logger and events tracker. Enable fills the static ConstantValuesProvider values, creates
 * a mutex-based sync object, starts the logger and then starts the tracker on the application
 * object. Until that has happened, the event, variable, session and flush methods return without
 * effect. One lock object serialises Enable, Close, custom events, custom variables and session
 * changes, while Flush and the enabled checks run outside it. A stopwatch measures each session
 * between its SessionStarted and SessionStoped base events.
 */
using System;
using System.Diagnostics;
using AlraLio.Helpers;
using AlraLioCore;
using AlraLioCore.AnalyticsSettings;
using AlraLioCore.WebEvent;

namespace AlraLio
{
    internal sealed class AlraLioInternal : IZBSessionAnalytics
    {
        /// <summary>
        /// Volatile because the flag is read outside the lock; Enable checks and sets it under the
        /// lock, so a second Enable returns and other calls wait until logging has started.
        /// </summary>
        private volatile bool _analyticsEnabled;
        private readonly object _enableLock;
        private readonly Stopwatch _sessionTime;

        public IAppVersion AppVersion { get; set; }

        public IEventsTracker EventsTracker { get; set; }

        public IEventsLogger EventsLogger { get; set; }

        public IMachineGuidService MachineGuidService { get; set; }

        public ISettingsService SettingsService { get; set; }

        public bool IsSessioned { get; set; }

        public bool AnalyticsEnabled
        {
            get { return _analyticsEnabled; }
        }

        public AlraLioInternal()
        {
            _enableLock = new object();
            _sessionTime = new Stopwatch();
        }

        public void Enable<T>(string productKey, T application) where T : class
        {
            lock (_enableLock)
            {
                if (_analyticsEnabled)
                {
                    return;
                }
                _analyticsEnabled = true;

                // The upgrade runs only when the settings service asks for it, and the request is
                // cleared afterwards.
                if (SettingsService.CallUpgrade)
                {
                    SettingsService.Upgrade();
                    SettingsService.CallUpgrade = false;
                }

                ConstantValuesProvider.MachineId = MachineGuidService.MachineGuid;
                ConstantValuesProvider.ProductKey = productKey;
                ConstantValuesProvider.UsePInvoke = true;

                var syncObjectMutex = new SyncObjectMutex();
                syncObjectMutex.Create("ZenribexInsightWinWPF-8D0D3A61-BFB3-4C60-9F5B-48EA699545E9");

                EventsLogger.StartLogging(new EventsLoggerInitData
                {
                    AppVersion = (Version) AppVersion.GetVersion(application),
                    ProductKey = productKey,
                    MachineId = MachineGuidService.MachineGuid,
                    ChunkSystemInfoService = new ChunkSystemInfoService(),
                    SyncObject = syncObjectMutex
                });

                EventsTracker.Startup(application);
            }
        }

        public void Close()
        {
            if (!_analyticsEnabled)
            {
                return;
            }
            // The flag is cleared before the lock is taken, so calls that check it from now on
            // return early instead of queueing behind the shutdown.
            _analyticsEnabled = false;

            lock (_enableLock)
            {
                // Only sessioned instances emit a stop event on close. Calling StartNewSession
                // alone does not make an instance sessioned.
                if (IsSessioned)
                {
                    _SendSessionStop();
                }

                EventsTracker.Close();
            }
        }
        public void Dispose()
        {
            if (EventsLogger != null)
            {
                EventsLogger.Dispose();
            }
        }

        public void SendCustomEvent(string eventName, object info = null)
        {
            if (!_analyticsEnabled)
            {
                return;
            }

            lock (_enableLock)
            {
                EventsLogger.AddCustomEvent(eventName);
            }
        }

        public void SetCustomVariable (CvNum cvNum, string value, string name = null)
        {
            if (!_analyticsEnabled)
            {
                return;
            }

            lock (_enableLock)
            {
                EventsLogger.Chunk.SetCustomVariable(cvNum, value, name);
            }
        }

        private string _GenerateSessionId()
        {
            // Whole seconds since the Unix epoch, with any fraction truncated by the cast.
            long elapsedSessionStart = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // The seconds are written as hex padded to at least 8 digits and the counter as hex
            // padded to at least 4. For example, 255 seconds with a counter of 5 gives
            // 000000ff0005.
            var sessionId = elapsedSessionStart.ToString("x8") + SettingsService.SessionTile.ToString("x4");
            // The counter is a ushort, so in the default unchecked context it wraps from 65535
            // back to 0.
            SettingsService.SessionTile += 1;
            return sessionId;
        }

        private void _SendSessionStop()
        {
            // Does nothing unless a session is running, and the timer stops here, so one session
            // never gets two stop events.
            if (_sessionTime.IsRunning)
            {
                _sessionTime.Stop();
                // Session length is in whole seconds by integer division, so 2,999 ms reports 2.
                var sessionStopAdditionalInfo = new WebEventAdditionalInfo("SessionStoped")
                {
                    SessionTime = _sessionTime.ElapsedMilliseconds / 1000
                };
                var sessionStop = WebEvent.Create(sessionStopAdditionalInfo, new WebEventSender("SessionStoped", GetType().ToString()));
                EventsLogger.AddBaseEvent(sessionStop);
            }
        }

        public void StartNewSession()
        {
            if (!_analyticsEnabled)
            {
                return;
            }

            lock (_enableLock)
            {
                // Any running session is stopped before the new id is set and the timer restarted.
                _SendSessionStop();
                EventsLogger.Chunk.SessionId = _GenerateSessionId();
                var sessionStart = WebEvent.Create(new WebEventAdditionalInfo("SessionStarted"), new WebEventSender("SessionStarted", GetType().ToString()));
                EventsLogger.AddBaseEvent(sessionStart);
                _sessionTime.Restart();
            }
        }

        public void Flush(int timeOutMiliseconds)
        {
            if (!_analyticsEnabled)
            {
                return;
            }

            // This runs outside the lock, so a flush can overlap event logging.
            EventsLogger.FlushEvents(timeOutMiliseconds);
        }
    }
}
