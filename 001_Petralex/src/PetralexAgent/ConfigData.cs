/*
 * Builds paths for the settings and profiles folders under local application data, the Start menu
 * startup folder, and the program's start directory. The first time the class is touched, it
 * creates any of the first three directories that are missing.
 */
using System;
using System.IO;
using Forms = System.Windows.Forms;

namespace PetralexAgent
{
    static class ConfigData
    {
        // Settings directories
        public static string settings_dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MELNORIX\\Petralex";
        /// <summary>
        /// Same prefix as settings_dir with Profiles appended, so it sits inside the settings
        /// folder.
        /// </summary>
        public static string profiles_dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MELNORIX\\Petralex" + "\\Profiles";
        /// <summary>
        /// The current user's Start menu Programs\Startup folder.
        /// </summary>
        public static string startup_dir = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "\\Programs\\Startup";
        /// <summary>
        /// Folder of the executable that started the application.
        /// </summary>
        public static string run_dir = Forms.Application.StartupPath.ToString();

        /// <summary>
        /// Static field initializers run before this body, so all paths are set before the checks.
        /// </summary>
        static ConfigData()
        {
            // Check config files
            if (!Directory.Exists(settings_dir))
                Directory.CreateDirectory(settings_dir);
            // Runs after settings_dir is ensured, so the parent folder already exists here.
            if (!Directory.Exists(profiles_dir))
                Directory.CreateDirectory(profiles_dir);
            if (!Directory.Exists(startup_dir))
                Directory.CreateDirectory(startup_dir);
        }
    }
}
