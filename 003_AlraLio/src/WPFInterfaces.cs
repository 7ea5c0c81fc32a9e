/*
 * Defines the contracts the AlraLio analytics objects are built from: application version lookup,
 * the public analytics interfaces, the settings store, and the WPF events tracker with its
 * control-id helper.
 */
using System.Windows;
using AlraLioCore;

namespace AlraLio
{
    public interface IAppVersion
    {
        System.Version GetVersion<T>(T application) where T : class;
    }

    /// <summary>
    /// What the host application holds: AlraLioFactory.Create hands it out.
    /// </summary>
    public interface IAlraLio : IAnalyticsCore
    {
    }

    /// <summary>
    /// Combines the public interface with session control and IDisposable. IsSessioned reports
    /// whether session stop events are sent on close.
    /// </summary>
    public interface IZBSessionAnalytics : IAlraLio, IAnalyticsCore, System.IDisposable, ISessionAnalyticsCore
    {
        bool IsSessioned { get; }
    }

    internal interface ISettingsService
    {
        bool FirstLaunch { get; set; }
        bool CallUpgrade { get; set; }

        /// <summary>
        /// Counter appended to each generated session id and incremented after each one.
        /// </summary>
        ushort SessionTile { get; set; }

        void Upgrade();
    }

    internal interface IEventsTracker
    {
        AlraLioCore.ITaskPool TaskPool { get; set; }

        AlraLioCore.IEventsLogger EventsLogger { get; set; }

        IControlsIdInitializer ControlsIdInitializer { get; set; }

        void Startup<T>(T application) where T : class;

        void Close();
        
        void SubscribeToSystemEvents<T>(T window) where T : class;
        
        void UnsubscribeFromSystemEvents<T>(T window) where T : class;
    }

    internal interface IControlsIdInitializer
    {
        void SetControlsIdsOnStart(Window window);
        void AppendControlsIds(DependencyObject child);
        void AppendSenderString(DependencyObject child);
    }
}
