/*
 * Localizes and drives the main window. It rewrites every visible caption from
 * Program.MainWindowLocal and opens profiles for editing or deletion against the Program.profiles
 * table. It switches between the profile list, the editor and the test views, and fills the
 * capture and render device lists from the active Core Audio endpoints, writing the chosen names
 * into Program.Settings.Fields. Changing a device while processing is on restarts or stops
 * processing through Program. The window's native handle is hooked into WndProc once the source
 * exists, and the hook can be removed again later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using AlraLio;
using AudioSwitch.CoreAudioApi;
using NAudio;
using NAudio.MediaFoundation;
using NAudio.CoreAudioApi;
using NAudio.Dsp;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using NAudio.Utils;
using NAudio.CoreAudioApi.Interfaces;

using PetralexAgent;

namespace Petralex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads each caption again from the current localization source and writes it straight
        /// into the controls, so it can run again after a language change; it ends by calling
        /// FaqInit.
        /// </summary>
        void MainWindowRefreshLang()
        {
            profiles.Text = Program.MainWindowLocal.GetString("mwTabNameProfiles");
            Help.Text = Program.MainWindowLocal.GetString("mwTabNameHelp");
            MBI.Text = Program.MainWindowLocal.GetString("mwTabNameSettings");


            Attached.SetSliderText(Slider_volume, Program.MainWindowLocal.GetString("mwSliderVolumeTag"));
            Attached.SetSliderText(Slider_gain, Program.MainWindowLocal.GetString("mwSliderGainTag"));

            // Menu items are addressed by fixed position, so reordering or inserting items in MBI
            // shifts which string lands on which item.
            MBI.Items[0].Text = Program.MainWindowLocal.GetString("settings_menu_audio");
            MBI.Items[1].Text = Program.MainWindowLocal.GetString("mwMenuLanguage");
            MBI.Items[2].Text = Program.MainWindowLocal.GetString("mwMenuType");
            MBI.Items[3].Text = Program.MainWindowLocal.GetString("mwMenuCompression");


            // The Help indexes do not follow the key numbering, for example item 5 gets
            // help_menu_0 and item 0 gets help_menu_6, so this mapping has to be kept in step with
            // the menu layout.
            Help.Items[5].Text = Program.MainWindowLocal.GetString("help_menu_0");
            Help.Items[4].Text = Program.MainWindowLocal.GetString("help_menu_1");
            Help.Items[3].Text = Program.MainWindowLocal.GetString("support_link_text");
            Help.Items[2].Text = Program.MainWindowLocal.GetString("help_menu_3");
            Help.Items[1].Text = Program.MainWindowLocal.GetString("apps_link_text");
            Help.Items[6].Text = Program.MainWindowLocal.GetString("help_menu_5");
            Help.Items[0].Text = Program.MainWindowLocal.GetString("help_menu_6");




            PlusIconText = Program.MainWindowLocal.GetString("mwAddProfileIconTag");
            // Treats the last child of ProfilesPanel as the add-profile tile: a Grid whose first
            // child is a TextBlock; any other element in that position makes these casts throw.
            Grid gp = (Grid)ProfilesPanel.Children[ProfilesPanel.Children.Count-1];
            ((TextBlock)gp.Children[0]).Text = PlusIconText;

            bTestModeText.Text = Program.MainWindowLocal.GetString("mwNext");
            EdtProf_CancelText.Text = Program.MainWindowLocal.GetString("mwCancel");
            EdtProf_SaveText.Text = Program.MainWindowLocal.GetString("mwSave");




            /*STEPS*/
            bStartTestText.Text = Program.MainWindowLocal.GetString("mwRunTest");
            s2NextbtnText.Text = Program.MainWindowLocal.GetString("mwNext");
            s3BackbtnText.Text = Program.MainWindowLocal.GetString("mwBack");
            s3NextbtnText.Text = Program.MainWindowLocal.GetString("mwNext");
            s4EndbtnText.Text = Program.MainWindowLocal.GetString("mwFinish");

            s1btnText.Text = Program.MainWindowLocal.GetString("mwStart");
            // The chained assignments leave s1btnText showing the start text, while the Stop and
            // Start fields keep both strings for later swapping.
            Stop = s1btnText.Text = Program.MainWindowLocal.GetString("mwStop");
            Start = s1btnText.Text = Program.MainWindowLocal.GetString("mwStart");


            help_text_1.Text = Program.MainWindowLocal.GetString("help_text_1");
            help_text_2.Text = Program.MainWindowLocal.GetString("help_text_2");
            help_text_3.Text = Program.MainWindowLocal.GetString("help_text_3");
            help_text_4.Text = Program.MainWindowLocal.GetString("help_text_4");

            about_text_0_0.Text = Program.MainWindowLocal.GetString("about_text_0");
            about_text_0_0.FontWeight = FontWeights.Bold;
            string ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString() + ".0" + " ( build " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build.ToString() + " )";
            about_text_0_1.Text = Program.MainWindowLocal.GetString("version_small") + " " + ver;
            about_text_0_1.FontWeight = FontWeights.Bold;

            about_text_1.Text = Program.MainWindowLocal.GetString("about_text_1");


            about_link1.Inlines.Clear();
            about_link1.Inlines.Add(Program.MainWindowLocal.GetString("about_link1_text"));
            // new Uri throws if the localized URL is not a valid absolute URI, which would abort
            // the rest of this refresh.
            about_link1.NavigateUri = new Uri(Program.MainWindowLocal.GetString("about_link1_url"));
            about_link1.IsEnabled = true;
            // Removing the handler before adding it keeps exactly one subscription per link, so
            // repeated language refreshes do not stack handlers that would each open the page.
            about_link1.RequestNavigate -= new System.Windows.Navigation.RequestNavigateEventHandler(link1_about_RequestNavigate);
            about_link1.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(link1_about_RequestNavigate);

            about_link2.Inlines.Clear();
            about_link2.Inlines.Add(Program.MainWindowLocal.GetString("about_link2_text"));
            about_link2.NavigateUri = new Uri(Program.MainWindowLocal.GetString("about_link2_url"));
            about_link2.IsEnabled = true;
            about_link2.RequestNavigate -= new System.Windows.Navigation.RequestNavigateEventHandler(link2_about_RequestNavigate);
            about_link2.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(link2_about_RequestNavigate);

            about_link_eula.Inlines.Clear();
            about_link_eula.Inlines.Add(Program.MainWindowLocal.GetString("about_link_eula_text"));
            about_link_eula.NavigateUri = new Uri(Program.MainWindowLocal.GetString("about_link_eula_url"));
            about_link_eula.IsEnabled = true;
            about_link_eula.RequestNavigate -= new System.Windows.Navigation.RequestNavigateEventHandler(link_eula_about_RequestNavigate);
            about_link_eula.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(link_eula_about_RequestNavigate);

            compression_text_1.Text = Program.MainWindowLocal.GetString("compression_text_1");
            compression_text_2.Text = Program.MainWindowLocal.GetString("compression_text_2");
            compression_text_3.Text = Program.MainWindowLocal.GetString("compression_text_3");


            algo_text_1.Text = Program.MainWindowLocal.GetString("algo_text_1");
            algo_text_2.Text = Program.MainWindowLocal.GetString("algo_text_2");


            settings_general_subtitle_2.Text = Program.MainWindowLocal.GetString("lang_text_1");

            // These tooltips are only stored in fields here and are not set on any control in this
            // method.
            profile_edit_tooltip = Program.MainWindowLocal.GetString("mwProfileEditTooltip");
            profile_delete_tooltip = Program.MainWindowLocal.GetString("mwProfileDeleteTooltip");





            CompressStep1.Content = Program.MainWindowLocal.GetString("mwCompressLevel1");
            CompressStep2.Content = Program.MainWindowLocal.GetString("mwCompressLevel2");
            CompressStep3.Content = Program.MainWindowLocal.GetString("mwCompressLevel3");
            CompressStep4.Content = Program.MainWindowLocal.GetString("mwCompressLevel4");

            test_text_0.Inlines.Clear();
            test_text_0.Inlines.Add(Program.MainWindowLocal.GetString("test_text_0"));

            rbTestMode_1.Content = Program.MainWindowLocal.GetString("mwTestMode_1");
            rbTestMode_2.Content = Program.MainWindowLocal.GetString("mwTestMode_2");

            s1btn1Text.Text = Program.MainWindowLocal.GetString("s1btn1Text");
            s1btn2Text.Text = Program.MainWindowLocal.GetString("s1btn2Text");


            // Unlike the About text, this label takes its version from GetVersion rather than from
            // the assembly version built above.
            Version.Text = Program.MainWindowLocal.GetString("version_big") + " " + GetVersion();


            settings_general_subtitle_1.Text = Program.MainWindowLocal.GetString("settings_general_subtitle_1");
            chClose.Content = Program.MainWindowLocal.GetString("chClose_text");
            chUpdate.Content = Program.MainWindowLocal.GetString("chUpdate_text");


            friendsshare_title.Text = Program.MainWindowLocal.GetString("help_menu_6");

            feedback_title.Text = Program.MainWindowLocal.GetString("feedback_title_text");
            feedback_title2.Text = Program.MainWindowLocal.GetString("feedback_title_text2");
            feedback_email.Content = Program.MainWindowLocal.GetString("feedback_email");
            feedback_name.Content = Program.MainWindowLocal.GetString("feedback_name");
            feedback_you_message.Content = Program.MainWindowLocal.GetString("feedback_you_message");

            bSendText.Text = Program.MainWindowLocal.GetString("bSendText");


            label_device_capture.Content = Program.MainWindowLocal.GetString("settings_audio_source");
            label_device_render.Content = Program.MainWindowLocal.GetString("settings_audio_target");

            // Runs last, after all the fixed captions are set.
            FaqInit();
        }

        /// <summary>
        /// Ignores e.Uri and looks the URL up again in the current language, handing the string to
        /// Process.Start so the shell picks the program that opens it.
        /// </summary>
        void link1_about_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(Program.MainWindowLocal.GetString("about_link1_url"));
        }

        void link2_about_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(Program.MainWindowLocal.GetString("about_link2_url"));
        }

        void link_eula_about_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(Program.MainWindowLocal.GetString("about_link_eula_url"));
        }

        /// <summary>
        /// Deletes the profile on row id_row_ed after a modal confirmation, where a result of 1
        /// means confirmed. The profile list is rebuilt at the end whether or not anything was
        /// deleted.
        /// </summary>
        void brd2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            String TextDialog_str = Program.MainWindowLocal.GetString("dialog_delete_profile");
            dialog.ShowDialogMessage(GetDialogPosition(), TextDialog_str);

            if (dialog.result == 1)
            {
                // Column 0 of the profiles table holds the profile id that DeleteProfile expects.
                int ProfileId = Convert.ToInt32(Program.profiles.tProfiles.Rows[id_row_ed][0]);
                // The count is taken before deletion, so a value above 1 means at least one
                // profile survives. With 3 profiles, deleting one leaves 2, and the one now on row
                // 0 becomes active.
                int count = Convert.ToInt32(Program.profiles.tProfiles.Rows.Count);
                // Cleared first so that no link to the deleted profile remains when no profile is
                // left.
                last_profile_link = "";
                Program.profiles.DeleteProfile(ProfileId);
                if (count > 1)
                {

                    string NewPath = Program.profiles.GetLinkByRowIndex(0);
                    // Applies the surviving row-0 profile to the processing configuration, then
                    // loads its context in the UI and persists its id so the same profile is
                    // selected next time.
                    Program.pconf.SetProfileFromFile(NewPath);
                    LoadProfileContext(NewPath);
                    last_profile_link = NewPath;
                    Program.pconf.SetSettings("ProfileId", Program.profiles.GetIdByRowIndex(0));

                }
                else
                {
                    // With the last profile gone there is nothing to apply, so processing is
                    // switched off.
                    Program.ProcessOff();
                }
            }
            RefreshProfiles();
        }




        /// <summary>
        /// Opens the editor for the profile on row id_row_ed, using column 1 for the name and
        /// column 3 for the icon id. The colour fields are set before InitProfileIcons2 so that the
        /// icon set is built with them.
        /// </summary>
        void brd1_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            icon_foreground = "blue";
            icon_background = "gray";
            TestViewPanel.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff));
            InitProfileIcons2(EdtProf_SP);

            UIElement child = TestViewPanel.Child;
            if (child != null)
            {
                // Detaches whatever view TestViewPanel currently shows before the editor is placed
                // there.
                TestViewPanel.Child = null;
            }
            // A WPF element can have only one logical parent, so EditProfile must leave
            // HiddenPanel before it can become TestViewPanel's child; otherwise the assignment
            // below throws.
            HiddenPanel.Children.Remove(EditProfile);
            VolumeSP.Visibility = Visibility.Hidden;
            SavedProfiles.Visibility = Visibility.Hidden;
            TestViewPanel.Child = EditProfile;
            TestViewPanel.Visibility = Visibility.Visible;
            EditProfile.Visibility = Visibility.Visible;
            EdtProf_TB.Text = Program.profiles.tProfiles.Rows[id_row_ed][1].ToString();
            string IconId = Program.profiles.tProfiles.Rows[id_row_ed][3].ToString();
            // Highlights the icon whose Uid matches the stored icon id. Both sides are compared as
            // integers, so "07" and "7" match; each child is expected to be an Image with a
            // numeric Uid.
            for (int k = 0; k < EdtProf_SP.Children.Count; k++)
            {
                System.Windows.Controls.Image img = EdtProf_SP.Children[k] as System.Windows.Controls.Image;
                if (Convert.ToInt32(img.Uid) == Convert.ToInt32(IconId))
                {
                    ProfileImageUp(img, null);
                }
            }
        }

        /// <summary>
        /// Loads the profile file named in column 2, overwrites only its name and icon, and saves
        /// it under the same base file name. If the save reports failure, the method returns early
        /// and the editor stays open.
        /// </summary>
        private void EdtProf_Save_Click(object sender, RoutedEventArgs e)
        {
            string title = EdtProf_TB.Text;
            // Selected is the icon chosen in the editor; parsing and reprinting its Uid stores it
            // as a plain integer string.
            string icon = Convert.ToInt32(Selected.Uid).ToString();
            var ap = new AuditoryProfile();
            string filename = Program.profiles.tProfiles.Rows[id_row_ed][2].ToString();
            ap.LoadFromFile(filename);
            ap.name = title;
            ap.icon = icon;
            string old_file_name = System.IO.Path.GetFileNameWithoutExtension(filename);
            if(!ap.SaveToFileExt(old_file_name))
            {
                return;
            }
            // Only after a successful save does the view return to the profile list and volume
            // controls, which are then rebuilt to show the new name and icon.
            TestViewPanel.Visibility = Visibility.Hidden;
            EditProfile.Visibility = Visibility.Hidden;
            SavedProfiles.Visibility = Visibility.Visible;
            VolumeSP.Visibility = Visibility.Visible;
            RefreshProfiles();
        }

        /// <summary>
        /// Restores the same panels as a successful save but writes nothing, then rebuilds the
        /// list.
        /// </summary>
        private void EdtProf_Cancel_Click(object sender, RoutedEventArgs e)
        {
            TestViewPanel.Visibility = Visibility.Hidden;
            EditProfile.Visibility = Visibility.Hidden;
            SavedProfiles.Visibility = Visibility.Visible;
            VolumeSP.Visibility = Visibility.Visible;
            RefreshProfiles();
        }

        private void s3Backbtn_Click(object sender, RoutedEventArgs e)
        {
            // Hides the step-3 content and runs test_step3 again.
            s3Body.Visibility = Visibility.Hidden;
            s3Btns.Visibility = Visibility.Hidden;
            test_step3();
        }

        /// <summary>
        /// Replaces the title's content with two centred paragraphs. Padding and margin are zeroed
        /// because flow document paragraphs have default spacing between them.
        /// </summary>
        void InitTestTitle(string str1,string str2)
        {
            TestTitle.Document.Blocks.Clear();
            Paragraph prg = new Paragraph(new Run(str1)) {
                TextAlignment = TextAlignment.Center,
                
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            TestTitle.Document.Blocks.Add(prg);
            prg = new Paragraph(new Run(str2))
            {
                TextAlignment = TextAlignment.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            TestTitle.Document.Blocks.Add(prg);
        }

        /// <summary>
        /// Switches to the profiles tab, then runs the finish handler of the test steps with null
        /// arguments to close any test in progress, and finally shows the window.
        /// </summary>
        public void ShowProfilesView()
        {
            MenuAfterTest();
            TogglerUp(profiles, null);
            profiles.ExtClick();
            s4Endbtn_Click(null, null);
            this.Show();
        }

        /// <summary>
        /// Selects the same tab as ShowProfilesView but starts a test run instead of finishing one.
        /// </summary>
        public void ShowTestView()
        {
            TogglerUp(profiles, null);
            profiles.ExtClick();
            RunTest();
            this.Show();
        }

        public int init_ok { get; set; }

        /// <summary>
        /// Makes the first active render endpoint whose name equals TargetName the default for both
        /// the multimedia and communications roles. The name compared is FriendlyName unless opts
        /// asks for DeviceFriendlyName.
        /// </summary>
        public bool SetDefaultRender(string TargetName, SetDefaultRenderOpts opts)
        {
            MMDeviceEnumerator devEnum = new MMDeviceEnumerator();
            MMDeviceCollection DevMMCol = devEnum.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
            PolicyConfigClient PL = new PolicyConfigClient();
            if (DevMMCol.Count > 0)
            {
                for (int i = 0; i < DevMMCol.Count; i++)
                {
                    string checkString = DevMMCol[i].FriendlyName;
                    if(opts == SetDefaultRenderOpts.ByDeviceFriendlyName) {
                        checkString = DevMMCol[i].DeviceFriendlyName;
                    }
                    if (checkString == TargetName)
                    {
                        try
                        {
                            // Both roles are set so that communication and media playback go to
                            // the same device.
                            PL.SetDefaultEndpoint(DevMMCol[i].ID, ERole.eMultimedia);
                            PL.SetDefaultEndpoint(DevMMCol[i].ID, ERole.eCommunications);
                        }
                        catch (Exception)
                        {
                            // Returns true once a name match is found even if setting the default
                            // throws. False means only that no active render device matched.
                            return true;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds both device lists from the active endpoints and restores the stored selections;
        /// where a stored name is missing, it writes a fallback choice back into the settings.
        /// </summary>
        private void RefreshAudioDevicesLists()
        {
            MMDeviceEnumerator devEnum = new MMDeviceEnumerator();

            MMDeviceCollection DevMMCol = devEnum.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
            MMDeviceCollection DevMMColCapture = devEnum.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active);

            cb_device_render.Items.Clear();
            int index2 = -1;
            if (DevMMCol.Count > 0)
            {
                int i = -1;
                // Render entry 0 is the default-device label, so i tracks positions in the combo
                // box, not in the device collection.
                cb_device_render.Items.Add(Program.default_render_str);
                i++;

                for (int k = 0; k < DevMMCol.Count; k++)
                {
                    string devDeviceName = DevMMCol[k].DeviceFriendlyName;
                    string devName = DevMMCol[k].FriendlyName;

                    // The device whose DeviceFriendlyName equals PetralexDeviceFriendlyName is
                    // left out of the render list and does not advance i. With devices A, that
                    // device and B, the list reads default, A, B; a stored name of B gives index2
                    // = 2.
                    if (devDeviceName != Program.Settings.Fields.PetralexDeviceFriendlyName)
                    {
                        cb_device_render.Items.Add(devName);
                        i++;
                        if (devName == Program.Settings.Fields.CurrentFriendlyNameRender)
                        {
                            index2 = i;
                        }
                    }
                }
                if (index2 != -1)
                {
                    cb_device_render.SelectedIndex = index2;
                }
                else
                {
                    // If the stored render name is no longer present, the default entry is
                    // selected and its text becomes the stored render name.
                    cb_device_render.SelectedIndex = 0;
                    Program.Settings.Fields.CurrentFriendlyNameRender = cb_device_render.SelectionBoxItem.ToString();
                }               
            }
            else
            {
                 Program.Settings.Fields.CurrentFriendlyNameRender = "";
                 // With no active render device, the stored name is cleared and processing is
                 // switched off.
                 Program.ProcessOff();
            }

            // The capture list has no leading default entry, so k equals the combo index directly.
            cb_device_capture.Items.Clear();
            int index = -1;
            if (DevMMColCapture.Count > 0)
            {
                for (int k = 0; k < DevMMColCapture.Count; k++)
                {
                    string devDeviceName = DevMMColCapture[k].DeviceFriendlyName;
                    string devName = DevMMColCapture[k].FriendlyName;
                    cb_device_capture.Items.Add(devName);
                    if (devName == Program.Settings.Fields.CurrentFriendlyNameCapture)
                    {
                        index = k;
                    }
                }

                if (index != -1)
                {
                    cb_device_capture.SelectedIndex = index;
                }
                else
                {
                    // Fallback order: select the first capture device, then prefer the one whose
                    // DeviceFriendlyName equals PetralexDeviceFriendlyName; if several match, the
                    // last one wins.
                    cb_device_capture.SelectedIndex = 0;
                    Program.Settings.Fields.CurrentFriendlyNameCapture = cb_device_capture.SelectionBoxItem.ToString();
                    for (int k = 0; k < DevMMColCapture.Count; k++)
                    {
                        string devDeviceName = DevMMColCapture[k].DeviceFriendlyName;
                        if (devDeviceName == Program.Settings.Fields.PetralexDeviceFriendlyName)
                        {
                            cb_device_capture.SelectedIndex = k;
                            Program.Settings.Fields.CurrentFriendlyNameCapture = DevMMColCapture[k].FriendlyName;
                        }
                    }
                }
            }
            else
            {
                Program.Settings.Fields.CurrentFriendlyNameCapture = "";
                Program.ProcessOff();
            }
            // The enumerator is released once both lists are built.
            devEnum.Dispose();
        }

        /// <summary>
        /// Opening either drop-down re-enumerates devices, so endpoints added or removed since the
        /// last look are listed.
        /// </summary>
        private void cb_device_capture_DropDownOpened(object sender, EventArgs e)
        {
            RefreshAudioDevicesLists();
        }

        private void cb_device_capture_DropDownClosed(object sender, EventArgs e)
        {
            // The selected text is stored as the capture name even when processing is off, so it
            // takes effect the next time processing starts.
            Program.Settings.Fields.CurrentFriendlyNameCapture = cb_device_capture.SelectionBoxItem.ToString();
            if (Program.Settings.Fields.processing == 1)
            {
                // When processing is running, it is restarted on the new device if CheckSampleRate
                // passes and stopped otherwise.
                if (Program.CheckSampleRate())
                {
                    Program.ProcessOn();
                }
                else
                {
                    Program.ProcessOff();
                }
            }
        }

        private void cb_device_render_DropDownOpened(object sender, EventArgs e)
        {
            RefreshAudioDevicesLists();
        }

        private void cb_device_render_DropDownClosed(object sender, EventArgs e)
        {
            // Mirrors the capture handler for the render device: store the name, then restart or
            // stop processing only if it is on.
            Program.Settings.Fields.CurrentFriendlyNameRender = cb_device_render.SelectionBoxItem.ToString();
            if (Program.Settings.Fields.processing == 1)
            {
                if (Program.CheckSampleRate())
                {
                    Program.ProcessOn();
                }
                else
                {
                    Program.ProcessOff();
                }
            }
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles between maximized and normal only for double-clicks above the top of MBI
            // within MG, that is, on the strip above the menu.
            if (e.GetPosition(MG).Y < VisualTreeHelper.GetOffset(MBI).Y)
            {
                if (WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Maximized;
                }
                else
                {
                    WindowState = WindowState.Normal;
                }
            }

        }

        /// <summary>
        /// The native handle first exists at SourceInitialized. src is kept so that removeHook can
        /// later detach WndProc from the same source.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            src = HwndSource.FromHwnd(handle);
            src.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Returns at once if the hook was never installed.
        /// </summary>
        public void removeHook()
        {
            if (src == null || this == null)
            {
                return;
            }
            try
            {
                // A new delegate over the same method and target compares equal to the one added
                // in Window_SourceInitialized, so RemoveHook finds it; any exception from removal
                // is swallowed.
                src.RemoveHook(new HwndSourceHook(WndProc));
            }
            catch(Exception)
            {

            }
        }
    }
}
