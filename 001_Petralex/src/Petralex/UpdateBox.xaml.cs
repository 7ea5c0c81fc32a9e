/*
 * A modeless window shows a message centered on a given point, and setLang changes the current
 * thread's UI culture.
 */
using System.Globalization;
using System.Threading;
using System.Windows;


namespace Petralex
{
    public partial class UpdateBox : Window
    {

        public int result;
        public UpdateBox()
        {
            InitializeComponent();
        }

        public void ShowMessage(Point place, string message)
        {
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            this.message_text.Content = message;
            // Show returns at once, and the window stays open until something closes it.
            this.Show();
        }

        public void SetProgress(int value)
        {

        }

        public void setLang(CultureInfo cultInfo)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultInfo;

            DialogBoxRefreshLang();
        }

        private void DialogBoxRefreshLang()
        {
        }

        private void WindowsFormsHost_ChildChanged(object sender, System.Windows.Forms.Integration.ChildChangedEventArgs e)
        {

        }
    }
}
