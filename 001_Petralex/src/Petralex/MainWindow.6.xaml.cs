/*
 * Builds the main window entirely in code. InitializeComponent creates every element field, sizes
 * and styles the window, and nests the elements in grids and stack panels through small helpers.
 * Row 0 holds the menu, version text and close button. Row 1 holds ContentGrd, a white
 * TestViewPanel overlay and a resize grip. ContentGrd puts ViewPanel and HiddenPanel in one cell
 * and the volume panel in a 220-pixel right column, and every page starts inside the hidden
 * HiddenPanel. FindResource throws if the PAWindow or SMTgl style cannot be found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Threading;
using System.Xml.Serialization;
using NAudio.Wave;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Interop;
using Petralex.Controls;
using Forms = System.Windows.Forms;
using System.Windows.Threading;
using AlraLioCore;
using System.Windows.Media.Imaging;
using Media = System.Windows.Media;

namespace Petralex
{
    public delegate void btn_ch_checked(int b);

    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The message number is obtained once, at class initialization, from RegisterWindowMessage
        /// for a fixed string. Being static, the same value is shared by every window.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = RegisterWindowMessage("WM_SHOWFIRSTINSTANCE_PETRALEXApp");
        /// <summary>
        /// Named mutex created at class initialization with initial ownership requested. If a mutex
        /// of that name already exists in another process, this thread does not become its owner,
        /// and this constructor overload does not report which case occurred.
        /// </summary>
        private static readonly Mutex mutex = new Mutex(true, "PETRALEXApp");
        /// <summary>
        /// Shared by all instances and null until assigned.
        /// </summary>
        public static Style ProfImage = null;

        public enum SetDefaultRenderOpts
        {
            ByFriendlyName,
            ByDeviceFriendlyName
        }

        /// <summary>
        /// Grid set as the window's Content. Its auto-sized first row holds the header, and its
        /// second row fills the rest.
        /// </summary>
        internal Grid MG;
        internal TextBlock Version;
        internal System.Windows.Controls.Button bClose;
        internal StackPanel Menu;
        /// <summary>
        /// profiles, MBI and Help are the three header toggles. All three get the SMTgl style and
        /// sit left to right in Menu.
        /// </summary>
        internal MenuToggler profiles;
        internal MenuToggler MBI;
        internal MenuToggler Help;
        /// <summary>
        /// Two columns: pages on the left, and VolumeSP in a fixed 220-pixel column on the right.
        /// Pages listed for column span also cover the volume column.
        /// </summary>
        internal Grid ContentGrd;
        /// <summary>
        /// Starts empty and shares ContentGrd's first cell with HiddenPanel.
        /// </summary>
        internal Border ViewPanel;
        /// <summary>
        /// Holds every page once built. It is Hidden rather than Collapsed, so it still takes part
        /// in layout while drawing nothing.
        /// </summary>
        internal Grid HiddenPanel;
        internal Grid About;
        internal System.Windows.Documents.Run about_text_0_0;
        internal System.Windows.Documents.Run about_text_0_1;
        internal System.Windows.Documents.Run about_text_1;
        internal System.Windows.Documents.Hyperlink about_link1;
        internal System.Windows.Documents.Hyperlink about_link2;
        internal System.Windows.Documents.Hyperlink about_link_eula;
        /// <summary>
        /// Three rows: the title, a middle row shared by s1Body, s2Body, s3Body, s4Body and
        /// gAudiogram, and a bottom row for their buttons. Because the steps share one cell,
        /// later-added ones draw on top.
        /// </summary>
        internal Grid Test;
        internal System.Windows.Controls.RichTextBox TestTitle;
        internal Grid s1Body;
        /// <summary>
        /// s1btn1, s1btn2, s1btn3 and s1btn each wrap a Border around a TextBlock. All four sit in
        /// one centered grid cell, overlapping.
        /// </summary>
        internal System.Windows.Controls.Button s1btn1;
        internal Border bb1;
        internal TextBlock s1btn1Text;
        internal System.Windows.Controls.Button s1btn2;
        internal Border bb2;
        internal TextBlock s1btn2Text;
        internal System.Windows.Controls.Button s1btn3;
        internal Border bb3;
        internal TextBlock s1btn3Text;
        internal System.Windows.Controls.Button TestCloseButton;
        /// <summary>
        /// These and the six other step-1 images are all fixed at 80 by 66 pixels.
        /// </summary>
        internal System.Windows.Controls.Image test_headset_left;
        internal System.Windows.Controls.Image test_headset_right;
        internal Grid LeftWaves;
        internal System.Windows.Controls.Image left_waves;
        internal System.Windows.Controls.Image left_im;
        internal Grid RightWaves;
        internal System.Windows.Controls.Image right_waves;
        internal System.Windows.Controls.Image right_im;
        internal System.Windows.Controls.Image waves_gradient_left;
        internal System.Windows.Controls.Image waves_gradient_right;
        /// <summary>
        /// Holds sp_frcs1, with eight values from 125 to 8000, and sp_frcs2, with thirteen values
        /// up to 18000.
        /// </summary>
        internal StackPanel sp_frcs;
        internal StackPanel sp_frcs1;
        internal StackPanel sp_frcs2;
        internal System.Windows.Controls.Button s1btn;
        internal Border bb;
        internal TextBlock s1btnText;
        /// <summary>
        /// Horizontally scrolling strip around ProfIcons.
        /// </summary>
        internal ScrollViewer s2Body;
        internal StackPanel ProfIcons;
        internal System.Windows.Controls.Button s2Nextbtn;
        internal TextBlock s2NextbtnText;
        internal StackPanel s3Body;
        internal System.Windows.Controls.Image SelectedIcon;
        /// <summary>
        /// 250 pixels wide, placed under SelectedIcon in s3Body.
        /// </summary>
        internal System.Windows.Controls.TextBox ProfileName;
        internal StackPanel s3Btns;
        internal System.Windows.Controls.Button s3Backbtn;
        internal TextBlock s3BackbtnText;
        internal System.Windows.Controls.Button s3Nextbtn;
        internal TextBlock s3NextbtnText;
        internal StackPanel s4Body;
        internal System.Windows.Controls.Image SavedIcon;
        internal TextBlock ProfileNameTB;
        internal Grid gTestMode;
        internal System.Windows.Controls.Button bTestMode;
        internal TextBlock bTestModeText;
        internal StackPanel SettingsLang_Copy;
        internal System.Windows.Documents.Paragraph test_text_1;
        /// <summary>
        /// Both share the group TestMode, so checking one unchecks the other.
        /// </summary>
        internal System.Windows.Controls.RadioButton rbTestMode_1;
        internal System.Windows.Controls.RadioButton rbTestMode_2;
        internal System.Windows.Controls.Button TestCloseButton0;
        internal System.Windows.Controls.Button s4Endbtn;
        internal TextBlock s4EndbtnText;
        internal System.Windows.Controls.Button TestCloseButton2;
        internal Grid gAudiogram;
        /// <summary>
        /// Holds only the stacked dB and Hz axis labels.
        /// </summary>
        internal Grid gChart;
        internal TextBlock y_axis_text;
        internal TextBlock x_axis_text;
        internal StackPanel chsStackPanel;
        internal System.Windows.Controls.CheckBox chL;
        internal TextBlock audiogramm_text_4;
        internal System.Windows.Controls.CheckBox chR;
        internal TextBlock audiogramm_text_5;
        internal System.Windows.Controls.Button bAudiogram;
        internal TextBlock bAudiogramText;
        internal Border HelpBody;
        internal System.Windows.Documents.Run help_text_1;
        internal System.Windows.Documents.Run help_text_2;
        internal System.Windows.Documents.Run help_text_3;
        internal System.Windows.Documents.Run help_text_4;
        internal StackPanel SettingsAlgorithm;
        internal System.Windows.Documents.Run algo_text_1;
        internal System.Windows.Documents.Run algo_text_2;
        /// <summary>
        /// Four formula choices in the group Formula, so only one can be checked at a time.
        /// </summary>
        internal System.Windows.Controls.RadioButton rb_Petralex;
        internal System.Windows.Controls.RadioButton rb_NAL;
        internal System.Windows.Controls.RadioButton rb_Berger;
        internal System.Windows.Controls.RadioButton rb_POGO;
        internal StackPanel SettingsCompression;
        internal System.Windows.Documents.Run compression_text_1;
        internal System.Windows.Documents.Run compression_text_2;
        internal System.Windows.Documents.Run compression_text_3;
        /// <summary>
        /// Gets four SteelBlue steps named none, soft, normal and hard, plus five mouse handlers.
        /// CompressStep1 to CompressStep4 are 100-pixel labels laid out in a row below it.
        /// </summary>
        internal StepSlider Slider_compress;
        internal StackPanel Compresslabels;
        internal System.Windows.Controls.Label CompressStep1;
        internal System.Windows.Controls.Label CompressStep2;
        internal System.Windows.Controls.Label CompressStep3;
        internal System.Windows.Controls.Label CompressStep4;
        internal ScrollViewer SavedProfiles;
        /// <summary>
        /// Wrap panel inside the vertically scrolling SavedProfiles.
        /// </summary>
        internal WrapPanel ProfilesPanel;
        internal Grid gSettingsGeneral;
        internal TextBlock settings_general_subtitle_1;
        internal System.Windows.Controls.CheckBox chClose;
        internal System.Windows.Controls.CheckBox chUpdate;
        internal TextBlock settings_general_subtitle_2;
        internal StackPanel SettingsLang_0;
        internal Grid gLang;
        /// <summary>
        /// Seven language choices in the group Lang, each captioned in its own language.
        /// </summary>
        internal System.Windows.Controls.RadioButton rb_LangEn;
        internal System.Windows.Controls.RadioButton rb_LangRu;
        internal System.Windows.Controls.RadioButton rb_LangEs;
        internal System.Windows.Controls.RadioButton rb_LangPt;
        internal System.Windows.Controls.RadioButton rb_LangJa;
        internal System.Windows.Controls.RadioButton rb_LangKo;
        internal System.Windows.Controls.RadioButton rb_LangZh;
        internal Grid s0Body;
        /// <summary>
        /// Read-only and 120 pixels high, showing test_text_0. tbWarning sits in the same grid cell
        /// at the same height, so the two overlap.
        /// </summary>
        internal System.Windows.Controls.RichTextBox tbIntro;
        internal System.Windows.Documents.Paragraph test_text_0;
        internal TextBlock tbWarning;
        internal System.Windows.Controls.Button bStartTest;
        internal TextBlock bStartTestText;
        internal System.Windows.Controls.Button TestCloseButton1;
        /// <summary>
        /// Edit page, top to bottom: a horizontally scrolling EdtProf_SP row, the text box, then
        /// centered Cancel and Save buttons.
        /// </summary>
        internal Grid EditProfile;
        internal StackPanel EdtProf_SP;
        internal System.Windows.Controls.TextBox EdtProf_TB;
        internal StackPanel EdtProf_BTNS;
        internal System.Windows.Controls.Button EdtProf_Cancel;
        internal TextBlock EdtProf_CancelText;
        internal System.Windows.Controls.Button EdtProf_Save;
        internal TextBlock EdtProf_SaveText;
        /// <summary>
        /// gFeedback, gFriendsShare, gFaq and gSettingsAudio all route their visibility changes to
        /// gFeedback_IsVisibleChanged.
        /// </summary>
        internal Grid gFeedback;
        internal TextBlock feedback_title;
        internal TextBlock feedback_title2;
        internal Grid gName;
        internal System.Windows.Controls.Label feedback_name;
        internal System.Windows.Controls.TextBox tbName;
        internal Grid gEmail;
        internal System.Windows.Controls.Label feedback_email;
        internal System.Windows.Controls.TextBox tbEmail;
        internal System.Windows.Controls.Label feedback_you_message;
        /// <summary>
        /// 150 pixels high; its document holds pgMessage.
        /// </summary>
        internal System.Windows.Controls.RichTextBox rtbMessage;
        internal System.Windows.Documents.Paragraph pgMessage;
        internal System.Windows.Controls.Button bSend;
        internal TextBlock bSendText;
        internal Grid gFriendsShare;
        internal TextBlock friendsshare_title;
        /// <summary>
        /// btn1 to btn8 each get, in order, one of the eight share tags as both Tag and Content,
        /// and all are 100 pixels wide. All eight click to btn_sc_Click, so the sender's Tag is
        /// what tells them apart.
        /// </summary>
        internal System.Windows.Controls.Button btn1;
        internal System.Windows.Controls.Button btn2;
        internal System.Windows.Controls.Button btn3;
        internal System.Windows.Controls.Button btn4;
        internal System.Windows.Controls.Button btn5;
        internal System.Windows.Controls.Button btn6;
        internal System.Windows.Controls.Button btn7;
        internal System.Windows.Controls.Button btn8;
        internal Grid gFaq;
        /// <summary>
        /// Read-only with automatic vertical scrolling; its document fdFaq holds pFaq.
        /// </summary>
        internal System.Windows.Controls.RichTextBox rtbFaq;
        internal System.Windows.Documents.FlowDocument fdFaq;
        internal System.Windows.Documents.Paragraph pFaq;
        internal Grid gSettingsAudio;
        /// <summary>
        /// Opening and closing each device list raise separate handlers.
        /// </summary>
        internal System.Windows.Controls.ComboBox cb_device_capture;
        internal System.Windows.Controls.ComboBox cb_device_render;
        internal System.Windows.Controls.Label label_device_capture;
        internal System.Windows.Controls.Label label_device_render;
        /// <summary>
        /// Right-column panel: each slider is preceded by a caption bound to its
        /// Attached.SliderText, and the HelpBody hint sits below both.
        /// </summary>
        internal Border VolumeSP;
        /// <summary>
        /// Both sliders range from 0 to 100.
        /// </summary>
        internal Slider Slider_volume;
        internal Slider Slider_gain;
        /// <summary>
        /// White overlay in row 1, starting hidden. It is added after ContentGrd, so it draws over
        /// the pages when shown.
        /// </summary>
        internal Border TestViewPanel;
        /// <summary>
        /// Placed in the bottom-right corner of row 1.
        /// </summary>
        internal System.Windows.Controls.Primitives.ResizeGrip WindowResizeGrip;

        /// <summary>
        /// Every field is created before the first subscription, so no += below hits a null field.
        /// The elements are then placed in MG's tree, as a XAML would place them, and MG is set as
        /// Content. SourceInitialized is the first event at which the window handle exists.
        /// </summary>
        public void InitializeComponent()
        {
            MG = new Grid();
            Version = new TextBlock();
            bClose = new System.Windows.Controls.Button();
            Menu = new StackPanel();
            profiles = new MenuToggler();
            MBI = new MenuToggler();
            Help = new MenuToggler();
            ContentGrd = new Grid();
            ViewPanel = new Border();
            HiddenPanel = new Grid();
            About = new Grid();
            about_text_0_0 = new System.Windows.Documents.Run();
            about_text_0_1 = new System.Windows.Documents.Run();
            about_text_1 = new System.Windows.Documents.Run();
            about_link1 = new System.Windows.Documents.Hyperlink();
            about_link2 = new System.Windows.Documents.Hyperlink();
            about_link_eula = new System.Windows.Documents.Hyperlink();
            Test = new Grid();
            TestTitle = new System.Windows.Controls.RichTextBox();
            s1Body = new Grid();
            s1btn1 = new System.Windows.Controls.Button();
            bb1 = new Border();
            s1btn1Text = new TextBlock();
            s1btn2 = new System.Windows.Controls.Button();
            bb2 = new Border();
            s1btn2Text = new TextBlock();
            s1btn3 = new System.Windows.Controls.Button();
            bb3 = new Border();
            s1btn3Text = new TextBlock();
            TestCloseButton = new System.Windows.Controls.Button();
            test_headset_left = new System.Windows.Controls.Image();
            test_headset_right = new System.Windows.Controls.Image();
            LeftWaves = new Grid();
            left_waves = new System.Windows.Controls.Image();
            left_im = new System.Windows.Controls.Image();
            RightWaves = new Grid();
            right_waves = new System.Windows.Controls.Image();
            right_im = new System.Windows.Controls.Image();
            waves_gradient_left = new System.Windows.Controls.Image();
            waves_gradient_right = new System.Windows.Controls.Image();
            sp_frcs = new StackPanel();
            sp_frcs1 = new StackPanel();
            sp_frcs2 = new StackPanel();
            s1btn = new System.Windows.Controls.Button();
            bb = new Border();
            s1btnText = new TextBlock();
            s2Body = new ScrollViewer();
            ProfIcons = new StackPanel();
            s2Nextbtn = new System.Windows.Controls.Button();
            s2NextbtnText = new TextBlock();
            s3Body = new StackPanel();
            SelectedIcon = new System.Windows.Controls.Image();
            ProfileName = new System.Windows.Controls.TextBox();
            s3Btns = new StackPanel();
            s3Backbtn = new System.Windows.Controls.Button();
            s3BackbtnText = new TextBlock();
            s3Nextbtn = new System.Windows.Controls.Button();
            s3NextbtnText = new TextBlock();
            s4Body = new StackPanel();
            SavedIcon = new System.Windows.Controls.Image();
            ProfileNameTB = new TextBlock();
            gTestMode = new Grid();
            bTestMode = new System.Windows.Controls.Button();
            bTestModeText = new TextBlock();
            SettingsLang_Copy = new StackPanel();
            test_text_1 = new System.Windows.Documents.Paragraph();
            rbTestMode_1 = new System.Windows.Controls.RadioButton();
            rbTestMode_2 = new System.Windows.Controls.RadioButton();
            TestCloseButton0 = new System.Windows.Controls.Button();
            s4Endbtn = new System.Windows.Controls.Button();
            s4EndbtnText = new TextBlock();
            TestCloseButton2 = new System.Windows.Controls.Button();
            gAudiogram = new Grid();
            gChart = new Grid();
            y_axis_text = new TextBlock();
            x_axis_text = new TextBlock();
            chsStackPanel = new StackPanel();
            chL = new System.Windows.Controls.CheckBox();
            audiogramm_text_4 = new TextBlock();
            chR = new System.Windows.Controls.CheckBox();
            audiogramm_text_5 = new TextBlock();
            bAudiogram = new System.Windows.Controls.Button();
            bAudiogramText = new TextBlock();
            HelpBody = new Border();
            help_text_1 = new System.Windows.Documents.Run();
            help_text_2 = new System.Windows.Documents.Run();
            help_text_3 = new System.Windows.Documents.Run();
            help_text_4 = new System.Windows.Documents.Run();
            SettingsAlgorithm = new StackPanel();
            algo_text_1 = new System.Windows.Documents.Run();
            algo_text_2 = new System.Windows.Documents.Run();
            rb_Petralex = new System.Windows.Controls.RadioButton();
            rb_NAL = new System.Windows.Controls.RadioButton();
            rb_Berger = new System.Windows.Controls.RadioButton();
            rb_POGO = new System.Windows.Controls.RadioButton();
            SettingsCompression = new StackPanel();
            compression_text_1 = new System.Windows.Documents.Run();
            compression_text_2 = new System.Windows.Documents.Run();
            compression_text_3 = new System.Windows.Documents.Run();
            Slider_compress = new StepSlider();
            Compresslabels = new StackPanel();
            CompressStep1 = new System.Windows.Controls.Label();
            CompressStep2 = new System.Windows.Controls.Label();
            CompressStep3 = new System.Windows.Controls.Label();
            CompressStep4 = new System.Windows.Controls.Label();
            SavedProfiles = new ScrollViewer();
            ProfilesPanel = new WrapPanel();
            gSettingsGeneral = new Grid();
            settings_general_subtitle_1 = new TextBlock();
            chClose = new System.Windows.Controls.CheckBox();
            chUpdate = new System.Windows.Controls.CheckBox();
            settings_general_subtitle_2 = new TextBlock();
            SettingsLang_0 = new StackPanel();
            gLang = new Grid();
            rb_LangEn = new System.Windows.Controls.RadioButton();
            rb_LangRu = new System.Windows.Controls.RadioButton();
            rb_LangEs = new System.Windows.Controls.RadioButton();
            rb_LangPt = new System.Windows.Controls.RadioButton();
            rb_LangJa = new System.Windows.Controls.RadioButton();
            rb_LangKo = new System.Windows.Controls.RadioButton();
            rb_LangZh = new System.Windows.Controls.RadioButton();
            s0Body = new Grid();
            tbIntro = new System.Windows.Controls.RichTextBox();
            test_text_0 = new System.Windows.Documents.Paragraph();
            tbWarning = new TextBlock();
            bStartTest = new System.Windows.Controls.Button();
            bStartTestText = new TextBlock();
            TestCloseButton1 = new System.Windows.Controls.Button();
            EditProfile = new Grid();
            EdtProf_SP = new StackPanel();
            EdtProf_TB = new System.Windows.Controls.TextBox();
            EdtProf_BTNS = new StackPanel();
            EdtProf_Cancel = new System.Windows.Controls.Button();
            EdtProf_CancelText = new TextBlock();
            EdtProf_Save = new System.Windows.Controls.Button();
            EdtProf_SaveText = new TextBlock();
            gFeedback = new Grid();
            feedback_title = new TextBlock();
            feedback_title2 = new TextBlock();
            gName = new Grid();
            feedback_name = new System.Windows.Controls.Label();
            tbName = new System.Windows.Controls.TextBox();
            gEmail = new Grid();
            feedback_email = new System.Windows.Controls.Label();
            tbEmail = new System.Windows.Controls.TextBox();
            feedback_you_message = new System.Windows.Controls.Label();
            rtbMessage = new System.Windows.Controls.RichTextBox();
            pgMessage = new System.Windows.Documents.Paragraph();
            bSend = new System.Windows.Controls.Button();
            bSendText = new TextBlock();
            gFriendsShare = new Grid();
            friendsshare_title = new TextBlock();
            btn1 = new System.Windows.Controls.Button();
            btn2 = new System.Windows.Controls.Button();
            btn3 = new System.Windows.Controls.Button();
            btn4 = new System.Windows.Controls.Button();
            btn5 = new System.Windows.Controls.Button();
            btn6 = new System.Windows.Controls.Button();
            btn7 = new System.Windows.Controls.Button();
            btn8 = new System.Windows.Controls.Button();
            gFaq = new Grid();
            rtbFaq = new System.Windows.Controls.RichTextBox();
            fdFaq = new System.Windows.Documents.FlowDocument();
            pFaq = new System.Windows.Documents.Paragraph();
            gSettingsAudio = new Grid();
            cb_device_capture = new System.Windows.Controls.ComboBox();
            cb_device_render = new System.Windows.Controls.ComboBox();
            label_device_capture = new System.Windows.Controls.Label();
            label_device_render = new System.Windows.Controls.Label();
            VolumeSP = new Border();
            Slider_volume = new Slider();
            Slider_gain = new Slider();
            TestViewPanel = new Border();
            WindowResizeGrip = new System.Windows.Controls.Primitives.ResizeGrip();

            // Окно
            Title = "Petralex";
            Width = 900;
            Height = 640;
            MinWidth = 700;
            MinHeight = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Media.Brushes.White;
            Style = (Style)FindResource("PAWindow");

            // Шапка: меню, версия, закрытие
            MG.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MG.RowDefinitions.Add(new RowDefinition());
            Menu.Orientation = System.Windows.Controls.Orientation.Horizontal;
            profiles.Style = MBI.Style = Help.Style = (Style)FindResource("SMTgl");
            Fill(Menu, profiles, MBI, Help);
            Version.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            Version.VerticalAlignment = VerticalAlignment.Center;
            Version.Margin = new Thickness(0, 0, 50, 0);
            bClose.Content = "×";
            bClose.Width = 40;
            bClose.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            Fill(MG, Menu, Version, bClose);

            // Страницы: ViewPanel показывает одну, остальные стоят в скрытой HiddenPanel
            ContentGrd.ColumnDefinitions.Add(new ColumnDefinition());
            ContentGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(220) });
            Grid.SetRow(ContentGrd, 1);
            Grid.SetColumn(VolumeSP, 1);
            HiddenPanel.Visibility = Visibility.Hidden;
            Fill(ContentGrd, ViewPanel, HiddenPanel, VolumeSP);

            // Страницы, которые закрывают и панель громкости
            foreach (UIElement page in new UIElement[] { About, gTestMode, SettingsAlgorithm, SettingsCompression, gSettingsGeneral, s0Body, gFeedback, gFriendsShare, gFaq, gSettingsAudio })
                Grid.SetColumnSpan(page, 2);
            Fill(HiddenPanel, About, Test, gTestMode, SettingsAlgorithm, SettingsCompression, SavedProfiles, gSettingsGeneral, s0Body, EditProfile, gFeedback, gFriendsShare, gFaq, gSettingsAudio);

            // О программе
            Fill(About, Lines(Text(about_text_0_0, new System.Windows.Documents.LineBreak(), about_text_0_1),
                Text(about_text_1),
                Text(about_link1, new System.Windows.Documents.LineBreak(), about_link2, new System.Windows.Documents.LineBreak(), about_link_eula)));

            // Проверка слуха: заголовок, шаги s1..s4 в одной ячейке, их кнопки под ними
            Test.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Test.RowDefinitions.Add(new RowDefinition());
            Test.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TestTitle.IsReadOnly = true;
            TestTitle.BorderThickness = new Thickness(0);
            TestTitle.Margin = new Thickness(40, 10, 40, 0);
            TestCloseButton2.Content = "×";
            TestCloseButton2.Width = 40;
            TestCloseButton2.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            TestCloseButton2.VerticalAlignment = VerticalAlignment.Top;
            foreach (UIElement step in new UIElement[] { s1Body, s2Body, s3Body, s4Body, gAudiogram })
                Grid.SetRow(step, 1);
            foreach (UIElement buttons in new UIElement[] { s2Nextbtn, s3Btns, s4Endbtn })
                Grid.SetRow(buttons, 2);
            Fill(Test, TestTitle, TestCloseButton2, s1Body, s2Body, s3Body, s4Body, gAudiogram, s2Nextbtn, s3Btns, s4Endbtn);

            // Шаг 1: наушники, волны, частоты и кнопки уха
            s1btn1.Content = bb1;
            bb1.Child = s1btn1Text;
            s1btn2.Content = bb2;
            bb2.Child = s1btn2Text;
            s1btn3.Content = bb3;
            bb3.Child = s1btn3Text;
            s1btn3Text.Text = "↻";
            s1btn.Content = bb;
            bb.Child = s1btnText;
            TestCloseButton.Content = "×";
            TestCloseButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            TestCloseButton.VerticalAlignment = VerticalAlignment.Top;
            foreach (var image in new[] { test_headset_left, test_headset_right, left_waves, left_im, right_waves, right_im, waves_gradient_left, waves_gradient_right })
            {
                image.Width = 80;
                image.Height = 66;
            }
            waves_gradient_left.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/waves_gradient_left_animation.png"));
            waves_gradient_right.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/waves_gradient_right_animation.png"));
            Fill(LeftWaves, left_waves, left_im);
            Fill(RightWaves, right_waves, right_im);
            var ears = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
            Fill(ears, waves_gradient_left, LeftWaves, test_headset_left, test_headset_right, RightWaves, waves_gradient_right);
            // По радиокнопке на каждую частоту test_step2_2
            Frequencies(sp_frcs1, 125, 250, 500, 1000, 2000, 3000, 4000, 8000);
            Frequencies(sp_frcs2, 125, 250, 500, 1000, 2000, 3000, 4000, 8000, 10000, 12000, 14000, 16000, 18000);
            Fill(sp_frcs, sp_frcs1, sp_frcs2);
            var earButtons = new Grid { HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
            Fill(earButtons, s1btn1, s1btn2, s1btn3, s1btn);
            Fill(s1Body, Lines(ears, sp_frcs, earButtons), TestCloseButton);

            // Шаги 2..4: значок, имя, готовый профиль
            s2Body.Content = ProfIcons;
            s2Body.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            ProfIcons.Orientation = System.Windows.Controls.Orientation.Horizontal;
            s2Nextbtn.Content = s2NextbtnText;
            s3Backbtn.Content = s3BackbtnText;
            s3Nextbtn.Content = s3NextbtnText;
            s4Endbtn.Content = s4EndbtnText;
            SelectedIcon.Width = SelectedIcon.Height = SavedIcon.Width = SavedIcon.Height = 80;
            ProfileName.Width = 250;
            Fill(s3Body, SelectedIcon, ProfileName);
            s3Btns.Orientation = System.Windows.Controls.Orientation.Horizontal;
            s3Btns.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Fill(s3Btns, s3Backbtn, s3Nextbtn);
            ProfileNameTB.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Fill(s4Body, SavedIcon, ProfileNameTB);

            // Аудиограмма
            y_axis_text.Text = "dB";
            x_axis_text.Text = "Hz";
            audiogramm_text_4.Text = "L";
            audiogramm_text_5.Text = "R";
            chL.Content = audiogramm_text_4;
            chR.Content = audiogramm_text_5;
            chsStackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            Fill(chsStackPanel, chL, chR);
            Fill(gChart, Lines(y_axis_text, x_axis_text));
            bAudiogram.Content = bAudiogramText;
            bAudiogramText.Text = "→";
            Fill(gAudiogram, Lines(gChart, chsStackPanel, bAudiogram));

            // Выбор вида проверки
            bTestMode.Content = bTestModeText;
            TestCloseButton0.Content = "×";
            rbTestMode_1.GroupName = rbTestMode_2.GroupName = "TestMode";
            Fill(SettingsLang_Copy, Document(test_text_1), rbTestMode_1, rbTestMode_2);
            Fill(gTestMode, Lines(TestCloseButton0, SettingsLang_Copy, bTestMode));

            // Подсказка под ползунками
            HelpBody.Child = Text(help_text_1, help_text_2, new System.Windows.Documents.LineBreak(), help_text_3, help_text_4);

            // Формула усиления
            rb_Petralex.Content = "Petralex";
            rb_NAL.Content = "NAL-R";
            rb_Berger.Content = "Berger";
            rb_POGO.Content = "POGO";
            rb_Petralex.GroupName = rb_NAL.GroupName = rb_Berger.GroupName = rb_POGO.GroupName = "Formula";
            Fill(SettingsAlgorithm, Text(algo_text_1, new System.Windows.Documents.LineBreak(), algo_text_2), rb_Petralex, rb_NAL, rb_Berger, rb_POGO);

            // Компрессия: четыре шага Slider_compress_refresh_state
            foreach (var step in new[] { "none", "soft", "normal", "hard" })
                Slider_compress.Steps.Add(new Step { StepName = step, StepColor = Media.Colors.SteelBlue });
            Slider_compress.Height = 40;
            Slider_compress.Width = 400;
            Slider_compress.MouseWheel += Slider_compress_MouseWheel;
            Slider_compress.MouseDown += Slider_compress_MouseDown;
            Slider_compress.MouseDoubleClick += Slider_compress_MouseDoubleClick;
            Slider_compress.MouseEnter += Slider_compress_MouseEnter;
            Slider_compress.MouseUp += Slider_compress_MouseUp;
            Compresslabels.Orientation = System.Windows.Controls.Orientation.Horizontal;
            foreach (var label in new[] { CompressStep1, CompressStep2, CompressStep3, CompressStep4 })
                label.Width = 100;
            Fill(Compresslabels, CompressStep1, CompressStep2, CompressStep3, CompressStep4);
            Fill(SettingsCompression, Text(compression_text_1, new System.Windows.Documents.LineBreak(), compression_text_2, new System.Windows.Documents.LineBreak(), compression_text_3), Slider_compress, Compresslabels);

            // Профили
            SavedProfiles.Content = ProfilesPanel;
            SavedProfiles.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // Общие настройки и язык
            rb_LangEn.Content = "English";
            rb_LangRu.Content = "Русский";
            rb_LangEs.Content = "Español";
            rb_LangPt.Content = "Português";
            rb_LangJa.Content = "日本語";
            rb_LangKo.Content = "한국어";
            rb_LangZh.Content = "中文";
            rb_LangEn.GroupName = rb_LangRu.GroupName = rb_LangEs.GroupName = rb_LangPt.GroupName = rb_LangJa.GroupName = rb_LangKo.GroupName = rb_LangZh.GroupName = "Lang";
            Fill(gLang, Lines(rb_LangEn, rb_LangRu, rb_LangEs, rb_LangPt, rb_LangJa, rb_LangKo, rb_LangZh));
            Fill(SettingsLang_0, gLang);
            Fill(gSettingsGeneral, Lines(settings_general_subtitle_1, chClose, chUpdate, settings_general_subtitle_2, SettingsLang_0));

            // Вступление к проверке
            tbIntro.Document = new System.Windows.Documents.FlowDocument(test_text_0);
            tbIntro.IsReadOnly = true;
            tbIntro.Height = 120;
            tbWarning.TextWrapping = TextWrapping.Wrap;
            tbWarning.Height = 120;
            bStartTest.Content = bStartTestText;
            TestCloseButton1.Content = "×";
            TestCloseButton1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            var intro = new Grid();
            Fill(intro, tbIntro, tbWarning);
            Fill(s0Body, Lines(TestCloseButton1, intro, bStartTest));

            // Правка профиля
            EdtProf_SP.Orientation = System.Windows.Controls.Orientation.Horizontal;
            EdtProf_Cancel.Content = EdtProf_CancelText;
            EdtProf_Save.Content = EdtProf_SaveText;
            EdtProf_BTNS.Orientation = System.Windows.Controls.Orientation.Horizontal;
            EdtProf_BTNS.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Fill(EdtProf_BTNS, EdtProf_Cancel, EdtProf_Save);
            Fill(EditProfile, Lines(new ScrollViewer { Content = EdtProf_SP, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto }, EdtProf_TB, EdtProf_BTNS));

            // Обратная связь
            Fill(gName, Lines(feedback_name, tbName));
            Fill(gEmail, Lines(feedback_email, tbEmail));
            rtbMessage.Document = new System.Windows.Documents.FlowDocument(pgMessage);
            rtbMessage.Height = 150;
            bSend.Content = bSendText;
            Fill(gFeedback, Lines(feedback_title, feedback_title2, gName, gEmail, feedback_you_message, rtbMessage, bSend));

            // Рассказать друзьям
            var shares = new[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8 };
            var tags = new[] { "facebook", "twitter", "vkontakte", "google", "linkedin", "pinterest", "weibo", "ok" };
            var share = new WrapPanel();
            for (int i = 0; i < shares.Length; i++)
            {
                shares[i].Tag = tags[i];
                shares[i].Content = tags[i];
                shares[i].Width = 100;
                shares[i].Margin = new Thickness(5);
                share.Children.Add(shares[i]);
            }
            Fill(gFriendsShare, Lines(friendsshare_title, share));

            // Вопросы и ответы
            fdFaq.Blocks.Add(pFaq);
            rtbFaq.Document = fdFaq;
            rtbFaq.IsReadOnly = true;
            rtbFaq.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Fill(gFaq, rtbFaq);

            // Аудиоустройства
            Fill(gSettingsAudio, Lines(label_device_capture, cb_device_capture, label_device_render, cb_device_render));

            // Громкость и усиление (профиль Slider_volume 100, усиление 15..30)
            Slider_volume.Minimum = Slider_gain.Minimum = 0;
            Slider_volume.Maximum = Slider_gain.Maximum = 100;
            VolumeSP.Child = Lines(Caption(Slider_volume), Slider_volume, Caption(Slider_gain), Slider_gain, HelpBody);

            // Проверка слуха и правка профиля открываются поверх страниц
            Grid.SetRow(TestViewPanel, 1);
            TestViewPanel.Background = Media.Brushes.White;
            TestViewPanel.Visibility = Visibility.Hidden;
            Grid.SetRow(WindowResizeGrip, 1);
            WindowResizeGrip.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            WindowResizeGrip.VerticalAlignment = VerticalAlignment.Bottom;
            Fill(MG, ContentGrd, TestViewPanel, WindowResizeGrip);

            Content = MG;

            Loaded += Window_Loaded;
            Activated += Window_Activated;
            IsVisibleChanged += Window_IsVisibleChanged;
            DragEnter += Window_DragEnter;
            Closing += Window_Closing;
            SizeChanged += Window_SizeChanged;
            MouseDoubleClick += Window_MouseDoubleClick;
            SourceInitialized += Window_SourceInitialized;

            bClose.Click += CloseBtnClick;
            s1btn.Click += s1btn_Click;
            s2Nextbtn.Click += Button_Click;
            s3Nextbtn.Click += s3Nextbtn_Click;
            bTestMode.Click += bTestMode_click;
            rbTestMode_1.Checked += rbTestMode_1_Checked;
            rbTestMode_2.Checked += rbTestMode_2_Checked;
            s4Endbtn.Click += s4Endbtn_Click;
            bAudiogram.Click += bAudiogram_Click;
            rb_Petralex.Checked += rb_Petralex_Checked;
            rb_NAL.Checked += rb_NAL_Checked;
            rb_Berger.Checked += rb_Berger_Checked;
            rb_POGO.Checked += rb_POGO_Checked;
            chUpdate.Checked += chUpdate_Checked;
            chUpdate.Unchecked += chUpdate_Unchecked;
            rb_LangEn.Checked += rb_LangEn_Checked;
            rb_LangRu.Checked += rb_LangRu_Checked;
            rb_LangEs.Checked += rb_LangEs_Checked;
            rb_LangPt.Checked += rb_LangPt_Checked;
            rb_LangJa.Checked += rb_LangJa_Checked;
            rb_LangKo.Checked += rb_LangKo_Checked;
            rb_LangZh.Checked += rb_LangZh_Checked;
            bStartTest.Click += bStartTest_click;
            gFeedback.IsVisibleChanged += gFeedback_IsVisibleChanged;
            bSend.Click += bSend_Click;
            gFriendsShare.IsVisibleChanged += gFeedback_IsVisibleChanged;
            btn1.Click += btn_sc_Click;
            btn2.Click += btn_sc_Click;
            btn3.Click += btn_sc_Click;
            btn4.Click += btn_sc_Click;
            btn5.Click += btn_sc_Click;
            btn6.Click += btn_sc_Click;
            btn7.Click += btn_sc_Click;
            btn8.Click += btn_sc_Click;
            gFaq.IsVisibleChanged += gFeedback_IsVisibleChanged;
            gSettingsAudio.IsVisibleChanged += gFeedback_IsVisibleChanged;
            cb_device_capture.DropDownOpened += cb_device_capture_DropDownOpened;
            cb_device_capture.DropDownClosed += cb_device_capture_DropDownClosed;
            cb_device_render.DropDownOpened += cb_device_render_DropDownOpened;
            cb_device_render.DropDownClosed += cb_device_render_DropDownClosed;
            Slider_volume.ValueChanged += SVolume_ValueChanged;
            Slider_gain.ValueChanged += SGain_ValueChanged;
        }
        /// <summary>
        /// Appends children in the order given. In a Grid, later children draw over earlier ones in
        /// the same cell; in a StackPanel, the order is the visual order. A WPF element can have
        /// only one parent, so passing one already placed elsewhere throws.
        /// </summary>
        private static void Fill(System.Windows.Controls.Panel panel, params UIElement[] children)
        {
            foreach (UIElement child in children)
                panel.Children.Add(child);
        }

        /// <summary>
        /// The elements one under another.
        /// </summary>
        private static StackPanel Lines(params UIElement[] children)
        {
            // Vertical by default, with a 10-pixel margin on every side, so each nesting level
            // adds 10 pixels.
            var panel = new StackPanel { Margin = new Thickness(10) };
            Fill(panel, children);
            return panel;
        }

        private static TextBlock Text(params System.Windows.Documents.Inline[] inlines)
        {
            // Wrapping text with 10 pixels of space below. Runs, line breaks and hyperlinks appear
            // in the order passed.
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 10) };
            text.Inlines.AddRange(inlines);
            return text;
        }

        private static System.Windows.Controls.RichTextBox Document(System.Windows.Documents.Paragraph paragraph)
        {
            // Read-only rich text box whose document holds only the given paragraph.
            return new System.Windows.Controls.RichTextBox { Document = new System.Windows.Documents.FlowDocument(paragraph), IsReadOnly = true };
        }

        /// <summary>
        /// The slider's caption, Attached.SliderText.
        /// </summary>
        private static TextBlock Caption(Slider slider)
        {
            var caption = new TextBlock();
            // Binds to the attached property on the slider itself, so setting Attached.SliderText
            // on the slider updates the caption. If it is never set, the caption shows the empty
            // default.
            caption.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding { Source = slider, Path = new PropertyPath(Attached.SliderTextProperty) });
            return caption;
        }

        private static void Frequencies(StackPanel panel, params int[] frequencies)
        {
            // Centers the row horizontally so it lines up under the headset images.
            panel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            panel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            // Each panel's buttons get a group named after that panel's hash code, so checking one
            // unchecks only buttons in the same panel. Hit testing is off, so only code can check
            // them. For example, 1000 shows as "1000".
            foreach (int frequency in frequencies)
                panel.Children.Add(new System.Windows.Controls.RadioButton { Content = frequency.ToString(), GroupName = panel.GetHashCode().ToString(), IsHitTestVisible = false, Margin = new Thickness(4) });
        }
    }
}
