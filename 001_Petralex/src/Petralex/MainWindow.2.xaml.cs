/*
 * Builds and wires the main window: the constructor lays out the menus, popups, timers, audio
 * device lists and processing worker in a fixed sequence, reads the saved settings partway
 * through, and skips every later step if that read throws. restoreMenu keeps the selection of the
 * three top menu items in step with whichever panel ViewPanel shows, and the popup and mouse
 * handlers call it after they navigate. checkNews posts a JSON-RPC request through the proxy
 * captured during construction, pulls title, text and url out of the reply with regular
 * expressions, and shows them in the shared dialog at most once per calendar day. checkRate uses
 * the same daily gate for a rating prompt, and both write the day they showed something to the
 * settings. A single edit/delete popup is built once and moved onto whichever profile tile was
 * right-clicked.
 */
using NAudio;
using NAudio.CoreAudioApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using VoiceEffectsLibrary;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Resources;

namespace Petralex
{
    /// <summary>
    /// Device groupings with implicit values 0, 1 and 2, in the order declared.
    /// </summary>
    enum CollectionType
    {
        RenderDevices,
        CaptureDevices,
        VirtualDevices
    }

    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The constructor sets its Proxy to the captured system proxy, but only if readSetting
        /// does not throw.
        /// </summary>
        private WebClient webClient = new WebClient();

        private LoadBox dbox = new LoadBox();
        /// <summary>
        /// Hidden before the news and rate dialogs are shown.
        /// </summary>
        private UpdateBox ubox = new UpdateBox();

        private string last_profile_link = "";

        private int CurrentRenderDeviceInd = -1;
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private string filename_update = "";

        private object lockThis = new object();
        private object lockThis2 = new object();

        private byte[] buf_resample = new byte[1000000];

        private string fb_message = "";
        private string fb_email = "";
        private string fb_name = "";

        /// <summary>
        /// The order of steps matters: the menus and popups need the elements that
        /// InitializeComponent creates, and the timers exist before init_ok becomes 1. If
        /// readSetting throws, the method returns early, so the news check, the worker, the device
        /// lists, the default endpoint names and the firstRun reset are all skipped.
        /// </summary>
        public MainWindow()
        {
            PetralexAgent.Program.log.Trace("MainWindow init_begin:");

            Topmost = false;
            // Stays 0 until the controls and timers are built, then becomes 1.
            init_ok = 0;

            icon_foreground = "red";
            // InitProfileIcons2 uses this value to choose the sprite sheet, and "gray" selects
            // profiles_g.png.
            icon_background = "gray";

            InitializeComponent();
            PetralexAgent.Program.log.Trace("- Step 1: OK");
            ProfImage = new Style(typeof(Image));

            // Primary menu initialize
            Petralex.Controls.MenuToggler.SettingsPanel = VolumeSP;
            Petralex.Controls.MenuToggler.View = ViewPanel;
            Petralex.Controls.MenuToggler.Hidden = HiddenPanel;

            profiles.Content = SavedProfiles;                   // Список загруженны профилей
            MBI.Items.Add(new Petralex.Controls.SubMenuItem("Аудио", gSettingsAudio)); // Настройки Аудио
            MBI.Items.Add(new Petralex.Controls.SubMenuItem("Общие", gSettingsGeneral)); // Общие настройки
            MBI.Items.Add(new Petralex.Controls.SubMenuItem("Усиление", SettingsAlgorithm)); // Усиление
            MBI.Items.Add(new Petralex.Controls.SubMenuItem("Компрессия", SettingsCompression)); // Компрессия
            MBI.MouseDown += MBI_MouseEnter;
            MBI.MouseLeave += MBI_MouseLeave;
            MBI.InnerGrid.MouseUp += InnerGrid_MouseUp;
            MBI.InnerGrid.MouseLeave += InnerGrid_MouseLeave;

            Help.Items.Add(new Petralex.Controls.SubMenuItem("Рассказать друзьям", gFriendsShare));
            Help.Items.Add(new Petralex.Controls.SubMenuItem("Наши приложения", null));
            Help.Items.Add(new Petralex.Controls.SubMenuItem("Проверить наличие обновлений", null));
            Help.Items.Add(new Petralex.Controls.SubMenuItem("Поддержать разработчика", null));
            Help.Items.Add(new Petralex.Controls.SubMenuItem("Обратная связь", gFeedback)); 
            Help.Items.Add(new Petralex.Controls.SubMenuItem("О программе", About)); 
            Help.Items.Add(new Petralex.Controls.SubMenuItem("FAQ", gFaq));
            Help.MouseDown += MBI_MouseEnter;
            Help.MouseLeave += Help_MouseLeave;
            Help.InnerGrid.MouseUp += InnerGrid_MouseUp;
            Help.InnerGrid.MouseLeave += InnerGrid_MouseLeave;


            // The Help handlers are attached by child position in the popup's first StackPanel,
            // not by item text. Reordering the Help.Items.Add calls above, or changing the popup's
            // layout, changes which entries these handlers hook.
            Popup gt1 = Help.InnerGrid;
            Grid gt2 = gt1.Child as Grid;
            StackPanel gt3 = gt2.Children[0] as StackPanel;
            Petralex.Controls.MenuToggler program = gt3.Children[5] as Petralex.Controls.MenuToggler; //programs - update - donate

            program.MouseUp += Help_ShowPrograms;
            program = gt3.Children[3] as Petralex.Controls.MenuToggler;
            program.MouseUp += Help_Donate;
            program = gt3.Children[4] as Petralex.Controls.MenuToggler;
            program.MouseUp += Help_Update;

            profiles.MouseUp += TogglerUp;
            MBI.MouseUp += TogglerUp;
            Help.MouseUp += TogglerUp;

            InitProfilePopup();

            profiles.CallClickEvent();

            dialog = new DialogBox(1);
            dialog_ok = new DialogBox(0);

            HidePanels();

            PlusIconText = "Создать новый профиль";

            PetralexAgent.Program.log.Trace("- Step 2: OK");

            DevEnum = new MMDeviceEnumerator();
            refreshActiveDevicesCollection();
            PetralexAgent.Program.log.Trace("- Step 3: OK");
            RefreshSettings();

            RefreshProfiles();
            profiles.ExtClick();

            // Color theme
            s1btn.Click -= s1btn_Click;
            brush_red = new SolidColorBrush(Color.FromRgb(224, 61, 61));
            brush_green = new SolidColorBrush(Color.FromRgb(54, 197, 12));
            brush_text = new SolidColorBrush(Color.FromRgb(60, 60, 60));

            // Debug test view
            Test.Visibility = Visibility.Hidden;
            // A WPF element can have only one parent, so Test must leave HiddenPanel before it
            // becomes TestViewPanel's child.
            HiddenPanel.Children.Remove(Test);
            TestViewPanel.Child = Test;
            TestViewPanel.Visibility = Visibility.Hidden;

            // Rounds only the two bottom corners, with a radius of 10 each.
            cr = new System.Windows.CornerRadius(0, 0, 10, 10);
            TestViewPanel.CornerRadius = cr;

            s0Body.Visibility = Visibility.Hidden;
            EditProfile.Visibility = Visibility.Hidden;

            // Profile Editor

            EdtProf_Save.Click += EdtProf_Save_Click;
            EdtProf_Cancel.Click += EdtProf_Cancel_Click;


            Slider_compress.OnSetCurrentStep += Slider_compress_refresh_state;
            rbTestMode_1.IsChecked = true;
            rbTestMode_2.IsChecked = false;

            TestCloseButton2.Click += TestCloseButton2_Click;
            TestCloseButton2.Visibility = Visibility.Hidden;

            TestCloseButton1.Click += TestCloseButton_Click;
            TestCloseButton1.Visibility = Visibility.Hidden;

            TestCloseButton0.Click += TestCloseButton_Click;
            TestCloseButton0.Visibility = Visibility.Hidden;

            TestCloseButton.Click += TestCloseButton_Click;
            TestCloseButton.Visibility = Visibility.Hidden;

            s3Backbtn.Click += s3Backbtn_Click;

            s1btn1.Click += s1btn1_Click;

            s1btn2.Click += bTest2_click;

            s1btn3.Click += s1btn3_Click;

            animation_interval = 20;

            // Таймеры
            timer_test = new System.Windows.Forms.Timer();
            timer_test.Interval = 18000;
            timer_test.Tick += timer_test_Tick;

            timer_left = new System.Windows.Forms.Timer();
            timer_left.Interval = animation_interval;
            timer_left.Tick += timer_left_Tick;

            timer_right = new System.Windows.Forms.Timer();
            timer_right.Interval = animation_interval;
            timer_right.Tick += timer_right_Tick;

            timer_update = new System.Windows.Forms.Timer();
            timer_update.Interval = 100000;
            timer_update.Tick += timer_update_Tick;

            init_ok = 1;

            ProfileForAdding = new AuditoryToster();

            HidePanels();

            // Captured after InitializeComponent, so these hold the margins laid out in XAML
            // before any animation moves the gradients.
            start_path_left = new Thickness();
            start_path_left = waves_gradient_left.Margin;

            start_path_right = new Thickness();
            start_path_right = waves_gradient_right.Margin;

            chL.Checked += chL_Checked;
            chR.Checked += chR_Checked;
            chL.Unchecked += chL_Unchecked;
            chR.Unchecked += chR_Unchecked;

            // The handlers are attached first, so setting the boxes to checked here runs
            // chL_Checked and chR_Checked if the boxes were unchecked before.
            chL.IsChecked = true;
            chR.IsChecked = true;
            chClose.IsChecked = true;

            PetralexAgent.Program.log.Trace("- Step 4: OK");
            // The request is never sent. It is created only to read the default system proxy,
            // which both webClient and checkNews then reuse.
            HttpWebRequest gt0 = (HttpWebRequest)WebRequest.Create("http://www.microsoft.com");
            proxy = gt0.Proxy;

            // Reads the box's state as it stands here, before readSetting runs further down.
            if (chUpdate.IsChecked == true && chUpdate.IsChecked != null)
            {
                timer_update.Start();
            }

            PetralexAgent.Program.log.Trace("- Step 5: OK");


            Uri uri = new Uri("pack://application:,,,/Petralex;component/Resources/ico_256.ico", UriKind.RelativeOrAbsolute);

            dialog.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(uri);
            dialog_ok.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(uri);
            dbox.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(uri);

            FaqInit();
            PetralexAgent.Program.log.Trace("- Step 6: OK");
            // On failure the exception is logged and construction ends here, with the window
            // partly set up.
            try
            {
                readSetting();
            }
            catch (Exception ex)
            {
                PetralexAgent.Program.log.Error(ex);
                return;
            }

            webClient.Proxy = proxy;
            upfate_flag = true;
            PetralexAgent.Program.log.Trace("- Step 7: OK");
            // Runs synchronously during construction, so the network round trip and any news
            // dialog happen before the constructor finishes.
            checkNews();

            // The worker must exist before petralex_process_init and the device list refresh.
            PetralexWorker = new VoiceEffectsLibrary.Petralex();
            petralex_process_init();
            RefreshAudioDevicesLists();
            PetralexAgent.Program.log.Trace("- Step 8: OK");

            MMDeviceEnumerator deviceEnumerator;
            deviceEnumerator = new MMDeviceEnumerator();

            // Определим для рендера - записи устройства по умолчанию
            try
            {
                // All three names start as the current default multimedia output device. If the
                // lookup throws, the empty catch leaves the fields as they were.
                PetralexAgent.Program.Settings.Fields.DefaultFriendlyNameRender = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).FriendlyName;
                PetralexAgent.Program.Settings.Fields.CurrentFriendlyNameRender = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).FriendlyName;
                PetralexAgent.Program.Settings.Fields.TargetFriendlyNameRender = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).FriendlyName;
            }
            catch { }

            PetralexAgent.Program.Settings.Fields.firstRun = false;

            PetralexAgent.Program.log.Trace("- MainWindow init end");
        }

        /// <summary>
        /// Creates a fresh DialogBox on each call instead of reusing dialog_ok, gives it the
        /// application icon, and places it wherever GetDialogPosition reports.
        /// </summary>
        public void ShowPetralexStyleMessage(string message)
        {
            DialogBox dialog2 = new DialogBox(0);
            
            Uri uri = new Uri("pack://application:,,,/Petralex;component/Resources/ico_256.ico", UriKind.RelativeOrAbsolute);
            dialog2.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(uri);

            dialog2.ShowMessage(GetDialogPosition(), message);

        }

        /// <summary>
        /// Returns the address of the first Ethernet adapter that is Up, in the order the system
        /// lists adapters. A machine with only Wi-Fi or other adapter types gets null.
        /// </summary>
        public static PhysicalAddress GetMacAddress()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                    nic.OperationalStatus == OperationalStatus.Up)
                {
                    return nic.GetPhysicalAddress();
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns true only when the request succeeds, the reply contains no "error": key, and a
        /// non-empty text is found and shown. Every other path, including any exception, returns
        /// false.
        /// </summary>
        public bool checkNews()
        {
            try
            {
                bool result = true;

                DateTime lastnewsdate = PetralexAgent.Program.Settings.Fields.lastnewsdate;
                DateTime CurrentDate = DateTime.Now;
                string stylizeLastNewDate = lastnewsdate.ToString("yyyy-MM-dd");
                string stylizeCurrentDate = CurrentDate.ToString("yyyy-MM-dd");

                PetralexAgent.Program.log.Trace("--- checkNews begin ...");
                PetralexAgent.Program.log.Trace(stylizeLastNewDate);
                PetralexAgent.Program.log.Trace(stylizeCurrentDate);

                // Both tests must pass. A lastnewsdate later than now fails the first test. A
                // check made on the same calendar day as the last shown news gives equal date
                // strings and fails the second.
                if (CurrentDate >= lastnewsdate && stylizeLastNewDate != stylizeCurrentDate)
                {
                    string app = "petralex-win";
                    string os = "Windows";
                    string response = "";
                    // This is a process-wide ServicePointManager setting, so every later HTTP
                    // request also sends its body without waiting for a 100-Continue reply.
                    System.Net.ServicePointManager.Expect100Continue = false;
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://api.apps.example/hamm");

                    request.ContentType = "text/json";
                    request.Method = "POST";
                    request.Proxy = proxy;

                    PetralexAgent.Program.log.Trace("step 1 - ok");
                    StreamWriter streamWriter = null;
                    try
                    {
                        // If the connection cannot be opened, the method returns false before
                        // anything is logged past step 1.
                        streamWriter = new StreamWriter(request.GetRequestStream());
                    }
                    catch
                    {
                        result = false;
                        return result;
                    }

                    PetralexAgent.Program.log.Trace("step 2 - ok");

                    using (var streamWrit = streamWriter)
                    {
                        PhysicalAddress mac = GetMacAddress();
                        // Without an Ethernet adapter up there is no address, and the key is empty.
                        string guid = mac != null ? mac.ToString() : string.Empty;
                        PetralexAgent.Program.log.Trace(guid);

                        // The body is built by concatenation. "build" is inserted without quotes,
                        // so GetBuild must return text that is a valid JSON number, and the date
                        // range runs from the last shown day to today.
                        string json = "{\"jsonrpc\": \"2.0\", \"method\": \"whatsnew\", \"params\": {\"app\": \"" + app + "\", \"version\": \"" + GetVersion() + "\", \"build\": " + GetBuild() + ", \"os\": \"" + os + "\", \"userKey\": \"" + guid + "\", \"from\": \"" + stylizeLastNewDate + "\", \"to\": \"" + stylizeCurrentDate + "\", \"lang\": \"en\"}, \"id\": 1}";
                        PetralexAgent.Program.log.Trace(json);
                        PetralexAgent.Program.log.Trace("step 3 - ok");

                        try
                        {
                            streamWrit.Write(json);
                            streamWrit.Flush();
                            // An HttpWebRequest body must be closed before GetResponse is called.
                            streamWrit.Close();

                            var httpResponse = (HttpWebResponse)request.GetResponse();
                            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                            {
                                response = streamReader.ReadToEnd();
                                PetralexAgent.Program.log.Trace(response);
                            }
                        }
                        catch
                        {
                            // A failed send or read leaves response empty, so the error check
                            // below finds nothing and result stays false.
                            result = false;
                        }

                        // Разбор данных

                        if (Regex.IsMatch(response, @"""error"":"))
                        {
                            result = false;
                        }
                        PetralexAgent.Program.log.Trace("step 4 - ok");

                    } // end of using

                    if (result)
                    {
                        // Успешное получение данных

                        Match regex;

                        // title
                        regex = Regex.Match(response, @"""title"":"".*?""");
                        string gstitle = regex.ToString();
                        gstitle = gstitle.Replace(@"""title"":", "");
                        gstitle = gstitle.Replace(@"""", "");

                        // text
                        regex = Regex.Match(response, @"""text"":"".*?""");
                        string gstext = regex.ToString();
                        gstext = gstext.Replace(@"""text"":", "");
                        gstext = gstext.Replace(@"""", "");

                        // url
                        regex = Regex.Match(response, @"""url"":""\S+""");
                        string gsurl = regex.ToString();
                        gsurl = gsurl.Replace(@"""url"":", "");
                        gsurl = gsurl.Replace(@"""", "");
                        gsurl = gsurl.Replace(@"\", "");

                        PetralexAgent.Program.log.Trace(gstitle);
                        PetralexAgent.Program.log.Trace(gstext);
                        PetralexAgent.Program.log.Trace(gsurl);
                        PetralexAgent.Program.log.Trace("step 5 - ok");

                        // With no text, nothing is shown and lastnewsdate is not updated, so the
                        // next call on the same day tries again.
                        if (gstext.Length == 0)
                        {
                            return false;
                        }

                        ubox.Hide();
                        Topmost = false;

                        // This is the centre of the primary screen's working area; a 1920×1040
                        // area gives (960, 520).
                        int center_width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2;
                        int center_height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / 2;

                        dialog.ShowNewsMessage(new System.Windows.Point(center_width, center_height), gstitle, gstext, gsurl);

                        dialog.DialogBoxRefreshLang();

                        Topmost = false;

                        // The day is recorded and saved only after a dialog has been shown.
                        PetralexAgent.Program.Settings.Fields.lastnewsdate = CurrentDate;
                        PetralexAgent.Program.Settings.WriteXml();

                        // A result of 2 opens the link. The link is opened only when it parses as
                        // an absolute http or https URI, so any other scheme or a malformed value
                        // is ignored.
                        if (dialog.result == 2)
                        {
                            // Проверяем url
                            Uri newsUri;
                            if (Uri.TryCreate(gsurl, UriKind.Absolute, out newsUri) &&
                                (newsUri.Scheme == Uri.UriSchemeHttp || newsUri.Scheme == Uri.UriSchemeHttps))
                            {
                                Process.Start(gsurl);
                            }
                        }
                        PetralexAgent.Program.log.Trace("step 6 - ok");
                    }
                }
                else
                {
                    result = false;
                }

                PetralexAgent.Program.log.Trace("--- checkNews end");
                return result;

            }
            catch (Exception e)
            {
                PetralexAgent.Program.log.Error("Error in checkNews :(");
                PetralexAgent.Program.log.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Once rated is set, this does nothing. Otherwise it uses the same daily gate as
        /// checkNews: it shows the rate prompt, saves today as lastratedate whatever the user
        /// picks, and opens the feedback page when the result is 2. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void checkRate()
        {
            try
            {
                if (PetralexAgent.Program.Settings.Fields.rated)
                {
                    return;
                }

                DateTime lastallowdate = PetralexAgent.Program.Settings.Fields.lastratedate;
                DateTime CurrentDate = DateTime.Now;

                string stylizeLastAllowDate = lastallowdate.ToString("yyyy-MM-dd");
                string stylizeCurrentDate = CurrentDate.ToString("yyyy-MM-dd");


                if (CurrentDate >= lastallowdate && stylizeLastAllowDate != stylizeCurrentDate)
                {
                    // прячем левый нижний бокс
                    ubox.Hide();
                    Topmost = false;

                    // показывам окно данных
                    int center_width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2;
                    int center_height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / 2;

                    dialog.ShowRateMessage(new System.Windows.Point(center_width, center_height));

                    dialog.DialogBoxRefreshLang();

                    Topmost = false;

                    PetralexAgent.Program.Settings.Fields.lastratedate = CurrentDate;
                    PetralexAgent.Program.Settings.WriteXml();

                    if (dialog.result == 2)
                    {
                        // Hides the settings panel and the other panels before showing gFeedback,
                        // so only the feedback page and the menu stay visible.
                        VolumeSP.Visibility = Visibility.Hidden;
                        HidePanels();

                        // Страница обратной связи
                        Hidden2View(gFeedback);
                        Menu.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception e)
            {
                PetralexAgent.Program.log.Error("Error in checkRate :(");
                PetralexAgent.Program.log.Error(e);
            }
        }

        private void Help_ShowPrograms(object sender, MouseButtonEventArgs e)
        {
            // The URL comes from the localized resources, so each language can point to its own
            // page. restoreMenu then resyncs the menu highlight with the current view.
            Process.Start(PetralexAgent.Program.MainWindowLocal.GetString("apps_link_url"));
            restoreMenu();
        }

        private void Help_Donate(object sender, MouseButtonEventArgs e)
        {
            Process.Start(PetralexAgent.Program.MainWindowLocal.GetString("support_link_url"));
            restoreMenu();
        }

        private void InnerGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Idle timer hide popup
            MBI.InnerGrid.IsOpen = false;
            Help.InnerGrid.IsOpen = false;
        }

        private void InnerGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Exit from menu
            restoreMenu();
        }

        /// <summary>
        /// Builds one shared 60×30 popup with two 30-px columns, edit on the left and delete on the
        /// right. The Uids "brd1" and "brd2" let edt_MouseEnter choose a tooltip. The splitter is
        /// added before the borders, so within the Grid it is drawn under them.
        /// </summary>
        private void InitProfilePopup()
        {
            ppup = new Border();
            ppup.Width = 60;
            ppup.Height = 30;
            ppup.VerticalAlignment = VerticalAlignment.Bottom;
            ppup.Margin = new Thickness(0, 20, 0, 0);
            ppup.Background = new SolidColorBrush(Colors.White);
            ppup.Effect = new DropShadowEffect()
            {
                BlurRadius = 3,
                ShadowDepth = 1
            };

            Grid inner = new Grid();
            ppup.Child = inner;
            inner.Background = new SolidColorBrush(Colors.Transparent);
            inner.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30) });
            inner.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30) });

            Border brd1 = new Border();
            Image img1 = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/ic_edit_profile.png")), Width = 14, HorizontalAlignment = HorizontalAlignment.Center };
            brd1.MouseEnter += edt_MouseEnter;
            brd1.MouseLeave += edt_MouseLeave;
            brd1.Child = img1;
            brd1.MouseLeftButtonUp += brd1_MouseLeftButtonUp2;
            brd1.Uid = "brd1";

            Border brd2 = new Border();
            Image img2 = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/ic_delete_profile.png")), Width = 14, HorizontalAlignment = HorizontalAlignment.Center };
            brd2.MouseEnter += edt_MouseEnter;
            brd2.MouseLeave += edt_MouseLeave;
            brd2.Child = img2;
            brd2.MouseLeftButtonUp += brd2_MouseLeftButtonUp;
            brd2.Uid = "brd2";

            Grid.SetColumn(brd1, 0);
            Grid.SetColumn(brd2, 1);

            GridSplitter split = new GridSplitter();
            split.Width = 2;
            split.Background = new SolidColorBrush(Color.FromRgb(217, 217, 217));
            Grid.SetColumn(split, 0);

            inner.Children.Add(split);
            inner.Children.Add(brd1);
            inner.Children.Add(brd2);
        }


        private void MBI_Clicked(object sender)
        {

        }

        /// <summary>
        /// Rebuilds the 16 selectable icons and clears the current selection. Each icon's Uid is
        /// its 1-based index, the same string passed to ProfileNameIcon2Rect to crop it from the
        /// sprite sheet that icon_background selects.
        /// </summary>
        private void InitProfileIcons2(StackPanel IconsStackPanel)
        {
            IconsStackPanel.Children.Clear();

            Selected = null;

            for (int i = 0; i < 16; i++)
            {
                CroppedBitmap icon = new CroppedBitmap();
                icon.BeginInit();
                if (icon_background == "white_transparent")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_wo.png"));
                }
                if (icon_background == "gray")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png"));
                }
                if (icon_background == "white")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_w.png"));
                }
                icon.SourceRect = ProfileNameIcon2Rect((i + 1).ToString());
                icon.EndInit();

                Image img = new Image();
                img.Source = icon;
                img.Margin = new Thickness(10);
                img.Stretch = Stretch.Fill;
                img.Width = 80;
                img.Height = 80;
                img.MouseDown += ProfileImageUp;
                img.Cursor = Cursors.Hand;
                img.Uid = (i + 1).ToString();
                IconsStackPanel.Children.Add(img);
            }
        }


        /// <summary>
        /// Builds a tile with the image in row 0 and the name in row 1, cropped from profiles_r.png
        /// when the profile is active and from profiles_g.png otherwise. Right-clicking the tile
        /// attaches the shared edit/delete popup to it.
        /// </summary>
        private Grid GenerateProfile(Int32Rect SrcRect, string ProfileName, bool IsActive)
        {
            Grid GridContainer = new Grid();

            GridContainer.RowDefinitions.Add(new RowDefinition());
            GridContainer.RowDefinitions.Add(new RowDefinition());

            TextBlock tb = CreateProfileTb(ProfileName);
            GridContainer.Children.Add(tb);
            Grid.SetRow(tb, 1);

            Image img = new Image();
            img.Width = 80;
            img.Height = 80;

            CroppedBitmap icon = new CroppedBitmap();
            icon.BeginInit();
            icon.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_" + (IsActive ? "r" : "g") + ".png"));
            icon.SourceRect = SrcRect;
            icon.EndInit();

            img.Source = icon;
            img.Margin = new Thickness(10);
            img.Cursor = Cursors.Hand;

            GridContainer.Children.Add(img);
            Grid.SetRow(img, 0);

            GridContainer.MouseRightButtonUp += res_MouseRightButtonUp;

            return GridContainer;
        }

        /// <summary>
        /// Only Grids from GenerateProfile subscribe to this handler. The popup is one shared
        /// element, so it is detached from the previous tile's Grid before being added to this one.
        /// </summary>
        private void res_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Grid g = sender as Grid;
            if (ppup.Parent != null)
            {
                ((ppup.Parent as Grid).Children as UIElementCollection).Remove(ppup);
            }
            g.Children.Add(ppup);
        }

        /// <summary>
        /// Undoes edt_MouseEnter by removing "_active" from the image URI and clearing the
        /// highlight background.
        /// </summary>
        private void edt_MouseLeave(object sender, MouseEventArgs e)
        {
            Border brd = sender as Border;
            brd.Background = new SolidColorBrush(Colors.Transparent);
            Image img = brd.Child as Image;
            string current = img.Source.ToString();

            string new_s = current.Replace("_active", "");
            img.Source = new BitmapImage(new Uri(new_s));
        }

        private void edt_MouseEnter(object sender, MouseEventArgs e)
        {
            Border brd = sender as Border;
            brd.Background = new SolidColorBrush(Color.FromRgb(36, 182, 240));
            Image img = brd.Child as Image;
            string current = img.Source.ToString();

            // Splits the URI on '.' and rebuilds it from the first two parts, so
            // ic_edit_profile.png becomes ic_edit_profile_active.png. This relies on the URI
            // containing exactly one dot.
            string prefix = current.Split(new char[] { '.' })[0];
            string new_s = prefix + "_active." + current.Split(new char[] { '.' })[1];
            img.Source = new BitmapImage(new Uri(new_s));
            if (brd.Uid == "brd1")
            {
                brd.ToolTip = profile_edit_tooltip;
            }
            else
            {
                brd.ToolTip = profile_delete_tooltip;
            }
        }

        private void ShowProfiles()
        {
            // для теста
            ProfilesPanel.Children.Insert(0, GenerateProfile(new Int32Rect(0, 0, 80, 80), "Profile1", false));
            ProfilesPanel.Children.Insert(1, GenerateProfile(new Int32Rect(80, 80, 80, 80), "Profile2", true));
        }

        /// <summary>
        /// Works out each top item's highlight from the panel ViewPanel currently shows. The three
        /// sets of panels do not overlap, so at most one item is selected, and a panel outside all
        /// three sets clears all of them.
        /// </summary>
        private void restoreMenu()
        {
            if (ViewPanel.Child == Test || ViewPanel.Child == SavedProfiles)
            {
                profiles.IsSelected = true;
            }
            else
            {
                profiles.IsSelected = false;
            }

            if (ViewPanel.Child == SettingsAlgorithm || ViewPanel.Child == SettingsCompression || ViewPanel.Child == gSettingsGeneral || ViewPanel.Child == gSettingsAudio)
            {
                MBI.IsSelected = true;
            }
            else
            {
                MBI.IsSelected = false;
            }

            if (ViewPanel.Child == gFaq || ViewPanel.Child == About || ViewPanel.Child == gFeedback || ViewPanel.Child == gFriendsShare)
            {
                Help.IsSelected = true;
            }
            else
            {
                Help.IsSelected = false;
            }
        }

        private void MBI_MouseLeave(object sender, MouseEventArgs e)
        {
            // The menu stays open only when the pointer leaves within MBI's horizontal span and
            // below its vertical midpoint, towards the popup. For example, with MBI at offset
            // (100, 0) and size 80×40, leaving at (120, 35) keeps it open, while leaving at (120,
            // 5) or (190, 35) closes it. The point is measured relative to MG while the offset is
            // relative to MBI's visual parent, so both must share the same origin.
            Point p = e.GetPosition(MG);
            if (!(p.X >= VisualTreeHelper.GetOffset(MBI).X &&
                p.X <= VisualTreeHelper.GetOffset(MBI).X + MBI.ActualWidth &&
                p.Y >= VisualTreeHelper.GetOffset(MBI).Y + MBI.ActualHeight / 2))
            {
                ContentGrd.Children.Remove(MBI.InnerGrid);
                restoreMenu();
            }
        }
    }
}
