/*
 * Drives part of a WPF main window: menu hover popups and exclusive selection, a step-by-step
 * profile creation flow, moving settings between controls and Program.Settings, an update check
 * against a JSON-RPC endpoint that can download and launch an installer, and starting a
 * high-priority audio thread. The update check runs on a worker thread started from the
 * mouse-handler overload of Help_Update and posts every window change back through the Dispatcher.
 * The shared upfate_flag gates whether a check sends a request, and the one-second timer re-arms
 * it. readSetting fills the controls from Program.Settings and writeSetting stores them back,
 * which Window_Closing does on every close. When a download completes, the installer is started
 * through the shell unless a process with its name is already running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using PetralexAgent;
using Petralex.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Globalization;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Media;


namespace Petralex
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Closes the Help popup when the pointer leaves, except when the pointer is inside the
        /// horizontal span of Help (width taken from MBI) and at or below half of MBI's height from
        /// Help's top, which is the move down into the open popup. Example: Help at offset (300, 0)
        /// and MBI 100x60: a point at (350, 40) keeps the popup open; (350, 10) closes it.
        /// </summary>
        private void Help_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var point = e.GetPosition(MG);
            var x = point.X;
            var y = point.Y;

            var locationInTwoDSpace = VisualTreeHelper.GetOffset(Help);
            var xInTwoDSpace = locationInTwoDSpace.X;

            var locationInTwoDSpace2 = VisualTreeHelper.GetOffset(Help);
            var yInTwoDSpace = locationInTwoDSpace2.Y;

            if (point.X >= VisualTreeHelper.GetOffset(Help).X && point.X <= (VisualTreeHelper.GetOffset(Help).X + MBI.ActualWidth) && point.Y >= (VisualTreeHelper.GetOffset(Help).Y + MBI.ActualHeight / 2))
            {
                return;
            }
            // Removing the popup from ContentGrd undoes the Add in MBI_MouseEnter, so the next
            // hover can add it again; restoreMenu is then called.
            ContentGrd.Children.Remove(Help.InnerGrid);
            restoreMenu();

        }


        /// <summary>
        /// Makes menu selection exclusive: the clicked MenuToggler is selected and every other
        /// child of Menu is cleared. The foreach casts each child, so Menu must hold only
        /// MenuToggler children or the loop throws InvalidCastException.
        /// </summary>
        private void TogglerUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MenuToggler sm = sender as MenuToggler;

            foreach (MenuToggler m in Menu.Children)
                if (m != sm) m.IsSelected = false;
                else m.IsSelected = true;

        }

        /// <summary>
        /// Highlights the clicked profile icon by rebuilding its CroppedBitmap with the same
        /// SourceRect over the coloured sprite sheet picked by icon_foreground, then returns the
        /// previously selected icon to the plain sheet picked by icon_background. Keeping
        /// SourceRect keeps each icon at its own cell; only the sheet behind it changes. Clicking
        /// the already selected image returns at once, so an icon is never un-highlighted by a
        /// second click.
        /// </summary>
        private void ProfileImageUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Selected == (sender as Image))
                return;

            Image sm = sender as Image;
            CroppedBitmap source = sm.Source as CroppedBitmap;
            CroppedBitmap newImage;

            // Source and SourceRect are set between BeginInit and EndInit because a CroppedBitmap
            // takes them only during initialization.
            newImage = new CroppedBitmap();
            newImage.BeginInit();
            newImage.SourceRect = source.SourceRect;
            if (icon_foreground == "red")
                newImage.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_r.png"));
            if (icon_foreground == "blue")
                newImage.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_b.png"));
            if (icon_foreground == "white")
                newImage.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_w.png"));
            newImage.EndInit();
            sm.Source = newImage;

            // Selected is null until the first click, so only then is there no previous icon to
            // restore.
            if (Selected != null)
            {
                source = Selected.Source as CroppedBitmap;

                newImage = new CroppedBitmap();
                newImage.BeginInit();
                newImage.SourceRect = source.SourceRect;
                if (icon_background == "white_transparent")
                    newImage.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_wo.png"));
                else newImage.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png"));
                newImage.EndInit();
                Selected.Source = newImage;
            }
            // Button_Click later copies this image's Source and Uid into the new profile's icon.
            Selected = sm;
        }

        /// <summary>
        /// Opens the popup of the hovered toggler, placed at the toggler's horizontal offset in a
        /// 150 by 70 rectangle. Togglers without an InnerGrid do nothing.
        /// </summary>
        private void MBI_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MenuToggler sm = sender as MenuToggler;
            Popup pop = sm.InnerGrid;
            if (pop != null)
            {
                var locationInTwoDSpace = VisualTreeHelper.GetOffset(sm);

                var xInTwoDSpace = locationInTwoDSpace.X;


                pop.Placement = PlacementMode.Relative;
                pop.PlacementRectangle = new Rect(xInTwoDSpace, 0, 150, 70);
                // Removing before adding keeps the popup from being added to ContentGrd twice,
                // which WPF rejects because an element can have only one parent.
                if (ContentGrd.Children.Contains(pop))
                    ContentGrd.Children.Remove(pop);
                ContentGrd.Children.Add(pop);
                pop.IsOpen = true;
            }
        }

        public void MenuSelected(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Moves the profile wizard from step two to step three: sets the step title, shows the
        /// step-three buttons and body and hides step two. Selected must already be set by
        /// ProfileImageUp, or reading its Source throws NullReferenceException.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            InitTestTitle(Program.MainWindowLocal.GetString("create_profile_title_1_1"), Program.MainWindowLocal.GetString("create_profile_title_1_2"));

            s3Btns.Visibility = Visibility.Visible;
            s2Nextbtn.Visibility = s2Body.Visibility = Visibility.Hidden;

            SelectedIcon.Source = Selected.Source;
            SelectedIcon.Uid = Selected.Uid;

            s3Body.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Moves to step four only when CreateProfile returns true; on false the wizard stays on
        /// step three with its fields intact. Step four shows the saved icon and the entered name,
        /// swaps TestCloseButton2 for s4Endbtn, and then calls MenuAfterTest.
        /// </summary>
        private void s3Nextbtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CreateProfile())
                return;

            InitTestTitle(Program.MainWindowLocal.GetString("create_profile_title_2_1"), Program.MainWindowLocal.GetString("create_profile_title_2_2"));

            s3Btns.Visibility = Visibility.Hidden;
            s3Body.Visibility = Visibility.Hidden;
            SavedIcon.Source = Selected.Source;
            ProfileNameTB.Text = ProfileName.Text;

            s4Body.Visibility = Visibility.Visible;

            s4Endbtn.Visibility = Visibility.Visible;

            TestCloseButton2.Visibility = Visibility.Hidden;

            MenuAfterTest();
        }

        /// <summary>
        /// Leaves the first wizard step: shows the step-two body, its Next button and the title,
        /// and hides step one.
        /// </summary>
        private void s1btn_Click(object sender, RoutedEventArgs e)
        {
            s2Nextbtn.Visibility = s2Body.Visibility = TestTitle.Visibility = Visibility.Visible;
            s1btn.Visibility = s1Body.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs checkNews each time the window becomes visible, including after Window_Closing has
        /// hidden it and it is shown again.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                checkNews();
            }
        }

        private string GetVersion()
        {
            int t = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
            return t + "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor + ".0";
        }

        private string GetBuild()
        {
            return "" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
        }

        private void Window_DragEnter(object sender, System.Windows.DragEventArgs e)
        {

        }

        /// <summary>
        /// Settings are written on both paths. With chClose checked the close is cancelled and the
        /// window only hidden, so the application keeps running; otherwise Program.miExit_Click is
        /// called.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (chClose.IsChecked == true)
            {
                writeSetting();
                this.Hide();
                e.Cancel = true;
            }
            else
            {
                writeSetting();
                Program.miExit_Click(null, null);
            }
        }

        private void CloseBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The (bool) casts of the nullable IsChecked values throw InvalidOperationException if a
        /// control is in the indeterminate (null) state.
        /// </summary>
        private void writeSetting()
        {
            Program.Settings.Fields.chClose = (bool)chClose.IsChecked;
            Program.Settings.Fields.chUpdate = (bool)chUpdate.IsChecked;
            Program.Settings.Fields.rb_LangEn = (bool)rb_LangEn.IsChecked;
            Program.Settings.Fields.rb_LangRu = (bool)rb_LangRu.IsChecked;
            Program.Settings.Fields.rb_LangEs = (bool)rb_LangEs.IsChecked;
            Program.Settings.Fields.rb_LangPt = (bool)rb_LangPt.IsChecked;
            Program.Settings.Fields.rb_LangJa = (bool)rb_LangJa.IsChecked;
            Program.Settings.Fields.rb_LangKo = (bool)rb_LangKo.IsChecked;
            Program.Settings.Fields.rb_LangZh = (bool)rb_LangZh.IsChecked;

            Program.Settings.WriteXml();
        }

        /// <summary>
        /// Loads the XML first so Fields hold the stored values before the controls are set from
        /// them.
        /// </summary>
        private void readSetting()
        {
            Program.Settings.ReadXml();
            chClose.IsChecked = ((bool)Program.Settings.Fields.chClose);
            chUpdate.IsChecked = (bool)Program.Settings.Fields.chUpdate;


            // On first run the language comes from the current thread culture: the first of ru,
            // en, es, pt, ja, ko, zh found anywhere in the culture name wins, otherwise English.
            // Example: "pt-BR" selects Portuguese. A two-letter pattern matches as those two
            // letters or not at all, so a length of 2 means found.
            if (Program.Settings.Fields.firstRun) {
                Program.Settings.Fields.rb_LangRu = false;
                Program.Settings.Fields.rb_LangEn = false;
                Program.Settings.Fields.rb_LangEs = false;
                Program.Settings.Fields.rb_LangPt = false;
                Program.Settings.Fields.rb_LangJa = false;
                Program.Settings.Fields.rb_LangKo = false;
                Program.Settings.Fields.rb_LangZh = false;
                CultureInfo info = System.Threading.Thread.CurrentThread.CurrentCulture;
                string culture_code = info.Name;
                Match answ = Regex.Match(culture_code, "ru");
                if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangRu = true;
                else
                {
                    answ = Regex.Match(culture_code, "en");
                    if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangEn = true;
                    else {
                        answ = Regex.Match(culture_code, "es");
                        if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangEs = true;
                        else {
                            answ = Regex.Match(culture_code, "pt");
                            if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangPt = true;
                            else {
                                answ = Regex.Match(culture_code, "ja");
                                if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangJa = true;
                                else {
                                    answ = Regex.Match(culture_code, "ko");
                                    if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangKo = true;
                                    else {
                                        answ = Regex.Match(culture_code, "zh");
                                        if (answ.ToString().Length == 2) Program.Settings.Fields.rb_LangZh = true;
                                        else Program.Settings.Fields.rb_LangEn = true;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // Exactly the flags set above are copied to the radio buttons, so on first run one
            // language button is checked.
            rb_LangEn.IsChecked = ((bool)Program.Settings.Fields.rb_LangEn);
            rb_LangRu.IsChecked = ((bool)Program.Settings.Fields.rb_LangRu);
            rb_LangEs.IsChecked = ((bool)Program.Settings.Fields.rb_LangEs);
            rb_LangPt.IsChecked = ((bool)Program.Settings.Fields.rb_LangPt);
            rb_LangJa.IsChecked = ((bool)Program.Settings.Fields.rb_LangJa);
            rb_LangKo.IsChecked = ((bool)Program.Settings.Fields.rb_LangKo);
            rb_LangZh.IsChecked = ((bool)Program.Settings.Fields.rb_LangZh);
        }

        /// <summary>
        /// Acts as a one-shot: stops itself and re-arms upfate_flag, so a new update check is
        /// allowed one second after SetEnableUpdate(true).
        /// </summary>
        void timer_Tick(object sender, System.EventArgs e)
        {
            timer.Stop();
            upfate_flag = true;
        }

        /// <summary>
        /// With true, schedules the flag to be re-armed after 1000 ms. Removing the handler before
        /// adding it keeps exactly one subscription however often this is called. With false, the
        /// flag is cleared at once, which blocks checks immediately.
        /// </summary>
        void SetEnableUpdate(bool update_enable_flag)
        {
            if (update_enable_flag == true)
            {
                timer.Interval = 1000;
                timer.Tick -= new System.EventHandler(timer_Tick);
                timer.Tick += new System.EventHandler(timer_Tick); ;
                timer.Start();
            }
            else
            {
                upfate_flag = false;
                var popup = Help.InnerGrid;
                var con = popup.Child as Grid;
                var sp = con.Children[0] as StackPanel;
                var txt = sp.Children[3] as TextBlock;
            }
        }
        bool GetEnableUpdate()
        {
            return upfate_flag;
        }

        /// <summary>
        /// Runs on a worker thread, so every window change goes through Dispatcher.BeginInvoke,
        /// which queues the work and does not wait for it. The progress box ubox is shown first;
        /// when the flag allows, a JSON-RPC "updates" request is posted with the app id, version,
        /// build and OS, and each outcome hides ubox and shows one dialog.
        /// </summary>
        void Help_Update_thread()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ubox.ShowMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_5"));
            }));
            if (GetEnableUpdate())
            {
                string app = "petralex-win";
                string os = "Windows";
                string resp = "";
                // Sends the body without waiting for a 100-Continue reply; this
                // ServicePointManager setting applies to the whole process.
                System.Net.ServicePointManager.Expect100Continue = false;
                var httpWebRequest = (HttpWebRequest)WebRequest.Create("http://api.apps.vendor.example/hamm");
                httpWebRequest.ContentType = "text/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.Proxy = proxy;
                StreamWriter streamWriter = null;
                // Opening the request stream is where connection failures surface; any exception
                // here reports update_text_2 and ends the check.
                try
                {
                    streamWriter = new StreamWriter(httpWebRequest.GetRequestStream());
                }
                catch
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        ubox.Hide();
                        dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                    }));
                    return;
                }
                // Close sends the body and releases the request stream before GetResponse is
                // called; the using block then disposes the writer a second time, which is
                // harmless.
                using (streamWriter)
                {
                    // The build is inserted without quotes as a JSON number. Example: version
                    // "2.3.0" and build 5 give "version": "2.3.0", "build": 5.
                    string json = "{\"jsonrpc\": \"2.0\", \"method\": \"updates\", \"params\": {\"app\": \"" + app + "\", \"version\": \"" + GetVersion() + "\", \"build\": " + GetBuild() + ", \"os\": \"" + os + "\"}, \"id\": 3}";
                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();

                    try
                    {
                        var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            resp = streamReader.ReadToEnd();
                        }
                    }
                    catch (WebException ex)
                    {
                        // A 407 from the proxy opens ProxyBox with argument 1 in place of the
                        // generic error; every other failure shows update_text_2.
                        if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
                        {
                            var resp_http = (HttpWebResponse)ex.Response;
                            if (resp_http.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    ubox.Hide();
                                    ProxyBox DialogBox = new ProxyBox(1); // выбор типа аунтофикации прокси
                                    Uri iconUri = new Uri("pack://application:,,,/Petralex;component/Resources/ico_256.ico", UriKind.RelativeOrAbsolute);
                                    DialogBox.Icon = BitmapFrame.Create(iconUri);
                                    DialogBox.setLang(current_cult_info);
                                    DialogBox.ShowDialogMessage(GetDialogPosition(), "");
                                }));
                                return;
                            }
                        }
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            ubox.Hide();
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                        }));
                        return;
                    }
                    // A reply with an error, or without the version and build read below, is shown
                    // as a failed check.
                    if (System.Text.RegularExpressions.Regex.IsMatch(resp, "\"error\":") || !System.Text.RegularExpressions.Regex.IsMatch(resp, @"\d+.\d+.\d+")
                        || !System.Text.RegularExpressions.Regex.IsMatch(resp, @"""build""\s*:\s*\d+\s*,"))
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            ubox.Hide();
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                        }));
                        return;
                    }
                    // The server version is the first match of the pattern in the whole reply,
                    // stored back into app; the build is the digits of the first "build": N,
                    // fragment. Example: a reply with "2.4.0" and "build": 17, gives app "2.4.0"
                    // and build "17".
                    Match a = System.Text.RegularExpressions.Regex.Match(resp, @"\d+.\d+.\d+");
                    app = a.ToString();
                    string version_build_text = @"""build""\s*:\s*\d+\s*,";
                    a = System.Text.RegularExpressions.Regex.Match(resp, version_build_text);
                    string build = a.ToString();
                    a = System.Text.RegularExpressions.Regex.Match(build, @"\d+");
                    build = a.ToString();
                    string url = "";
                    // Only the second match is used. The matched fragment is stripped of its key,
                    // its quotes, the JSON escape backslashes and spaces. Example:
                    // url":"a\/b.msi"} becomes a/b.msi.
                    a = System.Text.RegularExpressions.Regex.Match(resp, @"url"":""\s""[^\s]""}");  //start поиск ссылки на обновление
                    a = System.Text.RegularExpressions.Regex.Match(resp, @"url"":""\S+""}");

                    url = a.ToString().Replace("url\":", "");
                    url = url.Replace("\"}", "");
                    url = url.Replace("\"", "");
                    url = url.Replace("\\", "");
                    url = url.Replace(" ", "");   //end  поиск ссылки на обновление
                    // An update is offered when the server version is higher, or equal with a
                    // higher build. Example: local 2.3.0 build 5 against server 2.3.0 build 6
                    // offers it; against server 2.2.9 build 99 it does not.
                    Version b = new Version(GetVersion());
                    Version c = new Version(app);
                    if ((c > b) || ((c == b) && (Convert.ToInt32(build) > Convert.ToInt32(GetBuild()))))
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            ubox.Hide();
                            dialog.SetTitle(Program.MainWindowLocal.GetString("update_text_6"));
                            Topmost = false;
                            dialog.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_1"));
                            dialog.DialogBoxRefreshLang();
                            Topmost = false;
                            // Per the existing comment, result 1 means the Yes button; a malformed
                            // url makes LoadFile throw, which shows update_text_2 here.
                            if (dialog.result == 1) //Pressed YES button
                            {
                                try
                                {
                                    LoadFile(url);
                                }
                                catch
                                {
                                    ubox.Hide();
                                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                                }
                            }
                        }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            ubox.Hide();
                            dialog_ok.SetTitle(Program.MainWindowLocal.GetString("update_text_5"));
                            Topmost = false;
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_4"));
                            dialog_ok.DialogBoxRefreshLang();
                            Topmost = false;
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Synchronous variant that runs on the calling thread. It sends build "0" and compares
        /// versions only, never builds. The flag is cleared at the start so overlapping calls skip,
        /// and SetEnableUpdate(true) re-arms it on every exit except when Yes was pressed and
        /// LoadFile returned without throwing.
        /// </summary>
        void Help_Update()  //без потока
        {
            timer_update.Stop();
            if (GetEnableUpdate())
            {
                SetEnableUpdate(false);
                string app = "petralex-win";
                string version = GetVersion();
                string build = "0";
                string os = "Windows";
                string resp = "";
                try
                {
                    System.Net.ServicePointManager.Expect100Continue = false;
                    var httpWebRequest = (HttpWebRequest)WebRequest.Create("http://api.apps.vendor.example/hamm");
                    httpWebRequest.ContentType = "text/json";
                    httpWebRequest.Method = "POST";
                    httpWebRequest.Proxy = proxy;
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string json = "{\"jsonrpc\": \"2.0\", \"method\": \"updates\", \"params\": {\"app\": \"" + app + "\", \"version\": \"" + version + "\", \"build\": " + build + ", \"os\": \"" + os + "\"}, \"id\": 3}";
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();

                        var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            resp = streamReader.ReadToEnd();
                        }
                        // An error reply returns early after re-arming the flag.
                        if (System.Text.RegularExpressions.Regex.IsMatch(resp, "\"error\":")){
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));                            
                            SetEnableUpdate(true);
                            return;
                        }
                        Match a = System.Text.RegularExpressions.Regex.Match(resp, @"\d+.\d+.\d+");
                        version = a.ToString();
                        string url = "";
                        a = System.Text.RegularExpressions.Regex.Match(resp, @"url"":""\s""[^\s]""}");  //start поиск ссылки на обновление
                        a = System.Text.RegularExpressions.Regex.Match(resp, @"url"":""\S+""}");

                        url = a.ToString().Replace("url\":", "");
                        url = url.Replace("\"}", "");
                        url = url.Replace("\"", "");
                        url = url.Replace("\\", "");
                        url = url.Replace(" ", "");   //end  поиск ссылки на обновление
                        Version b = new Version(GetVersion());
                        Version c = new Version(version);
                        if (c > b)
                        {
                            dialog.SetTitle(Program.MainWindowLocal.GetString("update_text_6"));
                            dialog.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_1"));
                            dialog.DialogBoxRefreshLang();
                            if (dialog.result == 1) //Pressed YES button
                            {
                                try
                                {
                                    LoadFile(url);
                                }
                                catch
                                {
                                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                                    SetEnableUpdate(true);
                                }
                            }
                            else SetEnableUpdate(true);
                        }
                        else
                        {
                            dialog_ok.SetTitle(Program.MainWindowLocal.GetString("update_text_5"));
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_4"));
                            dialog_ok.DialogBoxRefreshLang();
                            SetEnableUpdate(true);
                        }
                    }
                }
                catch
                {
                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                    SetEnableUpdate(true);
                }
            }
        }

        /// <summary>
        /// Resets the progress box and downloads to a fixed file in the settings directory. Each
        /// handler is removed before it is added, so the shared webClient keeps exactly one
        /// subscription each across repeated calls. A malformed url makes new Uri throw to the
        /// caller.
        /// </summary>
        private void LoadFile(string url)
        {
            cnt++;
            dbox.SetProgress(0);

            filename_update = PetralexAgent.ConfigData.settings_dir + "\\petralex_update.msi";
            var uri = new Uri((string)url);

            webClient.DownloadProgressChanged -= webClient_DownloadProgressChanged;
            webClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            webClient.DownloadProgressChanged += webClient_DownloadProgressChanged;
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            try
            {
                // Errors from starting the download, for example NotSupportedException when
                // webClient is already busy, are swallowed; the progress box is shown either way.
                webClient.DownloadFileAsync(uri, filename_update);
            }
            catch
            {
            }

            dbox.ShowBox(GetDialogPosition());
        }

        /// <summary>
        /// A failed or cancelled download shows update_text_2. Otherwise the running processes are
        /// scanned for the installer's process name, and the file is started only when none is
        /// found. The window is minimized and the .msi is started through the shell, which opens it
        /// with its registered handler; start errors are only logged.
        /// </summary>
        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            cnt++;
            dbox.Hide();
            // A failed or cancelled download leaves no whole installer to start.
            if (e.Error != null || e.Cancelled)
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
                return;
            }
            var process_name = "petralex_update";
            bool process_find = false;
            Process[] pr = Process.GetProcesses();
            try
            {
                foreach (Process p in pr)
                {
                    if (p.ProcessName == process_name)
                    {
                        process_find = true;
                    }
                }
            }
            catch (InvalidOperationException) { }
            if (!process_find)
            {
                var proc = new Process();
                try 
                {

                    this.WindowState = System.Windows.WindowState.Minimized;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.FileName = filename_update;
                    proc.Start();
                }
                catch (Exception error)
                {
                    Program.log.Error(error.Message);
                    Program.log.Error(error); 
                }
            }
        }

        /// <summary>
        /// Does the same process check and launch as the completion handler, without the error
        /// check or minimizing. It sets filename_update itself, so it works even when LoadFile has
        /// not run.
        /// </summary>
        void webClient_DownloadFileCompleted_test(object sender, AsyncCompletedEventArgs e)
        {
            cnt++;
            var process_name = "petralex_update";
            bool process_find = false;
            Process[] pr = Process.GetProcesses();
            try
            {
                foreach (Process p in pr)
                {
                    if (p.ProcessName == process_name)
                    {
                        process_find = true;
                    }
                }
            }
            catch (InvalidOperationException) { }
            filename_update = PetralexAgent.ConfigData.settings_dir + "\\petralex_update.msi";
            if (!process_find)
            {
                var proc = new Process();
                try
                {
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.FileName = filename_update;
                    proc.Start();
                }
                catch (Exception error)
                {
                    Program.log.Error(error.Message);
                    Program.log.Error(error);
                }
            }
        }

        /// <summary>
        /// Forwards the 0 to 100 percentage from webClient to the progress box.
        /// </summary>
        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            dbox.SetProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Checking chUpdate starts timer_update and unchecking stops it; each update check also
        /// stops it at its start.
        /// </summary>
        private void chUpdate_Checked(object sender, RoutedEventArgs e)
        {
            timer_update.Start();
        }

        private void chUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            timer_update.Stop();
        }

        /// <summary>
        /// Starts Help_Update_thread only when no earlier check thread is alive, so repeated clicks
        /// during a check start no second request. timer_update is stopped here and not restarted
        /// by this method.
        /// </summary>
        public void Help_Update(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            timer_update.Stop();
            if (update_thread == null || !update_thread.IsAlive)
            {
                update_thread = new Thread(new ThreadStart(Help_Update_thread));
                update_thread.Start();
            } 
            restoreMenu();
        }

        /// <summary>
        /// SaveDefaultActiveDevice runs before the default is switched, so the previous default
        /// render device is what gets recorded. The device named in settings then becomes the
        /// default render endpoint, even when the audio thread is already running.
        /// audio_thread_func starts at Highest priority only when no earlier audio thread is alive.
        /// </summary>
        public  void audio_start(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SaveDefaultActiveDevice();

            SetDefaultRender(Program.Settings.Fields.PetralexDeviceFriendlyName, SetDefaultRenderOpts.ByDeviceFriendlyName);

            if (audio_thread == null || !audio_thread.IsAlive)
            {
                audio_thread = new Thread(new ThreadStart(audio_thread_func));
                audio_thread.Priority = ThreadPriority.Highest;
                audio_thread.Start();
            }   
        }
    }
}
