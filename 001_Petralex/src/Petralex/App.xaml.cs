/*
 * Creates one analytics instance when the application starts, keeps it in the static Analytics
 * property, enables it for this application and closes it when the application exits.
 */
using System.Windows;
using AlraLio;

namespace Petralex
{
    public partial class App : Application
    {
        public static IAlraLio Analytics { get; private set; }
        
        public App()
        {
            Analytics = AlraLioFactory.Create();
            Analytics.Enable<App>("YOUR-ANALYTICS-APP-ID", this);

            Exit += _OnExit;
        }

        private void _OnExit(object sender, ExitEventArgs exitEventArgs)
        {
            Analytics.Close();
        }
    }
}
