/*
 * Runs the hearing test inside the main window and handles the check for a second running copy of
 * the app. RunTest refreshes the device lists, pauses processing through Program.ProcessOff and
 * shows the intro panel. test_step2_2 picks an 8- or 13-frequency list and resets step_count. Each
 * bTest2_click moves one step, first through the left-ear frequencies and then the right-ear ones,
 * and after the last step it calls test_step3. Two Windows Forms timers crop bitmaps to animate
 * the waves beside the headset. checkForApp and WndProc use a broadcast window message so that a
 * second launch brings the running window forward.
 */
#region

using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Cache;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using NAudio;
using NAudio.CoreAudioApi;
using NAudio.Dsp;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Petralex.Controls;
using PetralexAgent;
using AlraLio;
using Binding = System.Windows.Data.Binding;
using Color = System.Windows.Media.Color;
using Line = System.Windows.Shapes.Line;
using TextBox = System.Windows.Controls.TextBox;
using Point = System.Drawing.Point;
using Microsoft.Win32;

#endregion

namespace Petralex
{
    /// <summary>
    ///     Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Win32 handle value that makes PostMessage deliver the message to every top-level window.
        /// checkForApp uses it to reach the window that is already running.
        /// </summary>
        public const int HWND_BROADCAST = 0xffff;
        public const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Returns a system-wide message id for a string. Every process that registers the same
        /// string gets the same id, which lets separate instances understand each other's message.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int RegisterWindowMessage(string message);

        /// <summary>
        /// Queues the message and returns at once without waiting for it to be handled.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// One-based position in the test. Steps 1 to LNum test the left ear and LNum+1 to 2*LNum
        /// test the right ear. It is reset to 0 when a test starts or finishes.
        /// </summary>
        private int step_count;

        /// <summary>
        /// Passed to every BitmapImage built in the wave tick handlers, so each frame loads its
        /// source with the cache bypassed.
        /// </summary>
        private RequestCachePolicy ch = new RequestCachePolicy(
            RequestCacheLevel.BypassCache);

        /// <summary>
        /// Current crop width in pixels of the left and right wave frames. Each tick adds 2, and
        /// the sweep wraps back to 1 once the width reaches 80.
        /// </summary>
        private int x_left, x_right;

        private const string MUTEXNAME = "PETRALEXApp";
        private static HwndSource src;
        private Border ppup;
        private bool upfate_flag;
        public MMDeviceCollection ActiveDevices;
        public MMDeviceEnumerator DevEnum;

        private SolidColorBrush brush_red;
        private SolidColorBrush brush_green;
        private SolidColorBrush brush_text;

        private System.Windows.Forms.Timer timer_test;
        private System.Windows.Forms.Timer timer_left;
        private System.Windows.Forms.Timer timer_right;
        private System.Windows.Forms.Timer timer_update;

        /// <summary>
        /// Applied to the left and right timers each time a sweep finishes. It sets the pause
        /// before the next sweep begins.
        /// </summary>
        private int animation_interval;

        private string Start;
        private string Stop;
        private string PlusIconText;
        private string profile_edit_tooltip;
        private string profile_delete_tooltip;

        private int id_row_ed;

        /// <summary>
        /// Holds the frequency list and the counts LNum and RNum for the test being run. The test
        /// calls test_step on it for each step and test_stop when it ends.
        /// </summary>
        AuditoryToster ProfileForAdding;

        private CornerRadius cr;

        private DialogBox dialog;
        public DialogBox dialog_ok;

        private Thickness start_path_left, start_path_right;

        public IWebProxy proxy;

        #region Settings

        private MMDevice DefaultMultimediaDevice;
        private MMDevice DefaultCommunicationsDevice;

        private MMDevice CurrentDeviceRender;
        private MMDevice CurrentDeviceCapture;

        private string icon_foreground;
        private string icon_background;
        #endregion

        private Image Selected, SelectedRight, Reselect;
        public Thread update_thread;
        private int cnt;

        private BufferedWaveProvider bufferedWaveProvider;
        private WasapiOut wasapi_out;
        private WasapiCapture wasapi_in;
        private VoiceEffectsLibrary.Petralex PetralexWorker;
        public Thread audio_thread;
        private BufferedWaveProvider bufferedWaveProvider_temp;
        public double gain_petralex;
        public float vol_petralex;
        private MediaFoundationResampler resampler;
        public Thread feedback_thread;

        private CultureInfo current_cult_info;

        /// <summary>
        /// Starts again from the first step but, unlike bStartTest_click, does not call
        /// SaveProfileContext first.
        /// </summary>
        private void bTestMode_click(object sender, RoutedEventArgs e)
        {
            test_step2_2();
        }

        /// <summary>
        /// Casts every child to RadioButton, so any other kind of child in the panel throws
        /// InvalidCastException.
        /// </summary>
        private void UnCheckRadioButtons(StackPanel sp_frcs)
        {
            for (int i = 0; i < sp_frcs.Children.Count; i++)
            {
                RadioButton tes = (RadioButton)sp_frcs.Children[i];
                tes.IsChecked = false;
            }
        }

        /// <summary>
        /// Once three or more profiles are saved, a new test is blocked: the warning replaces the
        /// intro, and the start button is disabled and hidden.
        /// </summary>
        private void intro()
        {
            int c = Program.profiles.tProfiles.Rows.Count;
            if (c >= 3)
            {
                tbWarning.Text = Program.MainWindowLocal.GetString("mwMaxProfilesWarning");
                tbIntro.Visibility = Visibility.Hidden;
                tbWarning.Visibility = Visibility.Visible;
                bStartTest.IsEnabled = false;
                bStartTest.Visibility = Visibility.Hidden;
            }
            else
            {
                tbIntro.Visibility = Visibility.Visible;
                tbWarning.Visibility = Visibility.Hidden;
                bStartTest.IsEnabled = true;
                bStartTest.Visibility = Visibility.Visible;
            }
        }

        private void bStartTest_click(object sender, RoutedEventArgs e)
        {
            SaveProfileContext();
            test_step2_2();
        }

        /// <summary>
        /// Only opens the first test panel when Program.CheckActiveRealRenders returns true.
        /// Processing has already been switched off by SaveStateBeforeTest before that check runs.
        /// </summary>
        public void RunTest()
        {
            RefreshAudioDevicesLists();
            SaveStateBeforeTest();

            if (Program.CheckActiveRealRenders())
            {
                test_step1();
            }
        }

        /// <summary>
        /// The -40 top margins move the body and volume panel up into the space of the hidden menu.
        /// MenuAfterTest sets both margins back to zero.
        /// </summary>
        private void test_step1()
        {
            HidePanels();

            intro();
            Hidden2View(s0Body);

            Menu.Visibility = Visibility.Hidden;

            s0Body.Margin = new Thickness(0, -40, 0, 0);
            VolumeSP.Margin = new Thickness(0, -40, 0, 0);

            TestCloseButton1.Visibility = Visibility.Visible;
        }

        private void test_step2()
        {
            Hidden2View(gTestMode);
        }

        /// <summary>
        /// The choice of radio button decides both the frequency list and which radio panel sp_frcs
        /// points to. LNum and RNum equal the list length, and bTest2_click selects panel children
        /// by step index, so the order of the panel children must match frc.
        /// </summary>
        private void test_step2_2()
        {
            step_count = 0;
            if (rbTestMode_1.IsChecked == true)
            {
                sp_frcs = sp_frcs1;
                UnCheckRadioButtons(sp_frcs);
                ProfileForAdding.LNum = 8;
                ProfileForAdding.RNum = 8;
                float[] frc_temp = { 125, 250, 500, 1000, 2000, 3000, 4000, 8000 };
                ProfileForAdding.frc = frc_temp;
            }
            else
            {
                sp_frcs = sp_frcs2;
                UnCheckRadioButtons(sp_frcs);
                ProfileForAdding.LNum = 13;
                ProfileForAdding.RNum = 13;
                float[] frc_temp = { 125, 250, 500, 1000, 2000, 3000, 4000, 8000, 10000, 12000, 14000, 16000, 18000 };
                ProfileForAdding.frc = frc_temp;
            }

            TestViewPanel.Background = (Brush)FindResource("PABrush");

            sp_frcs1.Visibility = Visibility.Hidden;
            sp_frcs2.Visibility = Visibility.Hidden;
            sp_frcs.Visibility = Visibility.Visible;

            TestViewPanel.Child = Test;
            Test.Visibility = Visibility.Visible;
            TestViewPanel.Visibility = Visibility.Visible;
            s1Body.Visibility = Visibility.Visible;
            s1btn.Visibility = Visibility.Hidden;
            s1btn2.Visibility = Visibility.Visible;
            s1btn3.Visibility = Visibility.Hidden;
            bb.Background = brush_green;

            s0Body.Visibility = Visibility.Hidden;

            RightWaves.Visibility = Visibility.Hidden;
            LeftWaves.Visibility = Visibility.Hidden;

            test_headset_left.Visibility = Visibility.Visible;
            test_headset_right.Visibility = Visibility.Hidden;

            TestCloseButton2.Visibility = Visibility.Visible;

            // Copies the width s1btn2 had at the last layout pass so all three buttons share it.
            // Only s1btn1 stays visible after this.
            s1btn1.Width = s1btn2.ActualWidth;
            s1btn3.Width = s1btn2.ActualWidth;
            s1btn1.Visibility = Visibility.Visible;
            s1btn2.Visibility = Visibility.Hidden;
            s1btn3.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// After stopping the timers, it sets both widths to 1 and calls each tick by hand. Each
        /// tick adds 2, so a 3-pixel frame is drawn and the images are left at the start of a
        /// sweep.
        /// </summary>
        private void StopAnimation()
        {
            timer_left.Stop();
            timer_right.Stop();

            x_left = 1;
            x_right = 1;

            timer_left_Tick(null, null);
            timer_right_Tick(null, null);
        }

        private void StartAnimation()
        {
            x_left = 1;
            x_right = 1;
            timer_left.Start();
            timer_right.Start();
        }

        /// <summary>
        /// Draws one frame of the left waves. The mask is the left-most x_left pixels of
        /// waves_left_animation. The picture is the right-most x_left pixels of an 80-pixel span of
        /// the gradient image. For example, x_left = 21 crops the mask at (0,0,21,66) and the
        /// gradient at (59,0,21,66). Widths grow through 3, 5, …, 79; at 81 the else branch resets
        /// the width and restarts the timer.
        /// </summary>
        private void timer_left_Tick(object sender, EventArgs e)
        {
            x_left += 2;

            if (x_left < 80)
            {
                Image test = new Image();
                CroppedBitmap cb1 = new CroppedBitmap();
                cb1.BeginInit();
                cb1.SourceRect = new Int32Rect(0, 0, x_left, 66);
                cb1.Source =
                    new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/waves_left_animation.png"),
                            ch);
                cb1.EndInit();
                test.Source = cb1;

                cb1 = new CroppedBitmap();
                cb1.BeginInit();
                cb1.SourceRect = new Int32Rect(80 - x_left, 0, x_left, 66);
                cb1.Source =
                    new BitmapImage(
                        new Uri("pack://application:,,,/Petralex;component/Resources/waves_gradient_left_animation.png"),
                            ch);
                cb1.EndInit();
                left_im.Source = cb1;

                ImageBrush tex = new ImageBrush(test.Source);
                left_im.OpacityMask = tex;
            }
            else
            {
                // Stopping and starting the timer with animation_interval makes the pause between
                // sweeps count from this moment.
                timer_left.Stop();

                x_left = 1;
                timer_left.Interval = animation_interval;
                timer_left.Start();
            }
        }

        /// <summary>
        /// Mirror of the left tick. The mask comes from the right end of a 120-pixel span, and the
        /// gradient from its left edge. For example, x_right = 21 crops the mask at (99,0,21,66)
        /// and the gradient at (0,0,21,66).
        /// </summary>
        private void timer_right_Tick(object sender, EventArgs e)
        {
            x_right += 2;

            if (x_right < 80)
            {
                Image test = new Image();
                CroppedBitmap cb1 = new CroppedBitmap();
                cb1.BeginInit();
                cb1.SourceRect = new Int32Rect(120 - x_right, 0, x_right, 66);
                cb1.Source =
                    new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/waves_right_animation.png"),
                            ch);
                cb1.EndInit();
                test.Source = cb1;

                cb1 = new CroppedBitmap();
                cb1.BeginInit();
                cb1.SourceRect = new Int32Rect(0, 0, x_right, 66);
                cb1.Source =
                    new BitmapImage(
                        new Uri("pack://application:,,,/Petralex;component/Resources/waves_gradient_right_animation.png"),
                            ch);
                cb1.EndInit();
                right_im.Source = cb1;

                ImageBrush tex = new ImageBrush(test.Source);
                right_im.OpacityMask = tex;
            }
            else
            {
                timer_right.Stop();

                x_right = 1;
                timer_right.Interval = animation_interval;
                timer_right.Start();
            }
        }

        /// <summary>
        /// Animates the margin from start_path to stop_path while the Height grows from 0 to 36
        /// (the values held in the opacity-named locals). Both run for 4 seconds and repeat
        /// forever.
        /// </summary>
        private void BeginAnimationWaves(Image image, Thickness start_path, Thickness stop_path)
        {
            double start_opacity = 0;
            double stop_opacity = 36;

            ThicknessAnimation marginAnimation = new ThicknessAnimation();

            marginAnimation.From = start_path;
            marginAnimation.To = stop_path;
            marginAnimation.Duration = TimeSpan.FromSeconds(4);
            marginAnimation.RepeatBehavior = RepeatBehavior.Forever;

            DoubleAnimation heightAnimation = new DoubleAnimation();

            heightAnimation.From = start_opacity;
            heightAnimation.To = stop_opacity;
            heightAnimation.Duration = TimeSpan.FromSeconds(4);
            heightAnimation.RepeatBehavior = RepeatBehavior.Forever;

            image.BeginAnimation(MarginProperty, marginAnimation);
            image.BeginAnimation(HeightProperty, heightAnimation);
        }

        /// <summary>
        /// Ends the test display. Icon colours are set before InitProfileIcons2 so the icons are
        /// built with them. Calling ProfileImageUp with null arguments selects the first icon.
        /// LoadStateAfterTest then turns processing back on and reloads the settings.
        /// </summary>
        private void test_step3()
        {
            StopAnimation();
            HideAll(Test);

            icon_foreground = "white";
            icon_background = "white_transparent";

            InitProfileIcons2(ProfIcons);
            ProfileImageUp((Image)ProfIcons.Children[0], null);

            LoadStateAfterTest();

            s2Body.Visibility = Visibility.Visible;
            s2Nextbtn.Visibility = Visibility.Visible;
            TestTitle.Visibility = Visibility.Visible;
            TestCloseButton2.Visibility = Visibility.Visible;

            InitTestTitle(
                Program.MainWindowLocal.GetString("create_profile_title_0_1"),
                Program.MainWindowLocal.GetString("create_profile_title_0_2"));
        }

        /// <summary>
        /// Hides only the direct children of the grid. Their own content keeps its visibility
        /// setting.
        /// </summary>
        private void HideAll(Grid grid)
        {
            for (int i = 0; i < grid.Children.Count; i++)
            {
                grid.Children[i].Visibility = Visibility.Hidden;
            }
        }

        private void bAudiogram_Click(object sender, RoutedEventArgs e)
        {
            test_step3();
        }

        /// <summary>
        /// Worked example with LNum = 8: clicks 1–8 test the left ear and check radio index
        /// step_count-1; clicks 9–16 test the right ear and check index step_count-9; click 17
        /// finishes the test. The right half also uses LNum, which test_step2_2 sets equal to RNum.
        /// When test_step returns 1, a message is shown and step_count is stepped back, so the next
        /// click repeats the same step.
        /// </summary>
        public void bTest2_click(object sender, RoutedEventArgs e)
        {
            step_count += 1;
            if (step_count <= ProfileForAdding.LNum)
            {
                if (ProfileForAdding.test_step(step_count) == 1)
                {
                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("test_text_2"));
                    step_count -= 1;
                    return;
                }

                for (int i = 0; i < sp_frcs.Children.Count; i++)
                {
                    RadioButton tes = (RadioButton)sp_frcs.Children[i];
                    tes.IsChecked = false;
                }
                RadioButton tes1 = (RadioButton)sp_frcs.Children[step_count - 1];
                tes1.IsChecked = true;

                RightWaves.Visibility = Visibility.Hidden;
                LeftWaves.Visibility = Visibility.Visible;

                test_headset_left.Visibility = Visibility.Visible;
                test_headset_right.Visibility = Visibility.Hidden;

                // Restarting the animation puts the left waves back at the start of a sweep for
                // each new frequency.
                StopAnimation();

                StartAnimation();
                // timer_test is restarted on every step, so its interval counts from this click.
                timer_test.Stop();
                timer_test.Start();

            }
            else if (step_count <= ProfileForAdding.LNum * 2)
            {
                if (ProfileForAdding.test_step(step_count) == 1)
                {
                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("test_text_2"));
                    step_count -= 1;
                    return;
                }

                for (int i = 0; i < sp_frcs.Children.Count; i++)
                {
                    RadioButton tes = (RadioButton)sp_frcs.Children[i];
                    tes.IsChecked = false;
                }
                RadioButton tes1 = (RadioButton)sp_frcs.Children[step_count - ProfileForAdding.LNum - 1];
                tes1.IsChecked = true;

                RightWaves.Visibility = Visibility.Visible;
                LeftWaves.Visibility = Visibility.Hidden;

                timer_test.Stop();
                timer_test.Start();

                test_headset_left.Visibility = Visibility.Hidden;
                test_headset_right.Visibility = Visibility.Visible;
            }

            // A plain if rather than else if: only on the step after the last right-ear step does
            // test_step run once more before test_step3 ends the test. step_count is then reset so
            // the next test starts from zero.
            if (step_count > ProfileForAdding.LNum * 2)
            {
                timer_test.Stop();
                if (ProfileForAdding.test_step(step_count) == 1)
                {
                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("test_text_2"));
                    step_count -= 1;
                    return;
                }
                test_step3();

                Program.ProcessOn();

                step_count = 0;
            }
        }
        /// <summary>
        /// Resets the step counter and turns processing off for the length of the test.
        /// </summary>
        private void SaveStateBeforeTest()
        {
            step_count = 0;
            Program.ProcessOff();
        }

        private void LoadStateAfterTest()
        {
            Program.ProcessOn();

            RefreshSettings();
        }

        /// <summary>
        /// Uses the close-button handler with null arguments, so both paths shut the test down the
        /// same way.
        /// </summary>
        public void TestOff()
        {
            TestCloseButton_Click(null, null);
        }

        public void TestCloseButton_Click(object sender, RoutedEventArgs e)
        {
            timer_test.Stop();
            StopAnimation();
            ProfileForAdding.test_stop();

            s4Endbtn_Click(null, null);

            LoadStateAfterTest();
            MenuAfterTest();
        }

        /// <summary>
        /// Same shutdown as TestCloseButton_Click, except it only reloads the settings and does not
        /// call Program.ProcessOn.
        /// </summary>
        public void CloseTest()
        {
            timer_test.Stop();
            StopAnimation();
            ProfileForAdding.test_stop();

            s4Endbtn_Click(null, null);

            RefreshSettings();
            MenuAfterTest();
        }

        private void TestCloseButton2_Click(object sender, RoutedEventArgs e)
        {
            timer_test.Stop();
            ProfileForAdding.test_stop();
            StopAnimation();

            // Topmost is cleared while the confirmation dialog is open, then set back to true
            // whatever the answer.
            this.Topmost = false;
            dialog.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("dialog_test_exit"));
            this.Topmost = true;

            // A result of 1 confirms leaving the test. Any other result keeps the test going.
            if (dialog.result == 1)
            {
                s4Endbtn_Click(null, null);

                LoadStateAfterTest();
                MenuAfterTest();
            }
            else
            {
                // Stepping back one makes the next bTest2_click, which increments first, repeat
                // the interrupted frequency. The guard keeps step_count at 0 or above. The test
                // goes on, so its layout stays.
                if (step_count > 0) step_count--;
                s1btn2.Visibility = Visibility.Hidden;
                s1btn3.Visibility = Visibility.Visible;
            }
        }

        private void MenuAfterTest()
        {
            Menu.Visibility = Visibility.Visible;

            s0Body.Margin = new Thickness(0, 0, 0, 0);
            VolumeSP.Margin = new Thickness(0, 0, 0, 0);
        }

        private void rbTestMode_1_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void rbTestMode_2_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// WaitOne with a zero timeout tries to take the mutex without blocking, and true means
        /// this process now owns it. Any exception is swallowed and leaves isFirst false, which
        /// counts as another copy running. When another copy is found, the method broadcasts the
        /// show message and returns true.
        /// </summary>
        public static bool checkForApp()
        {
            bool isFirst = false;

            try
            {
                isFirst = mutex.WaitOne(TimeSpan.Zero);
            }
            catch (Exception)
            {

            }
            if (!isFirst) // Уже существует процесс приложения
            {
                PostMessage(
                    (IntPtr)HWND_BROADCAST, WM_SHOWFIRSTINSTANCE,
                    IntPtr.Zero, IntPtr.Zero);
                return true;
            }
            return false;
        }
        /// <summary>
        /// On the show message, setting Topmost to true and then false brings the window to the
        /// front without pinning it there. handled is left false and zero is returned, so WPF still
        /// processes every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SHOWFIRSTINSTANCE)
            {
                Topmost = true;
                Show();//отображаем если окно скрыто
                WindowState = WindowState.Normal;//отображаем его в нормальном состоянии
                Topmost = false;
            }
            return IntPtr.Zero;
        }
    }
}
