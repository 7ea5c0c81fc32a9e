/*
 * Queues analytics events and hands them in batches to a cache worker for sending. Events appended
 * before start-up completes are parked in a separate cache. When the record-mode configuration
 * reports that it is initialized and hardware info has been collected, those events move into the
 * chunk cache and a 5-second flush timer starts. A batch is flushed when the cache reports a full
 * request, on each timer tick, and on Stop. One static lock shared by all instances orders
 * appends, flushes, start-up and shutdown. CacheWorker, CoreSettings, TaskPool and
 * KnownSendersConfig must be assigned before StartLogging.
 */
using System;
using System.Threading;
using AlraLioCore.WebEvent;
using AlraLioCore.Helpers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using AlraLioCore.AnalyticsSettings;

namespace AlraLioCore
{
    /// <summary>
    /// Events logger
    /// </summary>
    internal class EventsLogger : IEventsLogger, IDisposable
    {
        /// <summary>
        /// The events lock object
        /// </summary>
        protected static readonly object EventsLock = new object();

        /// <summary>
        /// Created dormant in the constructor, started by _StartTrackingSendByTimeout, and disposed
        /// and set to null by Stop.
        /// </summary>
        private Timer _sendEventsTimer;
        private IRecordModeConfig _recordModeConfig;

        /// <summary>
        /// Indicates that logging is stopped.
        /// </summary>
        protected internal volatile bool IsStoped;


        /// <summary>
        /// Indicates that sending of events should start if adding new event
        /// </summary>
        internal bool StartSendByTimeoutTimer { get; set; }

        /// <summary>
        /// Set after hardware and system information collection finished.
        /// </summary>
        internal ManualResetEvent SysInfoCollectedEvent { get; set; }

        /// <summary>
        /// Indicates that events logger finished to Start process.
        /// </summary>
        public bool ReadyForSending { get; internal set; }

        /// <summary>
        /// Chunk factory.
        /// </summary>
        public IChunkFactory ChunkFactory { get; set; }

        /// <summary>
        /// Record mode config.
        /// </summary>
        public IRecordModeConfig RecordModeConfig
        {
            get { return _recordModeConfig; }
            set
            {
                // Moves the initialization handler from the old config to the new one, so only one
                // config drives start-up. The new value must not be null.
                if (_recordModeConfig != null)
                {
                    _recordModeConfig.RecordModeInitialized -= _OnRecordModeInitialized;
                }
                _recordModeConfig = value;
                _recordModeConfig.RecordModeInitialized += _OnRecordModeInitialized;
            }
        }

        /// <summary>
        /// Stores and reads local cache data. Sends cached data.
        /// </summary>
        public ICacheWorker CacheWorker { get; set; }

        /// <summary>
        /// Saves and reads initial parameters.
        /// </summary>
        public ICoreSettings CoreSettings { get; set; }

        /// <summary>
        /// Chunk system info service.
        /// </summary>
        public IChunkSystemInfoService ChunkSystemInfoService { get; set; }

        /// <summary>
        /// Known sender config.
        /// </summary>
        public IKnownSendersConfig KnownSendersConfig { get; set; }

        /// <summary>
        /// Task pool.
        /// </summary>
        public ITaskPool TaskPool { get; set; }

        /// <summary>
        /// Indicates if SDK have got the flag 
        /// from server, that analytics is disabled.
        /// </summary>
        public event Action<EventArgs> AnalyticsDisabledOnServer;

        public EventsLogger()
        {
            // Both the due time and the period are Infinite, so no callback runs until
            // _StartTrackingSendByTimeout.
            _sendEventsTimer = new Timer(SendEventsOnTimer, this, Timeout.Infinite, Timeout.Infinite);

            RecordModeConfig = new RecordModeConfig();

            ChunkFactory = new ChunkFactory();

            StartSendByTimeoutTimer = true;

            // Set until StartLogging starts the hardware info task, so a logger that never started
            // can still be stopped.
            SysInfoCollectedEvent = new ManualResetEvent(true);
        }

        #region IEventsLogger implementation

        /// <summary>
        /// Handles RecordModeInitialized event of _recordModeConfig
        /// </summary>
        /// <param name="o"></param>
        private void _OnRecordModeInitialized(object o)
        {
            // Detaches the handler so start-up runs once per subscription, and reports an SDK
            // disabled by the server to subscribers.
            TaskPool.RunSync(() =>
                                 {
                                     RecordModeConfig.RecordModeInitialized -= _OnRecordModeInitialized;
                                     if (RecordModeConfig.DisableSdk && AnalyticsDisabledOnServer != null)
                                     {
                                         AnalyticsDisabledOnServer(EventArgs.Empty);
                                     }
                                 });


            // A disabled SDK never sets ReadyForSending, so later events stay parked in the
            // no-chunk cache.
            if (RecordModeConfig.DisableSdk)
            {
                return;

            }
            
            if (IsStoped)
            {
                return;
            }

            // Blocks until the hardware-info task sets the event, so the chunk carries hardware
            // info before anything is sent. IsStoped is checked again because Stop can run during
            // the wait.
            SysInfoCollectedEvent.WaitOne();

            if (IsStoped)
            {
                return;
            }

            CacheWorker.SendSavedData();

            // Under the lock, events parked while not ready are moved into the chunk cache and
            // ReadyForSending is flipped. Appenders wait on the same lock, so no event is parked
            // after this drain. Stop takes the same lock, so a stopped logger starts nothing here.
            lock (EventsLock)
            {
                if (IsStoped)
                {
                    return;
                }

                CacheWorker.SendEventTaskQueue.Start();

                CacheWorker.Chunk = Chunk;
                ReadyForSending = true;

                var noChunkEvents = new Dictionary<string, WebEvent.WebEvent>();
                CacheWorker.GetSavedWebEvents(ref noChunkEvents);

                // Each parked event goes through _AddEventToChache, so a full request can be
                // flushed during the drain. The event is then removed from the parked cache.
                foreach (var key in noChunkEvents.Keys)
                {
                    _AddEventToChache(noChunkEvents[key]);
                    CacheWorker.DeleteFromNoChunkCache(key);
                }

                if (StartSendByTimeoutTimer)
                {
                    _StartTrackingSendByTimeout();
                }
            }
        }

        public virtual string PreviousEventId
        {
            // The previous id lives in CoreSettings rather than in a field of this logger.
            get { return CoreSettings.PreviousEventId; }
            set { CoreSettings.PreviousEventId = value; }
        }

        /// <summary>
        /// Appends the event to request.
        /// </summary>
        /// <param name="webEvent">The <see cref="WebEvent"/>.</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public virtual void AppendEventToRequest(WebEvent.WebEvent webEvent)
        {
            // Linking under the lock makes the id chain follow append order. If the stored id is X
            // and events A then B are appended, A gets X, B gets A's id, and B's id is stored.
            lock(EventsLock)
            {
                webEvent.PreviousEventId = PreviousEventId;

                PreviousEventId = webEvent.Id;

                if (ReadyForSending)
                {
                    _AddEventToChache(webEvent);
                }
                else
                {
                    CacheWorker.AddNoChunkEventToCache(webEvent);
                }
            }
        }

        /// <summary>
        /// The caller must hold EventsLock, and every call site in this class does.
        /// </summary>
        private void _AddEventToChache(WebEvent.WebEvent webEvent)
        {
            CacheWorker.AddEventToCache(webEvent);

            if (CacheWorker.IsRequestReadyForSend)
            {
                NotifySendEventsRequest();
            }
        }

        /// <summary>
        /// Sends the event request.
        /// </summary>
        public virtual void NotifySendEventsRequest()
        {
            // An empty cache is left alone, so EventsCount and the queue never see an empty batch.
            if (CacheWorker.EventsInCache == 0)
            {
                return;
            }

            // EventsCount totals the events handed to the send queue, not the events confirmed as
            // sent.
            EventsCount += CacheWorker.EventsInCache;

            CacheWorker.FlushEventsToQueue();

            CacheWorker.Chunk = Chunk;
        }

        /// <summary>
        /// Sends the events on timer.
        /// </summary>
        /// <param name="state">The state.</param>
        private static void SendEventsOnTimer(object state)
        {
            // The static callback gets its logger from the state passed when the timer was
            // created.
            var logger = state as EventsLogger;

            if (logger == null)
            {
                return;
            }

            // The timer is paused while sending so callbacks do not overlap. Stop disposes it
            // under the same lock, so a callback that runs late does nothing.
            lock (EventsLock)
            {
                if (!logger.IsStoped)
                {
                    logger._sendEventsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    logger.NotifySendEventsRequest();
                    logger._sendEventsTimer.Change(5000, 5000);
                }
            }
        }

        /// <summary>
        /// Gets Chunk for event.
        /// </summary>
        public WebEventChunk Chunk { get; set; }

        /// <summary>
        /// Gets the event count.
        /// </summary>
        public long EventsCount { get; private set; }

        /// <summary>
        /// Indicates that SDK can take screenshot.
        /// </summary>
        public bool CanSendScreenshot
        {
            get
            {
                return CacheWorker.CanSendScreenShot;
            }
        }

        /// <summary>
        /// Starts the logging.
        /// </summary>
        /// <param name="initData">initialization data.</param>
        public virtual void StartLogging(EventsLoggerInitData initData)
        {
            // IsStoped is cleared and the event reset before any task starts, so a Stop from now
            // on waits for the hardware-info task.
            IsStoped = false;
            SysInfoCollectedEvent.Reset();

            lock (EventsLock)
            {
                // CallUpgrade is cleared after Upgrade, so the upgrade runs once until something
                // sets the flag again.
                if (CoreSettings.CallUpgrade)
                {
                    CoreSettings.Upgrade();
                    CoreSettings.CallUpgrade = false;
                }

                CoreSettings.LaunchCount += 1;

                ChunkSystemInfoService = initData.ChunkSystemInfoService;

                CacheWorker.Storage.CreateStorageIfNotExists();
                CacheWorker.NoChunkStorage.CreateStorageIfNotExists();
                CacheWorker.InitializeStorage(initData.SyncObject);

                Chunk = ChunkFactory.Create(initData.AppVersion.ToString(), 
                    initData.AppVersion.Build.ToString("G"), 
                    ChunkSystemInfoService);
            }

            // This task sets SysInfoCollectedEvent on both of its return paths, including when
            // Stop came first, so the waits in Stop and _OnRecordModeInitialized end.
            TaskPool.RunAsync(new ThreadStart(() =>
                                                  {
                                                      if (IsStoped)
                                                      {
                                                          SysInfoCollectedEvent.Set();
                                                          return;
                                                      }
                                                      CollectChunkSystemInfo();
                                                      SysInfoCollectedEvent.Set();
                                                  }), true, ThreadPriority.Normal);

            TaskPool.RunAsync(new ThreadStart(() =>
                                                  {
                                                      KnownSendersConfig.InitializeEventsIds();
                                                      RecordModeConfig.Initialize();

                                                      if (string.IsNullOrEmpty(CoreSettings.ProductOldVersionString))
                                                      {
                                                          CoreSettings.ProductOldVersionString = initData.AppVersion.ToString();
                                                          return;
                                                      }

                                                      var oldVersion = new Version(CoreSettings.ProductOldVersionString);

                                                      //detected product version updated
                                                      if (initData.AppVersion > oldVersion)
                                                      {
                                                          CoreSettings.ProductOldVersionString = 
                                                              initData.AppVersion.ToString();
                                                          // The new version is stored before this check, so an
                                                          // update event skipped by settings is not raised on
                                                          // the next launch. Without loaded settings the event
                                                          // is always sent.
                                                          if (SettingsManager.Settings != null)
                                                          {
                                                              if (!SettingsManager.Settings.BaseEventsOn
                                                                  || (SettingsManager.Settings.BaseEventsSettings != null
                                                                      && !SettingsManager.Settings.BaseEventsSettings.UpdatedEventOn))
                                                              {
                                                                  return;
                                                              }
                                                          }

                                                          var additionalInfoApplicationUpdated =
                                                              new WebEventAdditionalInfo(
                                                                  "ApplicationDidUpdated")
                                                                  {
                                                                      NewProductVersion = initData.AppVersion.ToString(),
                                                                      OldProductVersion = oldVersion.ToString(),
                                                                      NewProductBuildNumber = initData.AppVersion.Build.ToString("G"),
                                                                      OldProductBuildNumber = oldVersion.Build.ToString("G")
                                                                  };
                                                          var webEventBaseAppUpdated = WebEvent.WebEvent.Create(additionalInfoApplicationUpdated,
                                                                                                     new WebEventSender(
                                                                                                         "ApplicationDidUpdated",
                                                                                                         GetType().ToString()));
                                                          // Goes through the virtual AddBaseEvent, so a
                                                          // subclass's filters apply to this event too.
                                                          AddBaseEvent(webEventBaseAppUpdated);
                                                      }
                                                  }), true, ThreadPriority.Normal);
        }


        /// <summary>
        /// Collects the device, OS, system, base info.
        /// </summary>
        protected virtual void CollectChunkSystemInfo()
        {
            // Null settings count as hardware info switched on.
            if (SettingsManager.Settings != null && !SettingsManager.Settings.HardwareInfoOn)
            {
                return;
            }

            // Read outside EventsLock so appenders do not wait on it. Only the assignment to Chunk
            // is locked.
            ChunkHardwareInfo hardwareInfo = ChunkSystemInfoService.ChunkHardwareInfo;

            lock (EventsLock)
            {
                Chunk.HardwareInfo = hardwareInfo;
            }
        }

        /// <summary>
        /// Starts tracking, 
        /// which raises sending of event by timeout.
        /// </summary>
        private void _StartTrackingSendByTimeout()
        {
            // The first tick comes after 5000 ms, then one every 5000 ms.
            _sendEventsTimer.Change(5000, 5000);
        }

        /// <summary>
        /// Adds the base event.
        /// </summary>
        /// <param name="baseEvent">The base event.</param>
        public virtual void AddBaseEvent(WebEvent.WebEvent baseEvent)
        {
            if (IsStoped)
            {
                return;
            }

            AppendEventToRequest(baseEvent);
        }

        /// <summary>
        /// Adds the system event.
        /// </summary>
        /// <param name="sysEvent">The sys event.</param>
        public virtual void AddSystemEvent(WebEvent.WebEvent sysEvent)
        {
            if (IsStoped)
            {
                return;
            }

            // The screenshot upload runs in the background, and its web errors are ignored. The
            // event is appended at once whether or not the upload succeeds. The upload URL is the
            // configured prefix followed by the screenshot file name.
            if (CanSendScreenshot && sysEvent.AdditionalInfo.Screenshot != null)
            {
                TaskPool.RunAsync(() =>
                                      {
                                          try
                                          {
                                              CacheWorker.HttpWebHelper.PutData(RecordModeConfig.EventsScreenshotsUrl +
                                                                                sysEvent.AdditionalInfo.Screenshot.
                                                                                    ScreenshotFileName,
                                                                                sysEvent.AdditionalInfo.Screenshot.Data);
                                          }
                                          catch (WebException)
                                          {
                                          }
                                      }, false, ThreadPriority.Normal);
            }

            AppendEventToRequest(sysEvent);
        }

        /// <summary>
        /// Adds the custom event.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        public virtual void AddCustomEvent(string eventName)
        {
            if (IsStoped)
            {
                return;
            }

            // Null settings allow custom events.
            if (SettingsManager.Settings != null && !SettingsManager.Settings.CustomEventsOn)
            {
                return;
            }

            var additionalInfo = new WebEventAdditionalInfo(eventName);
            var sender = new WebEventSender("CustomEvent", GetType().ToString());

            AppendEventToRequest(WebEvent.WebEvent.Create(additionalInfo, sender));
        }

        /// <summary>
        /// Flushes the events.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        public void FlushEvents(int timeout)
        {
            if (IsStoped)
            {
                return;
            }

            // Holding the lock while waiting keeps appenders and timer ticks blocked until the
            // queued tasks finish or the timeout passes.
            lock (EventsLock)
            {
                CacheWorker.SendEventTaskQueue.WaitTasks(timeout);
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            if (IsStoped)
            {
                return;
            }

            // Set before taking the lock, so start-up code and timer callbacks that acquire the
            // lock next see the stop.
            IsStoped = true;

            lock (EventsLock)
            {
                // The timer goes first so no tick runs after the final flush. FlushOnClose decides
                // whether to wait up to FlushTimeout for queued sends before the queue is stopped.
                _StopEventsTimer();
                NotifySendEventsRequest();

                if (SettingsManager.FlushOnClose)
                {
                    CacheWorker.SendEventTaskQueue.WaitTasks(SettingsManager.FlushTimeout);
                }

                CacheWorker.SendEventTaskQueue.Stop();
            }

            // Stop returns only after the hardware-info task has set the event.
            if (!SysInfoCollectedEvent.WaitOne(0))
            {
                SysInfoCollectedEvent.WaitOne();
            }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Afterwards the wait handle is closed and the cache disposed, so the logger must not
            // be started or used again.
            Stop();
            SysInfoCollectedEvent.Close();
            lock (EventsLock)
            {
                CacheWorker.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Stops the events timer.
        /// </summary>
        private void _StopEventsTimer()
        {
            // Once the timer is disposed and set to null, further calls do nothing.
            if (_sendEventsTimer != null)
            {
                _sendEventsTimer.Dispose();
                _sendEventsTimer = null;
            }
        }
    }
}
