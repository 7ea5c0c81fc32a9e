/*
 * Proxy credential dialog. OK stores the entered login and password as a NetworkCredential on
 * Program.swinpf.proxy, then invokes either the update handler or the send handler. Cancel shows
 * an explanatory message instead. The type field picks the branch: 1 means update, and any other
 * value means feedback. ShowDialogMessage aborts the matching worker thread, centres the window
 * and blocks modally. Texts come from Program.DialogBoxLocal.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using PetralexAgent;

namespace Petralex
{
    /// <summary>
    /// Логика взаимодействия для ProxyBox.xaml
    /// </summary>
    public partial class ProxyBox : Window
    {
        /// <summary>
        /// Records which button closed the dialog: 0 for none, 1 for OK with credentials, 2 for
        /// cancel.
        /// </summary>
        public int result = 0;
        public int type = 0;
        public ProxyBox(int _type)
        {
            InitializeComponent();
            type = _type;
            btn1.Click += new RoutedEventHandler(btn1_Click);
            btn2.Click += new RoutedEventHandler(btn2_Click);
            
            // Only OK and cancel are shown. btn0 gets no click handler in this class.
            btn0.Visibility = Visibility.Hidden;
            btn1.Visibility = Visibility.Visible;
            btn2.Visibility = Visibility.Visible;
            
            result = 0;

        }

        private void btn1_Click(object sender, RoutedEventArgs e)
        {

            result = 1;
            NetworkCredential myCred = new NetworkCredential(this.GetLogin(), this.GetPassword());
            // The credentials are placed on the shared proxy before the update or send handler
            // below is invoked.
            Program.swinpf.proxy.Credentials = myCred;
            if (type == 1)
            {
                Program.swinpf.Help_Update(null, null);
            }
            else
            {
                Program.swinpf.bSend_Click(null,null);
            }
            this.Close();
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            result = 2;
            if (type == 1)
            {
                Program.swinpf.dialog_ok.ShowDialogMessage(Program.swinpf.GetDialogPosition(), Program.MainWindowLocal.GetString("update_text_2"));
            }
            else
            {
                Program.swinpf.dialog_ok.ShowDialogMessage(Program.swinpf.GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
            }
            this.Close();
        }
        

        public String GetLogin()
        {
            return tb_login.Text;
        }
        public String GetPassword()
        {
            return tb_password.Password;
        }

        public void ShowDialogMessage(System.Windows.Point place, String message)
        {
            Program.swinpf.Topmost = false;
            if (type == 1)
            {
                // The worker thread is aborted before the modal dialog opens: update_thread when
                // type is 1, otherwise feedback_thread.
                Program.swinpf.update_thread.Abort();
            }
            else
            {
                Program.swinpf.feedback_thread.Abort();
            }
            // Centres the window on place. For a 300×200 window at (800, 600), Top = 500 and Left
            // = 650.
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            this.ShowDialog();
            // ShowDialog blocks until the window closes, so the main window becomes topmost again
            // only afterward.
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
            // CurrentUICulture applies to the whole current thread, so later resource lookups on
            // that thread also use cultInfo.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultInfo;
            ProxyBoxRefreshLang();
        }

        public void ProxyBoxRefreshLang()
        {
            this.dialog_title.Text = Program.DialogBoxLocal.GetString("proxy_title_text");
            this.Title = Program.DialogBoxLocal.GetString("proxy_title_text");

            this.btn1Text.Text = Program.DialogBoxLocal.GetString("btn0Text");
            this.btn2Text.Text = Program.DialogBoxLocal.GetString("proxy_cancel_text");
            this.lb_login.Content = Program.DialogBoxLocal.GetString("proxy_login_text");
            this.lb_password.Content = Program.DialogBoxLocal.GetString("proxy_password_text");
        }

        public void SetTitle(String p)
        {
            // Sets both the in-window title text and the window caption.
            this.dialog_title.Text = p;
            this.Title = p;
        }
    }
}
