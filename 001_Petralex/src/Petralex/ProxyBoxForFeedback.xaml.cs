/*
 * Credential dialog for the update path. OK stores the login and password as a NetworkCredential
 * on Program.swinpf.proxy and runs Help_Update. Cancel shows the update_text_2 message, and a
 * third button only hides the window. The constructor's type argument decides which buttons
 * appear. ShowDialogMessage aborts update_thread before showing the window modally and restores
 * the main window's Topmost once it closes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using PetralexAgent;
using System.Threading;
using System.Globalization;
using System.Resources;

namespace Petralex
{
    /// <summary>
    /// Логика взаимодействия для ProxyBoxForFeedback.xaml
    /// </summary>
    public partial class ProxyBoxForFeedback : Window
    {
        public int result = 0;
        /// <summary>
        /// type is not stored. It only decides button visibility: 0 shows btn0 alone, and any other
        /// value shows OK and cancel.
        /// </summary>
        public ProxyBoxForFeedback(int type)
        {
            InitializeComponent();


            btn0.Click += new RoutedEventHandler(btn0_Click);
            btn1.Click += new RoutedEventHandler(btn1_Click);
            btn2.Click += new RoutedEventHandler(btn2_Click);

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

            result = 0;

        }

        private void btn1_Click(object sender, RoutedEventArgs e)
        {

            result = 1;
            NetworkCredential myCred = new NetworkCredential(this.GetLogin(), this.GetPassword());
            Program.swinpf.proxy.Credentials = myCred;
            // The credentials are set on the shared proxy before Help_Update runs.
            Program.swinpf.Help_Update(null, null);
            this.Close();
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            result = 2;
            Program.swinpf.dialog_ok.ShowDialogMessage(Program.swinpf.GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
            this.Close();
        }

        private void btn0_Click(object sender, RoutedEventArgs e)
        {
            result = 0;
            // Hide keeps the window usable for another Show, whereas Close in the other handlers
            // ends it. result is reset to 0.
            this.Hide();
        }


        public String GetLogin()
        {
            return tb_login.Text;
        }
        public String GetPassword()
        {
            return tb_password.Text;
        }

        public void ShowDialogMessage(System.Windows.Point place, String message)
        {
            Program.swinpf.Topmost = false;
            Program.swinpf.update_thread.Abort();
            // Centred the same way as in ShowMessage, by subtracting half the window's width and
            // height from place.
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            // Blocks until the dialog closes. Only then is the main window made topmost again.
            this.ShowDialog();
            Program.swinpf.Topmost = true;
        }

        public void ShowMessage(System.Windows.Point place, String message)
        {
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            this.Show();
        }

        public void setLang(System.Globalization.CultureInfo cultInfo)
        {
            // Switching CurrentUICulture on this thread makes the GetString lookups in
            // DialogBoxRefreshLang use cultInfo.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultInfo;
            DialogBoxRefreshLang();
        }

        public void DialogBoxRefreshLang()
        {
            // Only the in-window title text is set here. The window caption is left as it is, and
            // SetTitle likewise changes only dialog_title.
            this.dialog_title.Text = Program.DialogBoxLocal.GetString("title_text");

            this.btn0Text.Text = Program.DialogBoxLocal.GetString("btn0Text");
            this.btn1Text.Text = Program.DialogBoxLocal.GetString("btn1Text");
            this.btn2Text.Text = Program.DialogBoxLocal.GetString("btn2Text");
        }

        public void SetTitle(String p)
        {
            this.dialog_title.Text = p;
        }
    }
}
