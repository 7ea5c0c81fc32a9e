using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows;
using NAudio.CoreAudioApi;
using NLog;
using NLog.Config;
using NLog.Targets;
using Petralex;
using Windowless_Sample;
using Forms = System.Windows.Forms;

namespace PetralexAgent
{
    /// <summary>
    /// The program's start and the state its windows share.
    /// </summary>
    internal static class Program
    {
        public static Logger log = CreateLog();

        public static Props Settings = new Props();

        public static MainWindow swinpf;

        public static ResourceManager MainWindowLocal = Petralex.MainWindowLocal.ResourceManager;
        public static ResourceManager DialogBoxLocal = Petralex.DialogBoxLocal.ResourceManager;

        public static ProfilesInfo profiles;
        public static PetralexConfigurator pconf;
        public static AuditoryProfile CurrentProfile;

        /// <summary>
        /// Set while a profile is loaded into the processing (petralex_process_init).
        /// </summary>
        public static bool processing_flag;

        /// <summary>
        /// The output list's entry for "the system default device"; not a device name.
        /// </summary>
        public static readonly string default_render_str = "Default";

        // Языки интерфейса
        public static readonly CultureInfo en = new CultureInfo("en");
        public static readonly CultureInfo ru = new CultureInfo("ru");
        public static readonly CultureInfo es = new CultureInfo("es");
        public static readonly CultureInfo pt = new CultureInfo("pt");
        public static readonly CultureInfo ja = new CultureInfo("ja");
        public static readonly CultureInfo ko = new CultureInfo("ko");
        public static readonly CultureInfo zh = new CultureInfo("zh");

        // Значок в трее и его меню
        private static readonly Forms.NotifyIcon trayIcon = new Forms.NotifyIcon();
        private static readonly Forms.ToolStripMenuItem miShow = new Forms.ToolStripMenuItem();
        private static readonly Forms.ToolStripMenuItem miProfiles = new Forms.ToolStripMenuItem();
        private static readonly Forms.ToolStripMenuItem miTest = new Forms.ToolStripMenuItem();
        private static readonly Forms.ToolStripMenuItem miProcessing = new Forms.ToolStripMenuItem();
        private static readonly Forms.ToolStripMenuItem miExit = new Forms.ToolStripMenuItem();

        [STAThread]
        public static void Main()
        {
            // Вторая копия только выводит на передний план первую
            if (MainWindow.checkForApp())
            {
                return;
            }

            log.Trace("Petralex start");
            // The window's constructor reads the settings and clears firstRun.
            Settings.ReadXml();
            bool firstRun = Settings.Fields.firstRun;

            profiles = new ProfilesInfo();
            profiles.GetProfiles();
            pconf = new PetralexConfigurator();
            CurrentProfile = new AuditoryProfile();

            var app = new App();
            app.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("/Petralex;component/Dictionaries/Styles.xaml", UriKind.Relative)
            });

            CreateTray();

            swinpf = new MainWindow();
            // WPF made the first window built (the window's LoadBox) the App's MainWindow, and the
            // analytics hook that one.
            app.MainWindow = swinpf;
            swinpf.Show();

            if (firstRun || profiles.tProfiles.Rows.Count == 0)
            {
                swinpf.ShowTestView();
            }
            else
            {
                if (Settings.Fields.processing == 1 && CheckSampleRate())
                    ProcessOn();
                else
                    ProcessOff();
                swinpf.checkRate();
            }

            app.Run();
        }

        private static Logger CreateLog()
        {
            var config = new LoggingConfiguration();
            var file = new FileTarget("file") { FileName = Path.Combine(ConfigData.settings_dir, "Petralex.log") };
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, file);
            LogManager.Configuration = config;
            return LogManager.GetLogger("Petralex");
        }

        private static void CreateTray()
        {
            miShow.Click += (sender, e) =>
            {
                swinpf.Show();
                swinpf.WindowState = WindowState.Normal;
                swinpf.Activate();
            };
            miProfiles.Click += (sender, e) => swinpf.ShowProfilesView();
            miTest.Click += (sender, e) => swinpf.ShowTestView();
            miProcessing.Click += (sender, e) =>
            {
                if (Settings.Fields.processing == 1)
                    ProcessOff();
                else if (CheckActiveRealRenders() && CheckSampleRate())
                    ProcessOn();
            };
            miExit.Click += miExit_Click;

            var menu = new Forms.ContextMenuStrip();
            menu.Items.AddRange(new Forms.ToolStripItem[] { miShow, miProfiles, miTest, miProcessing, miExit });
            trayIcon.ContextMenuStrip = menu;
            using (Stream icon = Application.GetResourceStream(new Uri("pack://application:,,,/Petralex;component/Resources/ico_256.ico")).Stream)
            {
                trayIcon.Icon = new System.Drawing.Icon(icon, Forms.SystemInformation.SmallIconSize);
            }
            trayIcon.Text = "Petralex";
            trayIcon.DoubleClick += (sender, e) => miShow.PerformClick();
            RetextTray();
            trayIcon.Visible = true;
        }

        private static void RetextTray()
        {
            miShow.Text = cmPetralexLocal.strRunPetralex;
            miProfiles.Text = cmPetralexLocal.strProfiles;
            miTest.Text = cmPetralexLocal.strHearingTest;
            miProcessing.Text = Settings.Fields.processing == 1 ? cmPetralexLocal.strProcessingOff : cmPetralexLocal.strProcessingOn;
            miExit.Text = cmPetralexLocal.strExit;
        }

        /// <summary>
        /// Retexts the tray menu in the given language.
        /// </summary>
        public static void setLang(CultureInfo cultInfo)
        {
            cmPetralexLocal.Culture = cultInfo;
            RetextTray();
        }

        public static void ProcessOn()
        {
            pconf.SetSettings(pconf.process_pattern, pconf.process_on);
            swinpf.ProcessOn();
            RetextTray();
        }

        public static void ProcessOff()
        {
            pconf.SetSettings(pconf.process_pattern, pconf.process_off);
            // The window's constructor may switch processing off before it is swinpf.
            if (swinpf != null)
                swinpf.ProcessOff();
            RetextTray();
        }

        /// <summary>
        /// True when a playback device other than the virtual one is active; else the user is told.
        /// </summary>
        public static bool CheckActiveRealRenders()
        {
            foreach (MMDevice device in new MMDeviceEnumerator().EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
            {
                if (device.DeviceFriendlyName != Settings.Fields.PetralexDeviceFriendlyName)
                    return true;
            }
            swinpf.dialog_ok.ShowDialogMessage(swinpf.GetDialogPosition(), MainWindowLocal.GetString("warning_no_render"));
            return false;
        }

        /// <summary>
        /// True when the chosen capture device and the virtual device run at the same sample rate;
        /// else the user is told.
        /// </summary>
        public static bool CheckSampleRate()
        {
            MMDevice capture = null;
            foreach (MMDevice device in new MMDeviceEnumerator().EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active))
            {
                if (device.FriendlyName == Settings.Fields.CurrentFriendlyNameCapture)
                {
                    capture = device;
                    break;
                }
            }
            MMDevice petralexDevice = GetDeviceByDeviceFriendlyName(DataFlow.Render, Settings.Fields.PetralexDeviceFriendlyName);

            if (capture != null && petralexDevice != null
                && capture.AudioClient.MixFormat.SampleRate == petralexDevice.AudioClient.MixFormat.SampleRate)
                return true;

            swinpf.dialog_ok.ShowDialogMessage(swinpf.GetDialogPosition(), MainWindowLocal.GetString("warning_sample_rate_equal"));
            return false;
        }

        /// <summary>
        /// The active endpoint whose device name is deviceFriendlyName, or null.
        /// </summary>
        public static MMDevice GetDeviceByDeviceFriendlyName(DataFlow dataFlow, string deviceFriendlyName)
        {
            foreach (MMDevice device in new MMDeviceEnumerator().EnumerateAudioEndPoints(dataFlow, DeviceState.Active))
            {
                if (device.DeviceFriendlyName == deviceFriendlyName)
                    return device;
            }
            return null;
        }

        /// <summary>
        /// Выход из программы: the sound stops and the default device comes back, the settings are
        /// saved, the tray icon goes and the application shuts down.
        /// </summary>
        public static void miExit_Click(object sender, EventArgs e)
        {
            swinpf.audio_stop();
            Settings.WriteXml();
            swinpf.removeHook();
            trayIcon.Visible = false;
            trayIcon.Dispose();
            Application.Current.Shutdown();
        }
    }
}
