/*
 * A reusable dialog window shows a message with either one button (btn0) or a pair (btn1, btn2),
 * and reports the clicked button through the public result field. Each Show method centers the
 * window on a given point and fills the title, text and captions from Program.DialogBoxLocal. It
 * also clears Program.swinpf's topmost flag so that window does not stay above the dialog, and
 * then opens it. The click handlers store 0, 1 or 2 and hide the window rather than close it, so
 * the same instance can be shown again, and the caller reads result after a modal show returns.
 */
using System.Windows;
using System.Globalization;
using System.Threading;
using PetralexAgent;

namespace Petralex
{
    /// <summary>
    /// Логика взаимодействия для DialogBox.xaml
    /// </summary>
    public partial class DialogBox : Window
    {
        /// <summary>
        /// 0 means btn0 or no button was pressed, 1 means btn1 and 2 means btn2; read it after a
        /// modal show has returned.
        /// </summary>
        public int result;
        public DialogBox(int type)
        {
            InitializeComponent();
            btn0.Click += new RoutedEventHandler(btn0_Click);
            btn1.Click += new RoutedEventHandler(btn1_Click);
            btn2.Click += new RoutedEventHandler(btn2_Click);

            // Type 0 gives a single button, and any other value gives the two-button choice; later
            // Show calls may change this layout.
            if (type == 0)
            {
                btn0.Visibility = Visibility.Visible;
                btn1.Visibility = Visibility.Hidden;
                btn2.Visibility = Visibility.Hidden;
            }
            else
            {
                btn0.Visibility = Visibility.Hidden;
                btn1.Visibility = Visibility.Visible;
                btn2.Visibility = Visibility.Visible;
            }
            // Each modal show starts from 0, which stays if the dialog is dismissed without a
            // button.
            result = 0;
        }

        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            result = 1;
            // Hide ends the pending ShowDialog call without closing the window, so the instance
            // can be shown again and result can still be read.
            Hide();
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            result = 2;
            Hide();
        }
        private void btn0_Click(object sender, RoutedEventArgs e)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            result = 0;
            Hide();
        }
        /// <summary>
        /// This keeps whatever button layout the constructor or an earlier show left, and it resets
        /// the title and captions to their defaults, which overwrites texts that ShowNewsMessage or
        /// ShowRateMessage set on the same instance.
        /// </summary>
        public void ShowDialogMessage(Point place, string message)
        {
            // This centers the window on place: with Height 200 and place.Y 500, Top becomes 400.
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            DialogBoxRefreshLang();
            DialogText.Text = message;
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            this.Topmost = true;
            result = 0;
            this.ShowDialog();
        }

        public void ShowNewsMessage(Point place, string atitle, string amessage, string link)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            this.Topmost = true;
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            SetTitle(atitle);
            this.Title = atitle;
            DialogText.Text = amessage;
            this.btn0Text.Text = Program.DialogBoxLocal.GetString("btn0_news_Text");
            this.btn1Text.Text = Program.DialogBoxLocal.GetString("btn1_news_Text");
            this.btn2Text.Text = Program.DialogBoxLocal.GetString("btn2_news_Text");

            // A non-empty link gives the two-button choice and an empty one gives the single btn0;
            // link must not be null.
            if (link.Length > 0)
            {
                btn0.Visibility = Visibility.Hidden;
                btn1.Visibility = Visibility.Visible;
                btn2.Visibility = Visibility.Visible;
                
            }
            else
            {
                btn0.Visibility = Visibility.Visible;
                btn1.Visibility = Visibility.Hidden;
                btn2.Visibility = Visibility.Hidden;
            }

            result = 0;
            this.ShowDialog();
        }

        public void ShowRateMessage(Point place)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            this.Topmost = true;
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            SetTitle(Program.DialogBoxLocal.GetString("title_rate_text"));
            this.Title = Program.DialogBoxLocal.GetString("title_rate_text");
            DialogText.Text = Program.DialogBoxLocal.GetString("message_rate_text");
            this.btn0Text.Text = Program.DialogBoxLocal.GetString("btn0_rate_Text");
            this.btn1Text.Text = Program.DialogBoxLocal.GetString("btn1_rate_Text");
            this.btn2Text.Text = Program.DialogBoxLocal.GetString("btn2_rate_Text");

            btn0.Visibility = Visibility.Hidden;
            btn1.Visibility = Visibility.Visible;
            btn2.Visibility = Visibility.Visible;

            result = 0;
            this.ShowDialog();
        }

        /// <summary>
        /// The show is modeless: Show returns at once and result is not reset, so it keeps whatever
        /// an earlier show left.
        /// </summary>
        public void ShowMessage(Point place, string message)
        {
            if (Program.swinpf != null) Program.swinpf.Topmost = false;
            this.Topmost = true;
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            DialogBoxRefreshLang();
            DialogText.Text = message;
            this.Show();
        }

        public void setLang(CultureInfo cultInfo)
        {
            // The texts are re-read after the culture change so that lookups based on the current
            // UI culture follow it.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultInfo;

            DialogBoxRefreshLang();
        }
        public void DialogBoxRefreshLang()
        {

            dialog_title.Text = Program.DialogBoxLocal.GetString("title_text");
            this.Title = Program.DialogBoxLocal.GetString("title_text");
            btn0Text.Text = Program.DialogBoxLocal.GetString("btn0Text");
            btn1Text.Text = Program.DialogBoxLocal.GetString("btn1Text");
            btn2Text.Text = Program.DialogBoxLocal.GetString("btn2Text");
        }

        /// <summary>
        /// This sets both the title text inside the window and the window's own Title.
        /// </summary>
        public void SetTitle(string p)
        {
            dialog_title.Text = p;
            this.Title = p;
        }
    }


}
