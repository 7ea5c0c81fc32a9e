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

namespace Petralex
{
    /// <summary>
    /// Handler shape taking a single int; nothing in this file subscribes to or raises it.
    /// </summary>
    public delegate void btn_ch_checked(int b);

    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process of the
        /// session, so a second launch can send this message to the running window.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = RegisterWindowMessage("WM_SHOWFIRSTINSTANCE_PETRALEXApp");
        /// <summary>
        /// Named mutex, asked to be owned when the type initializes. Only the process that creates
        /// the name gets ownership; a later process opens the existing mutex without owning it. The
        /// static field keeps the handle alive for the whole process.
        /// </summary>
        private static readonly Mutex mutex = new Mutex(true, "PETRALEXApp");
        /// <summary>
        /// Static, so one value is shared by every window; starts null.
        /// </summary>
        public static Style ProfImage = null;

        public enum SetDefaultRenderOpts
        {
            ByFriendlyName,
            ByDeviceFriendlyName
        }

        internal Grid MG;
        internal TextBlock Version;
        internal System.Windows.Controls.Button bClose;
        internal StackPanel Menu;
        internal MenuToggler profiles;
        internal MenuToggler MBI;
        internal MenuToggler Help;
        internal Grid ContentGrd;
        internal Border ViewPanel;
        internal Grid HiddenPanel;
        internal Grid About;
        internal System.Windows.Documents.Run about_text_0_0;
        internal System.Windows.Documents.Run about_text_0_1;
        internal System.Windows.Documents.Run about_text_1;
        internal System.Windows.Documents.Hyperlink about_link1;
        internal System.Windows.Documents.Hyperlink about_link2;
        internal System.Windows.Documents.Hyperlink about_link_eula;
        internal Grid Test;
        internal System.Windows.Controls.RichTextBox TestTitle;
        internal Grid s1Body;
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
        internal StackPanel sp_frcs;
        internal StackPanel sp_frcs1;
        internal StackPanel sp_frcs2;
        internal System.Windows.Controls.Button s1btn;
        internal Border bb;
        internal TextBlock s1btnText;
        internal ScrollViewer s2Body;
        internal StackPanel ProfIcons;
        /// <summary>
        /// s2Nextbtn goes to the generic Button_Click handler; s3Backbtn has no handler wired here.
        /// </summary>
        internal System.Windows.Controls.Button s2Nextbtn;
        internal TextBlock s2NextbtnText;
        internal StackPanel s3Body;
        internal System.Windows.Controls.Image SelectedIcon;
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
        /// The test-mode radios handle only Checked, so switching mode runs the handler of the
        /// newly checked button alone.
        /// </summary>
        internal System.Windows.Controls.RadioButton rbTestMode_1;
        internal System.Windows.Controls.RadioButton rbTestMode_2;
        internal System.Windows.Controls.Button TestCloseButton0;
        internal System.Windows.Controls.Button s4Endbtn;
        internal TextBlock s4EndbtnText;
        internal System.Windows.Controls.Button TestCloseButton2;
        internal Grid gAudiogram;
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
        /// The fitting-method radios also handle only Checked. Each handler runs when its own
        /// choice becomes active, and nothing runs for the one being cleared.
        /// </summary>
        internal System.Windows.Controls.RadioButton rb_Petralex;
        internal System.Windows.Controls.RadioButton rb_NAL;
        internal System.Windows.Controls.RadioButton rb_Berger;
        internal System.Windows.Controls.RadioButton rb_POGO;
        internal StackPanel SettingsCompression;
        internal System.Windows.Documents.Run compression_text_1;
        internal System.Windows.Documents.Run compression_text_2;
        internal System.Windows.Documents.Run compression_text_3;
        internal StepSlider Slider_compress;
        internal StackPanel Compresslabels;
        internal System.Windows.Controls.Label CompressStep1;
        internal System.Windows.Controls.Label CompressStep2;
        internal System.Windows.Controls.Label CompressStep3;
        internal System.Windows.Controls.Label CompressStep4;
        internal ScrollViewer SavedProfiles;
        internal WrapPanel ProfilesPanel;
        internal Grid gSettingsGeneral;
        internal TextBlock settings_general_subtitle_1;
        /// <summary>
        /// No handler is wired for chClose. chUpdate handles both Checked and Unchecked, so both
        /// states reach code.
        /// </summary>
        internal System.Windows.Controls.CheckBox chClose;
        internal System.Windows.Controls.CheckBox chUpdate;
        internal TextBlock settings_general_subtitle_2;
        internal StackPanel SettingsLang_0;
        internal Grid gLang;
        /// <summary>
        /// The language radios follow the same pattern: one Checked handler per language and no
        /// Unchecked.
        /// </summary>
        internal System.Windows.Controls.RadioButton rb_LangEn;
        internal System.Windows.Controls.RadioButton rb_LangRu;
        internal System.Windows.Controls.RadioButton rb_LangEs;
        internal System.Windows.Controls.RadioButton rb_LangPt;
        internal System.Windows.Controls.RadioButton rb_LangJa;
        internal System.Windows.Controls.RadioButton rb_LangKo;
        internal System.Windows.Controls.RadioButton rb_LangZh;
        internal Grid s0Body;
        internal System.Windows.Controls.RichTextBox tbIntro;
        internal System.Windows.Documents.Paragraph test_text_0;
        internal TextBlock tbWarning;
        internal System.Windows.Controls.Button bStartTest;
        internal TextBlock bStartTestText;
        internal System.Windows.Controls.Button TestCloseButton1;
        internal Grid EditProfile;
        internal StackPanel EdtProf_SP;
        internal System.Windows.Controls.TextBox EdtProf_TB;
        internal StackPanel EdtProf_BTNS;
        internal System.Windows.Controls.Button EdtProf_Cancel;
        internal TextBlock EdtProf_CancelText;
        internal System.Windows.Controls.Button EdtProf_Save;
        internal TextBlock EdtProf_SaveText;
        /// <summary>
        /// gFeedback, gFriendsShare, gFaq and gSettingsAudio all share gFeedback_IsVisibleChanged,
        /// so that handler can receive any of the four as sender.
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
        internal System.Windows.Controls.RichTextBox rtbMessage;
        internal System.Windows.Documents.Paragraph pgMessage;
        internal System.Windows.Controls.Button bSend;
        internal TextBlock bSendText;
        internal Grid gFriendsShare;
        internal TextBlock friendsshare_title;
        /// <summary>
        /// btn1 to btn8 all route to btn_sc_Click; only the sender tells them apart.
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
        internal System.Windows.Controls.RichTextBox rtbFaq;
        internal System.Windows.Documents.FlowDocument fdFaq;
        internal System.Windows.Documents.Paragraph pFaq;
        internal Grid gSettingsAudio;
        /// <summary>
        /// The device combos react to DropDownOpened and DropDownClosed only; no SelectionChanged
        /// handler is attached.
        /// </summary>
        internal System.Windows.Controls.ComboBox cb_device_capture;
        internal System.Windows.Controls.ComboBox cb_device_render;
        internal System.Windows.Controls.Label label_device_capture;
        internal System.Windows.Controls.Label label_device_render;
        internal Border VolumeSP;
        /// <summary>
        /// ValueChanged also fires when code sets Value, so SVolume_ValueChanged and
        /// SGain_ValueChanged run for programmatic changes too.
        /// </summary>
        internal Slider Slider_volume;
        internal Slider Slider_gain;
        internal Border TestViewPanel;
        internal System.Windows.Controls.Primitives.ResizeGrip WindowResizeGrip;

        /// <summary>
        /// Every field is created before the first subscription, so no += below hits a null field.
        /// Only MG is set as Content; the other elements are not placed in a tree here.
        /// SourceInitialized is the first event at which the window handle exists.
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
    }
}
