/*
 * A modal window with a progress bar can be driven by a Windows Forms timer, which fills the bar
 * in 100 steps and then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Threading;

using System.Windows.Controls.Primitives;
using System.IO;

namespace Petralex
{
    /// <summary>
    /// Логика взаимодействия для LoadBox.xaml
    /// </summary>
    public partial class LoadBox : Window
    {
        public int result;

        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// This counts timer ticks: values 1 to 100 are shown as progress, and the 101st tick stops
        /// the timer and closes the window.
        /// </summary>
        private int timer_count;

        public LoadBox()
        {
            InitializeComponent();
            Uri uriImageSource = new Uri("pack://application:,,,/Petralex;component/Resources/ico_256.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uriImageSource);

            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(Tick);
        }

        private void Tick(object sender, EventArgs e)
        {
            timer_count++;
            if (timer_count > 100)
            {
                timer_count = 0;
                timer.Stop();
                this.Close();
            }
            else SetProgress(timer_count);
        }

        public void ShowBox(Point place)
        {
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;

            // Without the timer, the modal call blocks until something else closes the window.
            this.ShowDialog();
        }

        public void ShowBox(Point place, int time)
        {
            this.Top = place.Y - this.Height / 2;
            this.Left = place.X - this.Width / 2;
            // The time in milliseconds is split into 100 ticks, so 5000 gives a 50 ms interval and
            // about 5 s in all; Timer.Interval rejects values below 1, so a time under 100 fails
            // here.
            timer.Interval = time / 100;
            timer.Start();
            this.ShowDialog();
        }



        public void SetProgress(int value)
        {
            prBar.Value = value;
        }

        public void setLang(CultureInfo cultInfo)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultInfo;

            DialogBoxRefreshLang();
        }

        private void DialogBoxRefreshLang()
        {
        }
    }
}
