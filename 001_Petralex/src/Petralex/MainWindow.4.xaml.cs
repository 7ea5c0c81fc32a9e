/*
 * Drives the profile icon strip and the sound-processing switch of the main window. It also
 * handles the gain, volume, formula and compression controls, the swapping of view panels, profile
 * creation and the UI language. Icons are cropped from one of three sprite sheets: profiles_r.png
 * marks the active profile, profiles_g.png an idle one, and profiles_b.png the right-clicked one
 * or a new tile. Selected, SelectedRight and last_profile_link are shared by most handlers.
 * SaveProfileContext must run before another profile's values are loaded into the sliders, because
 * it writes the sliders to last_profile_link and then clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Media;
using System.Runtime.InteropServices;
using PetralexAgent;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using System.Windows.Controls.Primitives;


namespace Petralex
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Builds a two-row tile: row 0 holds an 80x80 image cut from the blue sheet by SrcRect,
        /// and row 1 holds the name text.
        /// </summary>
        private System.Windows.Controls.Grid GeneratePlusIcon(System.Windows.Int32Rect SrcRect, string ProfileName)
        {
            
            System.Windows.Controls.Grid output = new System.Windows.Controls.Grid();
            output.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
            output.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());

            // The text block is added first, so the image becomes Children[1], which is the index
            // that DisplayActiveProfile and ReselectActiveProfile read back.
            System.Windows.Controls.TextBlock tb = CreateProfileTb(ProfileName);
            output.Children.Add(tb);
            System.Windows.Controls.Grid.SetRow(tb, 1);

            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Width = 80;
            img.Height = 80;
            CroppedBitmap cb = new CroppedBitmap();

            // The CroppedBitmap properties are set between BeginInit and EndInit so that Source
            // and SourceRect are applied together when the bitmap is initialised.
            cb.BeginInit();
            cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_b.png", UriKind.Absolute));
            cb.SourceRect = SrcRect;
            cb.EndInit();

            img.Source = cb;
            img.Margin = new System.Windows.Thickness(10);
            img.Cursor = System.Windows.Input.Cursors.Hand;

            output.Children.Add(img);
            System.Windows.Controls.Grid.SetRow(img, 0);
            return output;
        }        

        private void CurrentProfileElementUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void SelectProfileImage(object sender, string icons_back, string icons_new) {



        }

        /// <summary>
        /// Reads the current default multimedia render endpoint. It stores its name as the default
        /// render device only when that device does not match the configured Petralex device name.
        /// </summary>
        private void SaveDefaultActiveDevice() {

            NAudio.CoreAudioApi.MMDeviceEnumerator DevEnum = new MMDeviceEnumerator();
            MMDevice devPoint = DevEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
            if (devPoint.DeviceFriendlyName != Program.Settings.Fields.PetralexDeviceFriendlyName)
            {
                Program.Settings.Fields.DefaultFriendlyNameRender = devPoint.FriendlyName;
            }
        }

        /// <summary>
        /// Order matters here. SaveProfileContext writes the real gain and volume to the profile
        /// file before Slider_gain.Value is zeroed, so the zero reaches the engine through
        /// SGain_ValueChanged but not the file.
        /// </summary>
        public void ProcessOff() {

            SaveProfileContext();
            // With false, the active icon is painted gray and no profile values are reloaded.
            ReselectActiveProfile(false);

            Slider_gain.Value = 0;
            Slider_gain.IsEnabled = false;
            Slider_gain.Foreground = new SolidColorBrush(Color.FromRgb(186, 186, 186));

            Slider_volume.IsEnabled = false;
            Slider_volume.Foreground = new SolidColorBrush(Color.FromRgb(186, 186, 186));

            VolumeSP.Background = new SolidColorBrush(Color.FromRgb(242, 242, 242));
            audio_stop();
            last_profile_link = "";
        }

        /// <summary>
        /// ReselectActiveProfile(true) paints the active icon red and loads its gain and volume
        /// into the sliders. Their ValueChanged handlers push these values to the engine before
        /// audio starts at the end.
        /// </summary>
        public void ProcessOn()
        {
            ReselectActiveProfile(true);
            DisplayActiveProfile();
            Slider_gain.IsEnabled = true;
            Slider_gain.Foreground = new SolidColorBrush(Color.FromRgb(218, 38, 38));

            Slider_volume.IsEnabled = true;
            Slider_volume.Foreground = new SolidColorBrush(Color.FromRgb(34, 178, 239));
            VolumeSP.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            audio_start(null, null);
        }
        /// <summary>
        /// Returns the window's centre in screen units, for example Left 100 and Width 400 give x =
        /// 300.
        /// </summary>
        public Point GetDialogPosition() {

            double dialog_top = Top + this.Height / 2;
            double dialog_left = Left + this.Width / 2;
            return new System.Windows.Point(dialog_left, dialog_top);
        }
        
        /// <summary>
        /// Attached to MouseDown by InitMouseDownEvent. A left press activates or toggles a profile
        /// and a right press marks an icon for the action popup. An icon's Uid is its 1-based row
        /// in tProfiles; columns 0, 2 and 3 hold the id, the file link and the icon name.
        /// </summary>
        private void CurrentProfileImageUp(object sender, MouseButtonEventArgs e)
        {
            //нажатие слева
            if (e.LeftButton == MouseButtonState.Pressed
                &&
                Program.CheckActiveRealRenders()
                &&
                Program.CheckSampleRate()
                )
            {
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img = sender as System.Windows.Controls.Image;
                // Uid "3" maps to row index 2.
                int id_indx = Convert.ToInt32(img.Uid);
                int id_row = id_indx - 1;
                string icons_new = Program.profiles.tProfiles.Rows[id_row][3].ToString();
                int selected_id_row = -1;
                if (Selected != null)
                {
                    int id_indx_select = Convert.ToInt32(Selected.Uid);
                    selected_id_row = id_indx_select - 1;
                }

                //выделение активного
                CroppedBitmap cb = new CroppedBitmap();
                cb.BeginInit();
                cb.SourceRect = ProfileNameIcon2Rect(icons_new);
                cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_r.png", UriKind.Absolute));
                cb.EndInit();
                // The clicked icon is painted red first. The branches below may repaint it gray
                // when the click switches processing off.
                img.Source = cb;

                // A different previously active icon goes back to gray. If the same icon is
                // clicked while processing runs, it is also grayed, because this click toggles it
                // off.
                if (Selected != null && Selected != img)
                {
                    cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (Selected.Source as CroppedBitmap).SourceRect;
                    cb.Source = new BitmapImage(
                                    new Uri(
                                        "pack://application:,,,/Petralex;component/Resources/profiles_g.png",
                                        UriKind.Absolute
                                    ));
                    cb.EndInit();
                    Selected.Source = cb;
                }
                else if (Selected != null && Selected == img && Program.pconf.GetSettings(Program.pconf.process_pattern) == 1)
                {
                    cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (Selected.Source as CroppedBitmap).SourceRect;
                    cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png", UriKind.Absolute));
                    cb.EndInit();
                    Selected.Source = cb;
                }

                // Only one icon keeps the blue right-click mark. Once another icon is
                // left-clicked, the old mark is cleared to gray.
                if (SelectedRight != img && SelectedRight != null)
                {
                    cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (SelectedRight.Source as CroppedBitmap).SourceRect;
                    cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png", UriKind.Absolute));
                    cb.EndInit();
                    SelectedRight.Source = cb;
                }

                
                //загрузка нового пресета
                string profile_link_new = Program.profiles.tProfiles.Rows[id_row][2].ToString();
                //загрузка контекста пректа
                int id_profile = Convert.ToInt32(Program.profiles.tProfiles.Rows[id_row][0]);
                // A stored row beyond the current table size, such as after rows were removed,
                // falls back to row 0.
                if (selected_id_row >= Program.profiles.tProfiles.Rows.Count)
                {
                    selected_id_row = 0;
                }
                string profile_link_current = "";
                if (selected_id_row >= 0)
                {
                    profile_link_current = Program.profiles.tProfiles.Rows[selected_id_row][2].ToString();
                }

                // The previous profile's slider values are written to its file before pconf
                // switches to the new file.
                SaveProfileContext();

                // The new profile's sliders and id are taken over only when pconf accepts the file
                // (result 0) and a different row was clicked. Re-clicking the active row keeps the
                // current slider values.
                if (Program.pconf.SetProfileFromFile(profile_link_new) == 0 && id_row != selected_id_row)
                {
                    LoadProfileContext(profile_link_new);
                    last_profile_link = profile_link_new;
                    Program.pconf.SetSettings("ProfileId", id_profile);

                }

                Program.pconf.GetSettings(Program.pconf.process_pattern);

                //если включен процесс

                if (Selected == img && Program.pconf.GetSettings(Program.pconf.process_pattern) == 1)
                {
                    if (Program.pconf.GetSettings(Program.pconf.process_pattern) != 0)
                    {
                        Selected = null;
                        Program.ProcessOff();
                    }
                }
                else
                {
                    Selected = img;
                    if (Program.pconf.GetSettings(Program.pconf.process_pattern) != 1)
                    {
                        Program.ProcessOn();
                    }
                }
            }

            //нажатие справа
            if (e.RightButton == MouseButtonState.Pressed && Program.CheckActiveRealRenders())
            {
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img = sender as System.Windows.Controls.Image;
                int id_indx = Convert.ToInt32(img.Uid);
                // The row of the right-clicked profile is kept in id_row_ed for the popup's
                // actions.
                id_row_ed = id_indx - 1;            

                //выделение активного
                string icons_new = Program.profiles.tProfiles.Rows[id_row_ed][3].ToString();
                CroppedBitmap cb = new CroppedBitmap();
                cb.BeginInit();
                cb.SourceRect = ProfileNameIcon2Rect(icons_new);
                cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_b.png", UriKind.Absolute));
                cb.EndInit();
                img.Source = cb;

                if (SelectedRight != null && SelectedRight != img)
                {
                    cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (SelectedRight.Source as CroppedBitmap).SourceRect;
                    cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png", UriKind.Absolute));
                    cb.EndInit();
                    SelectedRight.Source = cb;
                }

                //подсветка пресета левой мышкой
                if (Selected == SelectedRight && Program.pconf.GetSettings(Program.pconf.process_pattern) == 1 && SelectedRight != img)
                {
                    cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (Selected.Source as CroppedBitmap).SourceRect;
                    cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_r.png", UriKind.Absolute));
                    cb.EndInit();
                    Selected.Source = cb;
                }

                SelectedRight = img;

                // ppup is moved into the clicked tile's grid. It is detached from its old grid
                // first, because a WPF element can have only one parent and adding it elsewhere
                // would throw.
                System.Windows.Controls.Grid grid_img = img.Parent as System.Windows.Controls.Grid;
                if (ppup.Parent != null)
                {
                    (ppup.Parent as System.Windows.Controls.Grid).Children.Remove(ppup);
                }
                grid_img.Children.Add(ppup);
            }

            //позиционирование и отображение окна выбора действия над пресетом
            ppup.Visibility = Visibility.Visible;
            if (e != null && e.LeftButton == MouseButtonState.Pressed) {
                ppup.Visibility = Visibility.Hidden;
            }

        }
        /// <summary>
        /// Setting the slider values fires their ValueChanged handlers, so the loaded gain and
        /// volume also reach pconf and CurrentProfile. The link is kept so the next
        /// SaveProfileContext writes back to this file.
        /// </summary>
        private void LoadProfileContext(string profile_link) {

            AuditoryProfile ap = new AuditoryProfile();
            ap.LoadParamFromFile(profile_link);

            Slider_gain.Value = ap.gain;
            Slider_volume.Value = ap.volume;
            last_profile_link = profile_link;
        }
        /// <summary>
        /// Does nothing when no profile file is remembered. After writing, it clears the link so a
        /// second call cannot overwrite the file with later slider changes.
        /// </summary>
        private void SaveProfileContext() {
            if (last_profile_link == "") {
                return;
            }
            AuditoryProfile ap = new AuditoryProfile
            {
                gain = Convert.ToInt32(Slider_gain.Value),
                volume = Convert.ToInt32(Slider_volume.Value)
            };
            ap.SaveParamToFile(last_profile_link);
            last_profile_link = "";
        }
        /// <summary>
        /// Finds the tile whose Uid equals the stored profile's row index plus one, for example row
        /// 4 gives Uid 5. It hands that tile to ProfileImageUp with null event arguments.
        /// </summary>
        public void DisplayActiveProfile()
        {
            int profile_id = Program.pconf.GetSettings(Program.pconf.profile_id_pattern);
            int idt = Program.profiles.GetRowIndexById(profile_id);

            // The last child is skipped because it is the plus tile, which InitMouseDownEvent
            // wires to PlusIcon_MouseDown instead.
            for (int i = 0; i < ProfilesPanel.Children.Count - 1; i++)
            {
                UIElement el = ProfilesPanel.Children[i];
                Grid grid = el as Grid;
                System.Windows.Controls.Image img = grid.Children[1] as System.Windows.Controls.Image;

                int uid_current = Convert.ToInt32(img.Uid);
                if (uid_current == idt + 1)
                {
                    ProfileImageUp(img, null);
                }
            }
        }
        /// <summary>
        /// Uses the same Uid lookup as DisplayActiveProfile. The matching icon is painted red
        /// (selector true) or gray (false), and the result is stored in Selected.
        /// </summary>
        public void ReselectActiveProfile(bool selector) {
            //выделение иконки из бд
            int profile_id = Program.pconf.GetSettings(Program.pconf.profile_id_pattern);
            int idt = Program.profiles.GetRowIndexById(profile_id);
            for (int i = 0; i < ProfilesPanel.Children.Count - 1; i++)
            {
                UIElement el = ProfilesPanel.Children[i];
                Grid grid = el as Grid;
                System.Windows.Controls.Image img = grid.Children[1] as System.Windows.Controls.Image;

                int uid_current = Convert.ToInt32(img.Uid);
                if (uid_current == idt + 1)
                {
                    //выделение иконки
                    img = ReselectActiveIcon(img, selector);
                    Selected = img;
                    // The outgoing profile is saved before the matching profile's values are
                    // loaded, so the sliders never overwrite the wrong file.
                    SaveProfileContext();
                    if (selector)
                    {
                        //загрузка контекста пректа
                        string profile_link_new = Program.profiles.tProfiles.Rows[idt][2].ToString();
                        LoadProfileContext(profile_link_new);
                        last_profile_link = profile_link_new;
                    }
                }

            }
        }
        /// <summary>
        /// Only the sprite sheet behind the icon changes; its crop rectangle is kept. The Reselect
        /// field is updated only when the icon is painted red.
        /// </summary>
        private System.Windows.Controls.Image ReselectActiveIcon(System.Windows.Controls.Image sender, bool selector) {

            // Returns null when nothing is selected or when cropping fails, and the caller then
            // stores that null in Selected. The crop rectangle is taken from sender, the active
            // profile's own icon.
            if (Selected != null)
            {
                try
                {
                    System.Windows.Controls.Image img = sender;
                    CroppedBitmap cb = new CroppedBitmap();
                    cb.BeginInit();
                    cb.SourceRect = (sender.Source as CroppedBitmap).SourceRect;
                    if (selector)
                    {
                        cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_r.png", UriKind.Absolute));
                    }
                    else
                    {
                        cb.Source = new BitmapImage(new Uri("pack://application:,,,/Petralex;component/Resources/profiles_g.png", UriKind.Absolute));
                    }
                    cb.EndInit();
                    img.Source = cb;

                    if (selector)
                    {
                        Reselect = img;
                    }
                    return img;
                }
                catch (Exception)
                {

                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// слайдер громкости
        /// </summary>
        private void SVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Also fires for programmatic changes, such as LoadProfileContext, so the engine
            // always follows the slider.
            Program.pconf.SetVolume(Slider_volume.Value);
            Program.CurrentProfile.volume = Slider_volume.Value;
        }
        private void SGain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Program.pconf.SetGain(Slider_gain.Value);
            Program.CurrentProfile.gain = Slider_gain.Value;
        }
        /// <summary>
        /// Lists active render endpoints and records the default multimedia and communications
        /// devices. CurrentRenderDeviceInd ends at the last index whose peak meter is above zero,
        /// meaning a device currently producing sound.
        /// </summary>
        private void refreshActiveDevicesCollection() {
            ActiveDevices = DevEnum.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
            if (ActiveDevices.Count > 0)
            {
                DefaultMultimediaDevice = DevEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                DefaultCommunicationsDevice = DevEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Communications);

                for (int i = 0; i < ActiveDevices.Count; ++i)
                {
                    //получаем активное в данный момент устройство для каждого DataFlow
                    if (ActiveDevices[i].AudioMeterInformation.MasterPeakValue > 0)
                    {
                        // If devices 0 and 2 are both playing, the index becomes 2. If none is
                        // playing, the previous value is kept.
                        CurrentRenderDeviceInd = i;  //записываем его индекс в коллекции 
                    }
                }
            }
        }

        /// <summary>
        /// Each formula button stores its engine code in pconf and its index (0 to 3) in Settings,
        /// then reinitialises processing. LoadSettings maps the same indexes back to the buttons.
        /// </summary>
        private void rb_Petralex_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_Petralex.IsChecked == true)
            {
                Program.pconf.SetSettings(Program.pconf.formula_pattern, Program.pconf.folmula_petralex);
                Program.Settings.Fields.formula = 0;
                petralex_process_init();
            }
        }

        private void rb_NAL_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_NAL.IsChecked == true)
            {
                Program.pconf.SetSettings(Program.pconf.formula_pattern, Program.pconf.folmula_nal_r);
                Program.Settings.Fields.formula = 1;
                petralex_process_init();
            }
        }

        private void rb_Berger_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_Berger.IsChecked == true)
            {
                Program.pconf.SetSettings(Program.pconf.formula_pattern, Program.pconf.folmula_berger);
                Program.Settings.Fields.formula = 2;
                petralex_process_init();
            }

        }

        private void rb_POGO_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_POGO.IsChecked == true)
            {
                Program.pconf.SetSettings(Program.pconf.formula_pattern, Program.pconf.folmula_pogo);
                Program.Settings.Fields.formula = 3;
                petralex_process_init();
            }
        }

        /// <summary>
        /// Runs on every window activation, so devices and settings are re-read each time the
        /// window gains focus.
        /// </summary>
        public void RefreshSettings()
        {
            refreshActiveDevicesCollection();
            LoadSettings();
        }
        /// <summary>
        /// InitMouseDownEvent wires whatever children ShowProfiles2 left in the panel, so it has to
        /// follow that call. The active icon is re-marked only while processing runs.
        /// </summary>
        public void RefreshProfiles() {
            icon_foreground = "red";
            icon_background = "gray";
            ShowProfiles2();
            InitMouseDownEvent();
            if (Program.pconf.GetSettings(Program.pconf.process_pattern) == 1)
            {
                DisplayActiveProfile();
            }

        }

        private void Window_Activated(object sender, EventArgs e)
        {
            RefreshSettings();
        }

        /// <summary>
        /// Step 0 to 3 enables the matching label at 12pt bold and sets the other three to
        /// disabled, 11pt light. Any other value leaves all labels unchanged.
        /// </summary>
        private void SetComressSliderEffect(int step) {
            switch (step)
            {
                case 0:
                    CompressStep1.IsEnabled = true;
                    CompressStep1.FontSize = 12;
                    CompressStep1.FontWeight = FontWeights.Bold;
                    CompressStep2.IsEnabled = false;
                    CompressStep2.FontSize = 11;
                    CompressStep2.FontWeight = FontWeights.Light;
                    CompressStep3.IsEnabled = false;
                    CompressStep3.FontSize = 11;
                    CompressStep3.FontWeight = FontWeights.Light;
                    CompressStep4.IsEnabled = false;
                    CompressStep4.FontSize = 11;
                    CompressStep4.FontWeight = FontWeights.Light;
                    break;
                case 1:
                    CompressStep1.IsEnabled = false;
                    CompressStep1.FontSize = 11;
                    CompressStep1.FontWeight = FontWeights.Light;
                    CompressStep2.IsEnabled = true;
                    CompressStep2.FontSize = 12;
                    CompressStep2.FontWeight = FontWeights.Bold;
                    CompressStep3.IsEnabled = false;
                    CompressStep3.FontSize = 11;
                    CompressStep3.FontWeight = FontWeights.Light;
                    CompressStep4.IsEnabled = false;
                    CompressStep4.FontSize = 11;
                    CompressStep4.FontWeight = FontWeights.Light;
                    break;
                case 2:
                    CompressStep1.IsEnabled = false;
                    CompressStep1.FontSize = 11;
                    CompressStep1.FontWeight = FontWeights.Light;
                    CompressStep2.IsEnabled = false;
                    CompressStep2.FontSize = 11;
                    CompressStep2.FontWeight = FontWeights.Light;
                    CompressStep3.IsEnabled = true;
                    CompressStep3.FontSize = 12;
                    CompressStep3.FontWeight = FontWeights.Bold;
                    CompressStep4.IsEnabled = false;
                    CompressStep4.FontSize = 11;
                    CompressStep4.FontWeight = FontWeights.Light;
                    break;
                case 3:
                    CompressStep1.IsEnabled = false;
                    CompressStep1.FontSize = 11;
                    CompressStep1.FontWeight = FontWeights.Light;
                    CompressStep2.IsEnabled = false;
                    CompressStep2.FontSize = 11;
                    CompressStep2.FontWeight = FontWeights.Light;
                    CompressStep3.IsEnabled = false;
                    CompressStep3.FontSize = 11;
                    CompressStep3.FontWeight = FontWeights.Light;
                    CompressStep4.IsEnabled = true;
                    CompressStep4.FontSize = 12;
                    CompressStep4.FontWeight = FontWeights.Bold;
                    break;
                default:
                    break;
            }
        }
        private void Slider_compress_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Slider_compress_refresh_state();
        }
        /// <summary>
        /// Acts only when the slider step differs from the stored compression index. It maps step 0
        /// to 3 to the compression constants, stores the step and reinitialises processing.
        /// </summary>
        public void Slider_compress_refresh_state() {
            if (Slider_compress.CurrentStep != Program.Settings.Fields.compression)
            {
                switch (Slider_compress.CurrentStep)
                {
                    case 0:
                        Program.pconf.SetSettings(Program.pconf.compression_pattern, Program.pconf.compression_no);
                        SetComressSliderEffect(0);
                        break;
                    case 1:
                        Program.pconf.SetSettings(Program.pconf.compression_pattern, Program.pconf.compression_soft);
                        SetComressSliderEffect(1);
                        break;
                    case 2:
                        Program.pconf.SetSettings(Program.pconf.compression_pattern, Program.pconf.compression_normal);
                        SetComressSliderEffect(2);
                        break;
                    case 3:
                        Program.pconf.SetSettings(Program.pconf.compression_pattern, Program.pconf.compression_hard);
                        SetComressSliderEffect(3);
                        break;
                    default:
                        break;
                }

                Program.Settings.Fields.compression = Slider_compress.CurrentStep;

                petralex_process_init();
            }
        }
        /// <summary>
        /// Every child must be a Grid. Each call adds handlers with +=, so running it twice on the
        /// same children would fire each handler twice per click.
        /// </summary>
        private void InitMouseDownEvent() {

            foreach (UIElement e in ProfilesPanel.Children)
            {
                Grid grid = e as Grid;
                e.MouseUp += CurrentProfileElementUp;
                foreach (UIElement child in grid.Children)
                {
                    if (child is System.Windows.Controls.Image)
                    {
                        child.MouseDown += CurrentProfileImageUp;
                    }
                }
            }
            // The last tile is the plus icon. Its profile handler is swapped for
            // PlusIcon_MouseDown, which starts the test.
            Grid grid_last = ProfilesPanel.Children[ProfilesPanel.Children.Count - 1] as Grid;
            foreach (UIElement child in grid_last.Children)
            {
                if (child is System.Windows.Controls.Image)
                {
                    child.MouseDown -= CurrentProfileImageUp;
                    child.MouseDown += PlusIcon_MouseDown;
                }
            }
        }
        /// <summary>
        /// Загрузка настроек из файла
        /// </summary>
        public void LoadSettings()
        {

            int formula = Program.pconf.GetSettings(Program.pconf.formula_pattern);
            int compress_step = Program.pconf.GetSettings(Program.pconf.compression_pattern);
            int process_radiobutton = Program.pconf.GetSettings(Program.pconf.process_pattern);

            switch (formula)
            {
                case 1: { rb_NAL.IsChecked = true; }; break;
                case 2: { rb_Berger.IsChecked = true; }; break;
                case 3: { rb_POGO.IsChecked = true; }; break;
                case 0: { rb_Petralex.IsChecked = true; }; break;
            }

            // Setting CurrentStep here does not go through Slider_compress_refresh_state, so only
            // the labels are restyled and pconf is not rewritten.
            Slider_compress.CurrentStep = compress_step;

            SetComressSliderEffect(compress_step);

        }
        private void PlusIcon_MouseDown(object sender, MouseButtonEventArgs e) {
            RunTest();
        }

        /// <summary>
        /// ViewPanel holds one element at a time. The incoming element is taken out of HiddenPanel
        /// before it is assigned, since an element cannot have two parents. The element it replaces
        /// is then parked in HiddenPanel.
        /// </summary>
        private void Hidden2View(UIElement toView) {

            if (ViewPanel.Child == toView)
            {
                return;
            }

            UIElement current = ViewPanel.Child;
            HiddenPanel.Children.Remove(toView);

            toView.Visibility = Visibility.Visible;
            ViewPanel.Child = toView;
            ViewPanel.InvalidateVisual();

            if (!HiddenPanel.Children.Contains(current) && current != null) {
                HiddenPanel.Children.Add(current);
            }
        }

        /// <summary>
        /// Both first-step buttons hide themselves, show s1btn2, start the animation and run the
        /// next test step.
        /// </summary>
        private void s1btn1_Click(object sender, RoutedEventArgs e) {

            s1btn1.Visibility = Visibility.Hidden;
            s1btn2.Visibility = Visibility.Visible;
            StartAnimation();
            bTest2_click(null, null);
        }
        private void s1btn3_Click(object sender, RoutedEventArgs e) {

            s1btn3.Visibility = Visibility.Hidden;
            s1btn2.Visibility = Visibility.Visible;
            StartAnimation();
            bTest2_click(null, null);
        }
        /// <summary>
        /// Закончить
        /// </summary>
        private void s4Endbtn_Click(object sender, RoutedEventArgs e)
        {
            Test.Visibility = Visibility.Hidden;
            TestViewPanel.Visibility = Visibility.Hidden;
            s4Body.Visibility = Visibility.Hidden;
            s4Endbtn.Visibility = Visibility.Hidden;
            TestTitle.Visibility = Visibility.Hidden;

            ProfileName.Text = "";
            Hidden2View(SavedProfiles);
            RefreshSettings();
            RefreshProfiles();
        }

        /// <summary>
        /// Saves the active profile's sliders, builds a new profile with volume 100 and gain 15 and
        /// stores it under a new GUID file name. It then makes it active when pconf accepts the
        /// file. It returns false only when SaveToFileExt fails, and by then the .ag file has
        /// already been written.
        /// </summary>
        private bool CreateProfile() {

            Program.profiles.GetProfiles();

            //сохранение текущего профиля на случай его изменения
            int id_profile = -1;
            int id_row_prev = -1;
            if (Program.profiles.tProfiles.Rows.Count > 0&&Selected != null)
            {
                //если было что-то выбрано
                id_profile = Program.pconf.GetSettings(Program.pconf.profile_id_pattern);
                id_row_prev = Program.profiles.GetRowIndexById(id_profile);

                string profile_link_current = Program.profiles.GetLinkByRowIndex(id_row_prev);

                SaveProfileContext();
            }

            // The counter is raised before the default name is built. For example, a count of 3
            // becomes 4 and the name ends in " 4". The counter is saved by WriteXml below.
            if (ProfileName.Text == "") {
                Program.Settings.Fields.profile_count += 1;
            }
            if (ProfileName.Text == "")
            {
                ProfileName.Text = Program.MainWindowLocal.GetString("default_profile_name") + " " + Program.Settings.Fields.profile_count;
            }

            ProfileForAdding.comp_name = "comp";
            ProfileForAdding.icon = SelectedIcon.Uid;
            ProfileForAdding.name = ProfileName.Text;
            ProfileForAdding.time = "time";
            ProfileForAdding.UUID = "UUID";
            ProfileForAdding.volume = 100;
            ProfileForAdding.gain = 15;           

            string prefile_name = Guid.NewGuid().ToString();

            string ProfileName_curr = prefile_name + ".ag";
            string ProfileLink_curr = ConfigData.profiles_dir + "\\" + ProfileName_curr;      

            ProfileForAdding.SaveParamToFile(ProfileLink_curr);

            if (
                !ProfileForAdding.SaveToFileExt(prefile_name)
                )
            {
                return false;
            }
            int id = Program.profiles.GetIdByName(ProfileName.Text);
            // Activation depends on pconf accepting the file (result 0). The method still returns
            // true when it does not.
            if (Program.pconf.SetProfileFromFile(ProfileLink_curr) == 0)
            {
                LoadProfileContext(ProfileLink_curr);
                Program.pconf.SetSettings("ProfileId", id);
                Program.pconf.SetSettingsProfile(ProfileLink_curr);
            }
            Program.Settings.WriteXml();
            return true;
        }

        private void rb_LangEn_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangEn.IsChecked == true)
            {
                SetLang(Program.en);
            }
        }

        private void rb_LangRu_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangRu.IsChecked == true)
            {
                SetLang(Program.ru);
            }
        }
        private void rb_LangEs_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangEs.IsChecked == true)
            {
                SetLang(Program.es);
            }
        }
        private void rb_LangPt_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangPt.IsChecked == true)
            {
                SetLang(Program.pt);
            }
        }
        private void rb_LangJa_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangJa.IsChecked == true)
            {
                SetLang(Program.ja);
            }
        }
        private void rb_LangKo_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangKo.IsChecked == true)
            {
                SetLang(Program.ko);
            }
        }
        private void rb_LangZh_Checked(object sender, RoutedEventArgs e)
        {
            if (rb_LangZh.IsChecked == true)
            {
                SetLang(Program.zh);
            }
        }
        /// <summary>
        /// Switches the current thread's UI culture before refreshing the window's texts. The same
        /// culture is then passed to Program and to both dialogs, and stored in current_cult_info.
        /// </summary>
        private void SetLang(CultureInfo cultInfo)
        {
            Thread.CurrentThread.CurrentUICulture = cultInfo;
            MainWindowRefreshLang();
            Program.setLang(cultInfo);
            dialog.setLang(cultInfo);
            dialog_ok.setLang(cultInfo);
            current_cult_info = cultInfo;
        }
    }
}
