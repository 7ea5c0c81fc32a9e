/*
 * Wraps an inner IZBSessionAnalytics so that each public call runs through the shared
 * AlraLioFactory.Kernel task pool via RunSync, and is silently skipped once that pool reports a
 * failed task. The constructor subscribes to the pool's task-failure event and the logger's
 * server-side disable event, and either one unsubscribes both handlers and closes the wrapper.
 * Close shuts the inner object down, waits for outstanding pool tasks, and then disposes the inner
 * object and the pool itself. Enable must come before the other calls, which throw while analytics
 * is disabled.
 */
using System;
using System.Threading.Tasks;
using AlraLioCore;
using AlraLioCore.AnalyticsSettings;
using AlraLioCore.CrashReportManager;

namespace AlraLio
{
    internal sealed class AlraLio : IZBSessionAnalytics
    {
        private readonly IZBSessionAnalytics _analyticsInternal;

        /// <summary>
        /// False as soon as the shared pool has any failed task. Public methods then return without
        /// doing anything, before their argument checks run, so even bad arguments don't throw.
        /// </summary>
        private bool IsCoreValid
        {
            get
            {
                return !AlraLioFactory.Kernel.TaskPool.HasFailedTasks;
            }
        }

        public bool IsSessioned
        {
            get
            {
                return _analyticsInternal.IsSessioned;
            }
        }

        public bool AnalyticsEnabled
        {
            get
            {
                return ((IAnalyticsCore) _analyticsInternal).AnalyticsEnabled;
            }
        }

        internal AlraLio(IZBSessionAnalytics internalAnalytics)
        {
            _analyticsInternal = internalAnalytics;

            AlraLioFactory.Kernel.EventsLogger.AnalyticsDisabledOnServer += _OnAnalyticsDisabledOnServer;
            AlraLioFactory.Kernel.TaskPool.OnTaskFailed += _TaskPoolOnTaskFailed;
        }

        private void _TaskPoolOnTaskFailed(EventArgs eventArgs)
        {
            // Both handlers are removed so that neither event can start a second Close on this
            // instance.
            AlraLioFactory.Kernel.TaskPool.OnTaskFailed -= _TaskPoolOnTaskFailed;
            AlraLioFactory.Kernel.EventsLogger.AnalyticsDisabledOnServer -= _OnAnalyticsDisabledOnServer;

            Close();
        }

        private void _OnAnalyticsDisabledOnServer(EventArgs eventArgs)
        {
            AlraLioFactory.Kernel.TaskPool.OnTaskFailed -= _TaskPoolOnTaskFailed;
            AlraLioFactory.Kernel.EventsLogger.AnalyticsDisabledOnServer -= _OnAnalyticsDisabledOnServer;

            Close();
        }

        private void _ValidateEnabled()
        {
            if (!AnalyticsEnabled)
            {
                throw new InvalidOperationException("Analytics must be enabled before call this method");
            }
        }

        public void Enable<T>(string productKey, T application) where T : class
        {
            if (!IsCoreValid)
            {
                return;
            }

            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentException("Product key can't be null or empty");
            }

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // The inner Enable runs first and synchronously on the pool. Only after it returns are
            // stored crash reports sent, on a separate Task outside the pool.
            AlraLioFactory.Kernel.TaskPool.RunSync(() => _analyticsInternal.Enable(productKey, application));

            Task.Factory.StartNew(() =>
            {
                var crashReportManager = new CrashReportManager();
                crashReportManager.SendReportsToTracker();
            });
        }

        public void Close()
        {
            // With AlraLioInternal inside, its Close clears the enabled flag, so a repeated Close
            // returns here without touching the pool again.
            if (!AnalyticsEnabled)
            {
                return;
            }

            AlraLioFactory.Kernel.TaskPool.OnTaskFailed -= _TaskPoolOnTaskFailed;
            AlraLioFactory.Kernel.EventsLogger.AnalyticsDisabledOnServer -= _OnAnalyticsDisabledOnServer;
            AlraLioFactory.Kernel.TaskPool.RunSync(_analyticsInternal.Close);
            // Waiting here lets queued pool work finish before the inner object and its events
            // logger are disposed on the next line.
            AlraLioFactory.Kernel.TaskPool.WaitAllTasks();

            AlraLioFactory.Kernel.TaskPool.RunSync(((IDisposable) this).Dispose);
            // Failures while disposing the pool are written to a crash report file instead of
            // reaching the caller.
            try
            {
                var taskPool = AlraLioFactory.Kernel.TaskPool as IDisposable;
                if (taskPool != null)
                {
                    taskPool.Dispose();
                }
            }
            catch (Exception e)
            {
                var crashReportManager = new CrashReportManager();
                crashReportManager.SaveReportFile(e);
            }
        }

        void IDisposable.Dispose()
        {
            _analyticsInternal.Dispose();
        }

        public void SendCustomEvent(string eventName, object info = null)
        {
            if (!IsCoreValid)
            {
                return;
            }

            _ValidateEnabled();
            AlraLioFactory.Kernel.TaskPool.RunSync(() => _analyticsInternal.SendCustomEvent(eventName, info));
        }

        public void SetCustomVariable(CvNum cvNum, string value, string name = null)
        {
            if (!IsCoreValid)
            {
                return;
            }

            // This check comes before the enabled check, so an empty value throws even while
            // analytics is disabled.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value");
            }

            _ValidateEnabled();
            AlraLioFactory.Kernel.TaskPool.RunSync(() => _analyticsInternal.SetCustomVariable(cvNum, value, name));
        }

        public void StartNewSession()
        {
            if (!IsCoreValid)
            {
                return;
            }

            _ValidateEnabled();
            AlraLioFactory.Kernel.TaskPool.RunSync(_analyticsInternal.StartNewSession);
        }

        public void Flush(int timeOutMiliseconds)
        {
            if (!IsCoreValid)
            {
                return;
            }

            _ValidateEnabled();
            AlraLioFactory.Kernel.TaskPool.RunSync(() => _analyticsInternal.Flush(timeOutMiliseconds));
        }
    }
}
