/*
 * Builds and caches the object graph behind the library in one static Kernel instance: the task
 * pool, the events logger, the inner analytics object and the public AlraLio wrapper. Each lazy
 * getter creates its dependency on first read, so they come into being in that order: pool, then
 * logger, then inner object, then wrapper. Create and CreateSessioned store flush and settings
 * values in SettingsManager on every call. Both then return the same cached wrapper, or null if
 * construction throws.
 */
using AlraLioCore;
using AlraLioCore.AnalyticsSettings;
using AlraLioCore.CrashReportManager;
using System;

namespace AlraLio
{
    public class AlraLioFactory
    {
        private IZBSessionAnalytics _analyticsInternal;
        private AlraLio _analytics;

        private ITaskPool _taskPool;
        private IEventsLogger _eventsLogger;

        internal IZBSessionAnalytics AnalyticsInternal
        {
            get
            {
                // The setter lets another implementation replace this one. It has to be set before
                // Analytics is first read, because the wrapper keeps the instance it was built
                // with.
                return _analyticsInternal ?? (_analyticsInternal = new AlraLioInternal()
                {
                    AppVersion = new WPFAppVersion(),
                    MachineGuidService = new Helpers.MachineGuidService(),
                    EventsLogger = EventsLogger,
                    EventsTracker = new WPFEventsTracker()
                    {
                        EventsLogger = EventsLogger,
                        TaskPool = EventsLogger.TaskPool,
                        ControlsIdInitializer = new ControlsIdInitializer()
                    },
                    SettingsService = new SettingsService()
                });
            }
            set
            {
                _analyticsInternal = value;
            }
        }

        internal AlraLio Analytics
        {
            get
            {
                return _analytics ?? (_analytics = new AlraLio(AnalyticsInternal));
            }
        }

        internal ITaskPool TaskPool
        {
            get
            {
                return _taskPool ?? (_taskPool = new TaskPool());
            }
            set
            {
                _taskPool = value;
            }
        }

        internal IEventsLogger EventsLogger
        {
            get
            {
                // Reading this getter also creates the task pool if none exists yet, so a logger
                // built here uses the kernel's current pool.
                return _eventsLogger ?? (_eventsLogger = CoreConfigModule.GetEventsLogger(TaskPool));
            }
            set
            {
                _eventsLogger = value;
            }
        }

        internal static AlraLioFactory Kernel
        {
            get;
            set;
        }

        static AlraLioFactory()
        {
            // Built once by the static constructor. The private constructor keeps code outside
            // this class from creating its own instances.
            Kernel = new AlraLioFactory();
        }

        private AlraLioFactory()
        {
        }

        public static IAlraLio Create(bool flushOnClose = false, int timeOutMiliseconds = -1, bool isPrimaryProcess = true, AnalyticsSettings settings = null)
        {
            return _InternalCreateAnalytics(flushOnClose, timeOutMiliseconds, isPrimaryProcess, settings);
        }

        public static IZBSessionAnalytics CreateSessioned(bool flushOnClose = false, int timeOutMiliseconds = -1, bool isPrimaryProcess = true, AnalyticsSettings settings = null)
        {
            var analytics = _InternalCreateAnalytics(flushOnClose, timeOutMiliseconds, isPrimaryProcess, settings);
            // The sessioned flag is set only when construction succeeded and the inner object is
            // an AlraLioInternal. The flag stays on the shared instance, so a later plain Create
            // also returns a sessioned wrapper.
            if (analytics != null && Kernel.AnalyticsInternal is AlraLioInternal analyticsInternal)
            {
                analyticsInternal.IsSessioned = true;
            }
            return analytics;
        }

        private static AlraLio _InternalCreateAnalytics(bool flushOnClose, int timeOutMiliseconds, bool isPrimaryProcess, AnalyticsSettings settings)
        {
            try
            {
                SettingsManager.FlushTimeout = timeOutMiliseconds;
                SettingsManager.FlushOnClose = flushOnClose;
                SettingsManager.Settings = settings;
                
                // A secondary process gets settings with BaseEventsOn turned off, and default
                // settings are created first when none were passed.
                if (!isPrimaryProcess)
                {
                    if (SettingsManager.Settings == null)
                    {
                        SettingsManager.Settings = new AnalyticsSettings();
                    }
                    SettingsManager.Settings.BaseEventsOn = false;
                }

                return Kernel.Analytics;
            }
            catch (Exception e)
            {
                var crashReportManager = new CrashReportManager();
                crashReportManager.SaveReportFile(e);

                return null;
            }
        }
    }
}
