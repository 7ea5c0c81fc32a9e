/*
 * Tracks a WPF Application's lifecycle and user interaction and turns them into WebEvent records
 * handed to an IEventsLogger. Startup attaches Activated, Deactivated and Exit handlers, as the
 * settings allow, and logs a launch or first-launch event. The first activation that has a main
 * window installs a LocalWindowsHook. Its WindowHooked and WindowUnhooked callbacks add or remove
 * routed-event handlers on each window, and those handlers turn clicks, text-box focus changes,
 * list and tree selections and hot keys into system events, most with a control id and, when the
 * logger allows, a screenshot. Subscription work is queued on the application's Dispatcher and
 * wrapped in TaskPool.RunSync, and the main-window title and type are shared under a lock. Close
 * undoes the subscriptions, logs an exit event with uptime figures and stops the logger; Startup
 * must run first, since the other paths use the Application it stores.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;

using AlraLio.Helpers;
using AlraLioCore;
using AlraLioCore.WebEvent;
using AlraLioCore.Helpers;

namespace AlraLio
{
	/// <summary>
	/// Implements IEventsTracker for WPF; the three injected properties must be set before Startup,
	/// because Startup logs through EventsLogger and its queued work calls TaskPool.
	/// </summary>
	internal sealed class WPFEventsTracker : IEventsTracker
	{
		private const int SecsPerMilisecs = 1000;

		public ITaskPool TaskPool { get; set; }
		public IEventsLogger EventsLogger { get; set; }
		public IControlsIdInitializer ControlsIdInitializer { get; set; }

		/// <summary>
		/// Runs from Startup until Close; its elapsed time feeds the uptime figures of the exit
		/// event.
		/// </summary>
		private readonly Stopwatch _appUpTime = new Stopwatch();
		/// <summary>
		/// Measures the current active period: started on activation, then stopped, read and reset
		/// on each deactivation, and stopped in Close.
		/// </summary>
		private readonly Stopwatch _appActiveStateTime = new Stopwatch();

		private readonly LocalWindowsHook _windowsHook = new LocalWindowsHook();
		/// <summary>
		/// Guards the main-window strings, which queued dispatcher work writes and _CreateBaseEvent
		/// reads whenever a base event is built.
		/// </summary>
		private readonly object _mainWindowInfoLock = new object();

		/// <summary>
		/// Set once by Startup; every dispatcher call and event subscription below goes through it.
		/// </summary>
		private Application _application;

		private string MainWindowLogicalTree
		{
			get { lock (_mainWindowInfoLock) return _mainWindowLogicalTree; }
			set { lock (_mainWindowInfoLock) _mainWindowLogicalTree = value; }
		}
		private string _mainWindowLogicalTree;

		private string MainWindowTitle
		{
			get { lock (_mainWindowInfoLock) return _mainWindowTitle; }
			set { lock (_mainWindowInfoLock) _mainWindowTitle = value; }
		}
		private string _mainWindowTitle;

		/// <summary>
		/// Set by the first Close so later calls return at once; volatile so the write is seen
		/// across threads.
		/// </summary>
		private volatile bool _isClosed;

		public void Startup<T>(T application)  where T : class
		{
			// Only a System.Windows.Application is accepted; its Dispatcher runs all the queued
			// subscription work.
			_application = application as Application;
			if (_application == null)
				throw new ArgumentException("source is not Application type");

			_appUpTime.Start();
			// The one-shot activation handler is attached through the dispatcher queue; it is
			// queued before the base-event subscription at the same priority, so it is attached
			// first.
			_application.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventsDelegate(() => TaskPool.RunSync(() => { _application.Activated += _OnActivatedSubscribeToSystemEvents; })));

			_SubscribeToBaseEvents(_application);
			// Until the first activation reads the main window, the logical-tree name is the
			// application type.
			MainWindowLogicalTree = _application.GetType().FullName;


			// The first-launch flag is cleared before the BaseEventsOn check, so it is used up
			// even when base events are off and no startup event is logged.
			bool isFirstLaunch = false;
			var launchEventOn = true;
			var settingsService = new SettingsService();
			if (settingsService.FirstLaunch)
			{
				settingsService.FirstLaunch = false;
				isFirstLaunch = true;
			}
			// With no settings the launch event is sent; with settings but no BaseEventsSettings,
			// only BaseEventsOn decides.
			if (SettingsManager.Settings != null)
			{
				if (!SettingsManager.Settings.BaseEventsOn)
					return;
				// A first launch is gated by InstallEventOn, any later launch by LaunchEventOn.
				if (SettingsManager.Settings.BaseEventsSettings != null)
					launchEventOn = isFirstLaunch ? SettingsManager.Settings.BaseEventsSettings.InstallEventOn : SettingsManager.Settings.BaseEventsSettings.LaunchEventOn;
			}
			// The additional-info name tells a first launch apart from a later one.
			if (launchEventOn)
				EventsLogger.AddBaseEvent(_CreateBaseEvent("Startup", new WebEventAdditionalInfo(isFirstLaunch ? "ApplicationDidFinishFirstLaunching" : "ApplicationDidFinishLaunching")));
		}

		public void Close()
		{
			// Repeated calls return here without sending a second exit event.
			if (_isClosed) return;
			_isClosed = true;
			
			// The unsubscription is queued on the dispatcher, so it takes effect after this method
			// returns, while the close event below is logged at once.
			_UnsbscribeFromBaseEvents();
			_UnhookMainWindow();
			// The active-period timer is stopped but not read here; only uptime goes into the exit
			// event.
			if (_appActiveStateTime.IsRunning) _appActiveStateTime.Stop();
			_appUpTime.Stop();
			// Uptime is stopped first so the exit event reports the final elapsed time.
			_SendCloseEvent();

			// The logger is stopped last, after the exit event has been added.
			EventsLogger.Stop();
		}

		/// <summary>
		/// Argument checks run on the caller's thread and throw at once; the handler wiring itself
		/// is queued on the dispatcher.
		/// </summary>
		public void SubscribeToSystemEvents<T>(T window)  where T : class
		{
			if (window == null)
				throw new ArgumentNullException("window");
			if (!(window is Window))
				throw new ArgumentException("source is not Window type");

			_application.Dispatcher.BeginInvoke(
				DispatcherPriority.Normal,
				new EventsDelegate(delegate
				{
					TaskPool.RunSync(() =>
					{
						if (window is Window)
						{
							// Control ids are assigned before any handler is attached, so the
							// first events from this window already find ids.
							ControlsIdInitializer.SetControlsIdsOnStart(window as Window);
							var wnd = (window as Window);
							// Handlers on the window receive these routed events as they bubble up
							// from any descendant, with sender being the window and OriginalSource
							// the control; every handler below relies on that.
							wnd.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(_ButtonClickHandler));
							wnd.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(_GotFocusHandler));
							wnd.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(_LostFocusHandler));
							wnd.AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler(_SelectionChangedHandler));
							wnd.AddHandler(TreeView.SelectedItemChangedEvent, new RoutedEventHandler(_TreeViewSelectionChangedHandler));
							wnd.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(_MenuItemClickHandler));
							wnd.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(_HyperlinkClickHandler));
						}
					});
				}));
		}

		/// <summary>
		/// Mirrors SubscribeToSystemEvents; the fresh delegates still remove the earlier ones,
		/// since delegates to the same instance method on the same object compare equal.
		/// </summary>
		public void UnsubscribeFromSystemEvents<T>(T window) where T : class
		{
			if (window == null)
				throw new ArgumentNullException("window");
			if (!(window is Window))
				throw new ArgumentException("source is not Window type");

			_application.Dispatcher.BeginInvoke(
				DispatcherPriority.Normal,
				new EventsDelegate(delegate
				{
					TaskPool.RunSync(() =>
					{
						if (window is Window)
						{
							(window as Window).RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(_ButtonClickHandler));
							(window as Window).RemoveHandler(UIElement.GotFocusEvent, new RoutedEventHandler(_GotFocusHandler));
							(window as Window).RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(_LostFocusHandler));
							(window as Window).RemoveHandler(Selector.SelectionChangedEvent, new RoutedEventHandler(_SelectionChangedHandler));
							(window as Window).RemoveHandler(TreeView.SelectedItemChangedEvent, new RoutedEventHandler(_TreeViewSelectionChangedHandler));
							(window as Window).RemoveHandler(MenuItem.ClickEvent, new RoutedEventHandler(_MenuItemClickHandler));
							(window as Window).RemoveHandler(Hyperlink.ClickEvent, new RoutedEventHandler(_HyperlinkClickHandler));
						}
					});
				}));
		}

		/// <summary>
		/// With settings present and BaseEventsOn false nothing is attached; with no settings, or
		/// no BaseEventsSettings, all three application handlers are attached.
		/// </summary>
		private void _SubscribeToBaseEvents<T>(T source) where T : class
		{
			if (SettingsManager.Settings != null && (!SettingsManager.Settings.BaseEventsOn))
				return;
			if (source == null)
				throw new ArgumentNullException("source");

			// Queued on the dispatcher, so the handlers are attached only after Startup returns.
			_application.Dispatcher.BeginInvoke(
				DispatcherPriority.Normal,
				new EventsDelegate(() =>
				{
					TaskPool.RunSync(() =>
					{
						if (SettingsManager.Settings != null && SettingsManager.Settings.BaseEventsSettings != null)
						{
							if (SettingsManager.Settings.BaseEventsSettings.FocusEventOn)
								_application.Activated += _CurrentOnActivated;
							if (SettingsManager.Settings.BaseEventsSettings.UnfocusEventOn)
								_application.Deactivated += _CurrentOnDeactivated;
							if (SettingsManager.Settings.BaseEventsSettings.CloseEventOn)
								_application.Exit += _ApplicationOnExit;
						}
						else
						{
							_application.Activated += _CurrentOnActivated;
							_application.Deactivated += _CurrentOnDeactivated;
							_application.Exit += _ApplicationOnExit;
						}
					});
				})
				);
		}

		/// <summary>
		/// Uses the same settings checks as _SubscribeToBaseEvents, so it detaches the same
		/// handlers as long as the settings have not changed in between.
		/// </summary>
		private void _UnsbscribeFromBaseEvents()
		{
			if (SettingsManager.Settings != null && !SettingsManager.Settings.BaseEventsOn)
				return;
			// Reached when Close runs before Startup has stored an Application and base events are
			// not switched off.
			if (_application == null)
				throw new InvalidOperationException("base events source == null");

			_application.Dispatcher.BeginInvoke
				(
					DispatcherPriority.Normal,
					new EventsDelegate(() =>
						{
							TaskPool.RunSync(() =>
							{
								if (SettingsManager.Settings != null && SettingsManager.Settings.BaseEventsSettings != null)
								{
									if (SettingsManager.Settings.BaseEventsSettings.FocusEventOn)
										_application.Activated -= _CurrentOnActivated;
									if (SettingsManager.Settings.BaseEventsSettings.UnfocusEventOn)
										_application.Deactivated -= _CurrentOnDeactivated;
									if (SettingsManager.Settings.BaseEventsSettings.CloseEventOn)
										_application.Exit -= _ApplicationOnExit;
								}
								else
								{
									_application.Activated -= _CurrentOnActivated;
									_application.Deactivated -= _CurrentOnDeactivated;
									_application.Exit -= _ApplicationOnExit;
								}
							});
						})
				);
		}

		/// <summary>
		/// Base events name the application type as sender and carry the last known main-window
		/// title, which stays null until the first activation has read it.
		/// </summary>
		private WebEvent _CreateBaseEvent(string senderEventName, WebEventAdditionalInfo additionalInfo)
		{
			return AlraLioCore.WebEvent.WebEvent.Create(additionalInfo, new WebEventSender(senderEventName, _application.GetType().FullName, MainWindowTitle) { HandlerType = GetType().ToString(), OwnerType = _application.GetType().ToString() });
		}

		/// <summary>
		/// The exit event is skipped when base events are off or CloseEventOn is false; with no
		/// settings it is sent.
		/// </summary>
		private void _SendCloseEvent()
		{
			if (SettingsManager.Settings != null)
			{
				if (!SettingsManager.Settings.BaseEventsOn)
					return;
				if (SettingsManager.Settings.BaseEventsSettings != null && !SettingsManager.Settings.BaseEventsSettings.CloseEventOn)
					return;
			}

			// AppUptime is whole seconds and EventsPerUptimeTime is events per second, truncated:
			// 120 events over 60000 ms give an uptime of 60 and a rate of 120 * 1000 / 60000 = 2.
			var webEvent = _CreateBaseEvent("Exit", new WebEventAdditionalInfo("ApplicationWillTerminate") { AppUptime = _appUpTime.ElapsedMilliseconds/1000L, EventsPerUptimeTime = (uint)(EventsLogger.EventsCount * 1000L / _appUpTime.ElapsedMilliseconds) });
			EventsLogger.AddBaseEvent(webEvent);
		}

		/// <summary>
		/// Exit hands shutdown to the Analytics object of the factory kernel.
		/// </summary>
		private void _ApplicationOnExit(object sender, ExitEventArgs exitEventArgs)
		{
			AlraLioFactory.Kernel.Analytics.Close();
		}

		/// <summary>
		/// Waits for the first activation that has a main window; while MainWindow is null the
		/// handler stays attached and tries again on the next activation.
		/// </summary>
		private void _OnActivatedSubscribeToSystemEvents(object sender, EventArgs e)
		{
			if (_application.MainWindow == null) return;

			// Title and type are read in queued dispatcher work and stored under the lock for
			// later base events.
			_application.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventsDelegate(() => TaskPool.RunSync(() =>
			{
				MainWindowLogicalTree = _application.MainWindow.GetType().FullName;
				MainWindowTitle = _application.MainWindow.Title;
			})));

			TaskPool.RunSync(()=>
			{
				// Detached here so the window hook is installed only once.
				_application.Activated -= _OnActivatedSubscribeToSystemEvents;
				// Starting an already running Stopwatch has no effect, so this start and the one
				// in _CurrentOnActivated do not disturb each other.
				_appActiveStateTime.Start();
				// A main window that is already loaded is hooked at once; otherwise hooking waits
				// for its Loaded event.
				if (_application.MainWindow.IsLoaded)
				{
					_HookMainWindow();
					return;
				}

				_application.MainWindow.Loaded += _MainWindowOnLoaded;
			});
		}

		private void _MainWindowOnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			// One-shot: detached before hooking so a later Loaded cannot install the hook twice.
			_application.MainWindow.Loaded -= _MainWindowOnLoaded;
			_HookMainWindow();
		}

		private void _HookMainWindow()
		{
			// SystemEventsOn false disables the hook, and with it every control-level handler;
			// with no settings the hook is installed.
			if (SettingsManager.Settings != null && !SettingsManager.Settings.SystemEventsOn)
				return;

			// Callbacks are attached before Install so they are in place from the moment the hook
			// is active.
			_windowsHook.WindowHooked += _OnWindowHooked;
			_windowsHook.OnHotKey += _WindowsHookOnHotKey;
			_windowsHook.WindowUnhooked += _OnWindowUnhooked;
			_windowsHook.Install(_application);
		}
	
		private void _UnhookMainWindow()
		{
			if (SettingsManager.Settings != null && !SettingsManager.Settings.SystemEventsOn)
				return;

			if (_windowsHook != null)
			{
				// The hook is uninstalled before its callbacks are detached.
				_windowsHook.Uninstall();
				_windowsHook.WindowHooked -= _OnWindowHooked;
				_windowsHook.OnHotKey -= _WindowsHookOnHotKey;
				_windowsHook.WindowUnhooked -= _OnWindowUnhooked;
			}
		}

		/// <summary>
		/// Each window the hook reports gets the routed-event handlers; null windows are ignored.
		/// </summary>
		private void _OnWindowHooked(Window window)
		{
			if (window == null)
				return;

			SubscribeToSystemEvents(window);
		}

		private void _OnWindowUnhooked(Window window)
		{
			if (window == null)
				return;

			UnsubscribeFromSystemEvents(window);
		}

		private void _WindowsHookOnHotKey(WndMessageData wndMessageData)
		{
			TaskPool.RunSync(()=>
			{
				// LParam is split into two 16-bit halves: 4259842 (65 * 65536 + 2) gives modifier
				// flags 2 and key code 65.
				var modifierFlags = ((int)wndMessageData.LParam & 65535);
				var keyCode = ((int)wndMessageData.LParam >> 16) & 65535;

				// Hot keys go straight to the logger with no control id or screenshot; the raw
				// LParam serves as the sender's hash code.
				EventsLogger.AddSystemEvent(AlraLioCore.WebEvent.WebEvent.Create(
					new WebEventAdditionalInfo(null) { State = keyCode, Event = new WebEventAdditionalEventInfo { ModifierFlags = modifierFlags } },
					new WebEventSender("HotKey", wndMessageData.Window.GetType().FullName, wndMessageData.Window.Title, (int)wndMessageData.LParam)));
			});
		}

		private void _CurrentOnDeactivated(object sender, EventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				// The stopwatch is stopped and read before Reset, so each Deactivated event
				// reports only the time since the last activation, which starts it again. The time
				// is in whole seconds.
				_appActiveStateTime.Stop();
				var webEvent = _CreateBaseEvent("Deactivated", new WebEventAdditionalInfo("ApplicationDidResignActive") { AppActiveTime = _appActiveStateTime.ElapsedMilliseconds/1000L });
				_appActiveStateTime.Reset();
				EventsLogger.AddBaseEvent(webEvent);
			});
		}

		/// <summary>
		/// Logs activation and restarts the active-period timer, which counts from zero again after
		/// the reset in _CurrentOnDeactivated; the event is built before the timer starts.
		/// </summary>
		private void _CurrentOnActivated(object sender, EventArgs e)
		{
            TaskPool.RunSync(() => 
            {
                var webEvent = _CreateBaseEvent("Activated", new WebEventAdditionalInfo("ApplicationDidBecomeActive"));
				_appActiveStateTime.Start();
				EventsLogger.AddBaseEvent(webEvent);
            });
        }

		/// <summary>
		/// A Hyperlink is a content element rather than a FrameworkElement, so its Parent supplies
		/// the control id and the screenshot area; a hyperlink with no parent is not logged.
		/// </summary>
		private void _HyperlinkClickHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var hpl = e.OriginalSource as Hyperlink;
				var wnd = sender as Window;
				if (hpl != null && hpl.Parent != null && wnd != null)
				{
					AnalyticsIdData analyticsIdData;

					// No event is logged when no id can be set up for the control; the other
					// handlers follow the same rule.
					if (!_SetupAnalyticsData(hpl.Parent, out analyticsIdData))
					{
						return;
					}

					var webEvent = AlraLioCore.WebEvent.WebEvent.Create(new WebEventAdditionalInfo(null),
						new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, analyticsIdData.HashCode)
						{
							HandlerType = e.RoutedEvent.HandlerType.ToString(),
							OwnerType = e.RoutedEvent.OwnerType.ToString()
						});
					_AddSystemEvent(new SystemEventInfo
					{
						SourceControl = hpl.Parent as FrameworkElement,
						ParentWindow = wnd,
						WebEvent = webEvent
					});
				}
			});
		}

		/// <summary>
		/// Catches Click from any ButtonBase, which covers buttons, check boxes, radio buttons and
		/// toggle buttons.
		/// </summary>
		private void _ButtonClickHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var button = e.OriginalSource as ButtonBase;
				var wnd = sender as Window;
				if (button != null && wnd != null)
				{
					AnalyticsIdData analyticsIdData;

					if (!_SetupAnalyticsData(button, out analyticsIdData))
					{
						return;
					}

					var webEvent = AlraLioCore.WebEvent.WebEvent.Create(new WebEventAdditionalInfo(null),
						new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, analyticsIdData.HashCode)
						{
							HandlerType = e.RoutedEvent.HandlerType.ToString(),
							OwnerType = e.RoutedEvent.OwnerType.ToString()
						});

					// State becomes 1 only for a checked CheckBox or RadioButton; unchecked, or
					// indeterminate with IsChecked null, leaves the WebEventAdditionalInfo
					// default.
					var checkBox = button as CheckBox;
					var radioButton = button as RadioButton;
					if (checkBox != null && checkBox.IsChecked != null && checkBox.IsChecked.Value)
					{
						webEvent.AdditionalInfo.State = 1;
					}
					else if (radioButton != null && radioButton.IsChecked != null)
					{
						if (radioButton.IsChecked.Value)
						{
							webEvent.AdditionalInfo.State = 1;
						}
					}

					_AddSystemEvent(new SystemEventInfo
					{
						SourceControl = button,
						ControlAncestor = LogicalTreeHelper.GetParent(button) as FrameworkElement,
						ParentWindow = wnd,
						WebEvent = webEvent 
					});
				}
			});
		}

		/// <summary>
		/// Only TextBoxBase controls are tracked; focus changes of other controls also bubble here
		/// and are ignored.
		/// </summary>
		private void _GotFocusHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var txtBoxBase = e.OriginalSource as TextBoxBase;
				if (txtBoxBase == null)
					return;
				var wnd = sender as Window;
				if (wnd == null)
					return;

				AnalyticsIdData analyticsIdData;

				if (!_SetupAnalyticsData(txtBoxBase, out analyticsIdData))
				{
					return;
				}

				var webEvent = AlraLioCore.WebEvent.WebEvent.Create(new WebEventAdditionalInfo(null),
					new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, analyticsIdData.HashCode)
					{
						HandlerType = e.RoutedEvent.HandlerType.ToString(),
						OwnerType = e.RoutedEvent.OwnerType.ToString()
					});
				_AddSystemEvent(new SystemEventInfo
				{
					SourceControl = e.OriginalSource as FrameworkElement, 
					ControlAncestor = LogicalTreeHelper.GetParent(txtBoxBase) as FrameworkElement,
					ParentWindow = wnd,
					WebEvent = webEvent
				});
			});
		}

		/// <summary>
		/// Like _GotFocusHandler, but also records the text length at the moment focus leaves.
		/// </summary>
		private void _LostFocusHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var txtBoxBase = e.OriginalSource as TextBoxBase;
				if (txtBoxBase == null)
					return;
				var wnd = sender as Window;
				if (wnd == null)
					return;

				AnalyticsIdData analyticsIdData;

				if (!_SetupAnalyticsData(txtBoxBase, out analyticsIdData))
				{
					return;
				}

				var additionalInfo = new WebEventAdditionalInfo(null) { Event = new WebEventAdditionalEventInfo { TextLength = _CharactersCount(txtBoxBase) } };
				var webEvent = AlraLioCore.WebEvent.WebEvent.Create(additionalInfo,
					new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, analyticsIdData.HashCode)
					{
						HandlerType = e.RoutedEvent.HandlerType.ToString(),
						OwnerType = e.RoutedEvent.OwnerType.ToString()
					});
				_AddSystemEvent(new SystemEventInfo
				{
					SourceControl = e.OriginalSource as FrameworkElement, 
					ControlAncestor = LogicalTreeHelper.GetParent(txtBoxBase) as FrameworkElement, 
					ParentWindow = wnd,
					WebEvent = webEvent 
				});
			});
		}

		/// <summary>
		/// Gives the length of a TextBox's text or of a RichTextBox's whole document as plain text;
		/// any other TextBoxBase gives -1.
		/// </summary>
		private int _CharactersCount(TextBoxBase textBoxBase)
		{
			var textBox = textBoxBase as TextBox;
			if (textBox != null)
				return textBox.Text.Length;

			var rtbBox = textBoxBase as RichTextBox;
			if (rtbBox != null)
				return new TextRange(rtbBox.Document.ContentStart, rtbBox.Document.ContentEnd).Text.Length;

			return -1;
		}

		/// <summary>
		/// Fires for any Selector whose selection changes, such as list boxes, combo boxes and tab
		/// controls.
		/// </summary>
		private void _SelectionChangedHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var selector = e.OriginalSource as Selector;
				var wnd = sender as Window;

				if (selector != null && selector.SelectedItem != null && wnd != null)
				{
					// The container of the selected item supplies the id and the screenshot; when
					// the generator returns no container, nothing is logged.
					var dependObject = selector.ItemContainerGenerator.ContainerFromItem(selector.SelectedItem);
					AnalyticsIdData analyticsIdData;

					if (dependObject == null)
						return;

					if (!_SetupAnalyticsData(dependObject, out analyticsIdData))
						return;

					var hashCode = analyticsIdData.HashCode;
					// Unnamed containers get the index mixed in so different positions hash
					// differently: hash 1000 at index 3 becomes 1000 ^ 3 = 1003, while index 0
					// would leave it unchanged anyway.
					if (!analyticsIdData.HasName && selector.SelectedIndex > 0)
						hashCode = hashCode ^ selector.SelectedIndex;

					var additionalInfo = new WebEventAdditionalInfo(null);
					additionalInfo.State = selector.SelectedIndex;
					var webEvent = AlraLioCore.WebEvent.WebEvent.Create(additionalInfo,
						new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, hashCode)
						{
							HandlerType = e.RoutedEvent.HandlerType.ToString(),
							OwnerType = e.RoutedEvent.OwnerType.ToString()
						});

					// InnerElement makes _AddSystemEvent capture only the selected container
					// instead of the whole window.
					_AddSystemEvent(new SystemEventInfo
					{
						SourceControl = selector,
						ControlAncestor = LogicalTreeHelper.GetParent(selector) as FrameworkElement,
						ParentWindow = wnd,
						WebEvent = webEvent,
						InnerElement = dependObject as System.Windows.UIElement,
					});
				}
			});
		}

		/// <summary>
		/// Depth-first search for the container of obj that builds a dotted path from the root as
		/// the recursion unwinds; each segment is the item's Name, or its type name plus its index
		/// among its siblings.
		/// </summary>
		private TreeViewItem _GetTVIFromObject(System.Windows.Controls.ItemsControl treeViewCtrl, object obj, ref StringBuilder treePath)
		{
			int count = 0;
			foreach (var item in treeViewCtrl.Items)
			{
				// Items with no generated container are skipped along with their subtree but still
				// counted, so the indexes match positions in Items.
				var treeViewItem = treeViewCtrl.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
				if (treeViewItem != null)
				{
					if (item.Equals(obj))
					{
						if (treePath.Length > 0)
							treePath.Insert(0, ".");
						treePath.Insert(0, !string.IsNullOrEmpty(treeViewItem.Name) ? treeViewItem.Name : treeViewItem.GetType().Name + count);
						return treeViewItem;
					}
					// Example: the third child of the first unnamed top-level item is found one
					// level down as "TreeViewItem2", and this level then prepends "TreeViewItem0."
					// to give "TreeViewItem0.TreeViewItem2".
					var tviCtrl = _GetTVIFromObject(treeViewItem, obj, ref treePath);
					if (tviCtrl != null)
					{
						if (treePath.Length > 0)
							treePath.Insert(0, ".");
						treePath.Insert(0, !string.IsNullOrEmpty(treeViewItem.Name) ? treeViewItem.Name : treeViewItem.GetType().Name + count);
						return tviCtrl;
					}
				}
				count++;
			}
			return null;
		}
		
		private void _TreeViewSelectionChangedHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(()=>
			{
				var treeView = e.OriginalSource as TreeView;
				var wnd = sender as Window;

				if (treeView != null && wnd != null)
				{
					var treePath = new StringBuilder();
					// A null SelectedItem matches no item, so a cleared selection returns here
					// without an event.
					var tvi = _GetTVIFromObject(treeView, treeView.SelectedItem, ref treePath);
					if (tvi == null)
						return;

					var analyticsControlId = AnalyticsControlId.GetAlraLioControlId(tvi);
					// An item without an id gets one built from the tree view's VisualTreeString,
					// a dot and the item path, hashed with HashHelper and marked as named.
					if (analyticsControlId == null)
					{
						var analyticsTreeView = AnalyticsControlId.GetAlraLioControlId(treeView);
						if (analyticsTreeView == null)
						{
							// The tree view itself gets ids first if it has none.
							ControlsIdInitializer.AppendControlsIds(treeView);
							analyticsTreeView = AnalyticsControlId.GetAlraLioControlId(treeView);
						}

						if (analyticsTreeView != null)
						{
							var visualTreeString = analyticsTreeView.VisualTreeString + "." + treePath;
							var newAnalyticsData = new AnalyticsIdData
								{
									VisualTreeString = visualTreeString,
									HashCode = HashHelper.GetHashCode32(visualTreeString),
									HasName = true
								};
							AnalyticsControlId.SetAlraLioControlId(tvi, newAnalyticsData);
						}
						// The sender string is added even when no tree-view id could be set; the
						// null check below then drops the event if the item still has no id.
						ControlsIdInitializer.AppendSenderString(tvi);
						analyticsControlId = AnalyticsControlId.GetAlraLioControlId(tvi);
					}
					else if (string.IsNullOrEmpty(analyticsControlId.SenderString))
					{
						ControlsIdInitializer.AppendSenderString(tvi);
						analyticsControlId = AnalyticsControlId.GetAlraLioControlId(tvi);
					}

					if (analyticsControlId == null)
						return;

					var additionalInfo = new WebEventAdditionalInfo(null);
					// The dotted item path is sent along with the sender id.
					additionalInfo.SelectedPath = treePath.ToString();
					var webEvent = AlraLioCore.WebEvent.WebEvent.Create(additionalInfo,
						new WebEventSender(e.RoutedEvent.Name, analyticsControlId.SenderString, wnd.Title, analyticsControlId.HashCode)
						{
							HandlerType = e.RoutedEvent.HandlerType.ToString(),
							OwnerType = e.RoutedEvent.OwnerType.ToString()
						});
					_AddSystemEvent(new SystemEventInfo
					{
						SourceControl = treeView,
						ControlAncestor = LogicalTreeHelper.GetParent(treeView) as FrameworkElement,
						ParentWindow = wnd,
						WebEvent = webEvent,
						InnerElement = tvi as System.Windows.UIElement,
					});
				}
			});
		}

		/// <summary>
		/// MenuItem clicks need their own handler because MenuItem is not a ButtonBase.
		/// </summary>
		private void _MenuItemClickHandler(object sender, RoutedEventArgs e)
		{
			TaskPool.RunSync(() =>
			{
				var menuItem = e.OriginalSource as MenuItem;
				var wnd = sender as Window;

				if (menuItem != null && wnd != null)
				{
					AnalyticsIdData analyticsIdData;

					if (!_SetupAnalyticsData(menuItem, out analyticsIdData))
					{
						return;
					}

					var webEvent = AlraLioCore.WebEvent.WebEvent.Create(new WebEventAdditionalInfo(null),
						new WebEventSender(e.RoutedEvent.Name, analyticsIdData.SenderString, wnd.Title, analyticsIdData.HashCode)
						{
							HandlerType = e.RoutedEvent.HandlerType.ToString(),
							OwnerType = e.RoutedEvent.OwnerType.ToString()
						});
					_AddSystemEvent(new SystemEventInfo
					{
						SourceControl = menuItem,
						ControlAncestor = LogicalTreeHelper.GetParent(menuItem) as FrameworkElement,
						ParentWindow = wnd,
						WebEvent = webEvent
					});
				}
			});
		}
	
		/// <summary>
		/// When screenshots are allowed, an event that fails Validate or whose source control has
		/// zero width or height is dropped, not sent without an image; when they are not allowed,
		/// the event is always logged.
		/// </summary>
		private void _AddSystemEvent(SystemEventInfo sysEventInfo)
		{
			if (EventsLogger.CanSendScreenshot)
			{
				if (!sysEventInfo.Validate())
				{
					return;
				}

				if (sysEventInfo.SourceControl.RenderSize.Height <= 0 || sysEventInfo.SourceControl.RenderSize.Width <= 0)
					return;

				var screenCaptureHelper = new ScreenshotCaptureHelper();

				Point point1;
				Point point2;
				byte[] screenshot;

				// With an inner element only that element is captured, so its rectangle starts at
				// (0,0) and spans its render size.
				if (sysEventInfo.InnerElement != null)
				{
					point1 = new Point(0, 0);
					point2 = new Point(point1.X + sysEventInfo.InnerElement.RenderSize.Width, point1.Y + sysEventInfo.InnerElement.RenderSize.Height);
					screenshot = screenCaptureHelper.TakeWndScreenshot((UIElement)sysEventInfo.InnerElement, 96);
				}
				else
				{
					// Otherwise the whole window is captured at 96 dpi and the rectangle is the
					// control's place in window coordinates: an 80 by 30 button at (20, 40) gives
					// (20, 40) to (100, 70).
					point1 = sysEventInfo.SourceControl.TranslatePoint(new Point(0, 0), sysEventInfo.ParentWindow);
					point2 = new Point(point1.X + sysEventInfo.SourceControl.RenderSize.Width, point1.Y + sysEventInfo.SourceControl.RenderSize.Height);
					screenshot = screenCaptureHelper.TakeWndScreenshot(sysEventInfo.ParentWindow, 96);
				}
				// Convert.ToInt32 rounds the corner coordinates to whole numbers; a null capture
				// leaves the event without a screenshot, and each image gets a random GUID file
				// name.
				sysEventInfo.WebEvent.AdditionalInfo.Screenshot = screenshot != null ? new WebEventsScreenShot(Guid.NewGuid().ToString("D") + ".png",
					Convert.ToInt32(point1.X), Convert.ToInt32(point1.Y), Convert.ToInt32(point2.X), Convert.ToInt32(point2.Y), screenshot) : null;
			}
			EventsLogger.AddSystemEvent(sysEventInfo.WebEvent);
		}

		/// <summary>
		/// Reads the control's attached id, creating it through ControlsIdInitializer when missing,
		/// and adds a sender string if the id lacks one; returns false only when no id exists even
		/// after initialization.
		/// </summary>
		private bool _SetupAnalyticsData(DependencyObject control, out AnalyticsIdData analyticsData)
		{
			analyticsData = AnalyticsControlId.GetAlraLioControlId(control);
			if (analyticsData == null)
			{
				ControlsIdInitializer.AppendControlsIds(control);
				ControlsIdInitializer.AppendSenderString(control);
				analyticsData = AnalyticsControlId.GetAlraLioControlId(control);
				if (analyticsData == null)
				{
					return false;
				}
			}
			else if (string.IsNullOrEmpty(analyticsData.SenderString))
			{
				ControlsIdInitializer.AppendSenderString(control);
				analyticsData = AnalyticsControlId.GetAlraLioControlId(control);
			}
			return true;
		}

		/// <summary>
		/// Named parameterless delegate type, needed because Dispatcher.BeginInvoke takes a
		/// Delegate and a lambda must first be converted to a concrete delegate type.
		/// </summary>
		private delegate void EventsDelegate();
	}
}
