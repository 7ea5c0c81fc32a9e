using System;
using System.Reflection;

namespace AlraLio
{
    /// <summary>
    /// The version of the host application's assembly.
    /// </summary>
    internal sealed class WPFAppVersion : IAppVersion
    {
        public Version GetVersion<T>(T application) where T : class
        {
            return application.GetType().Assembly.GetName().Version;
        }
    }
}
