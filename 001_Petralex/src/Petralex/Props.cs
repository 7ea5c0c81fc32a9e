/*
 * Application settings are persisted as XML: PropsFields holds each setting as a public field with
 * its default, and Props serializes that object to or from a file in ConfigData.settings_dir.
 * ReadXml either replaces Fields with the stored values or, when the file is absent, creates the
 * directory and writes the defaults, so a first call leaves a file of defaults behind.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Media.Animation;
using System.Reflection;
using PetralexAgent;

namespace Petralex
{
    public class PropsFields
    {
        public bool chClose = true;
        public bool chTest = true;
        public bool chUpdate = false;
        public bool rb_LangRu = true;
        public bool rb_LangEn = false;
        public bool rb_LangEs = false;
        public bool rb_LangPt = false;
        public bool rb_LangJa = false;
        public bool rb_LangKo = false;
        public bool rb_LangZh = false;
        public bool firstRun = true;
        public int processing = 0;
        /// <summary>
        /// Tick 0 is DateTime.MinValue, which is earlier than any real date.
        /// </summary>
        public DateTime lastnewsdate = new DateTime(0);
        public DateTime lastratedate = new DateTime(0);
        public bool rated = false;
        public string profile_link = "";
        public int formula = 4;
        public int compression = 3;


        public string PetralexDeviceFriendlyName = "Petralex Virtual Speaker";

        public string CurrentFriendlyNameCapture = "";
        public string CurrentFriendlyNameRender = "";
        public string TargetFriendlyNameRender = "";
        public string DefaultFriendlyNameRender = "";
        public int profile_id = 0;
        public int profile_count = 0;


        /// <summary>
        /// These are filled from the running assembly when an instance is built, but ReadXml
        /// replaces them with the stored values, so after loading they hold what the file recorded,
        /// not the running version.
        /// </summary>
        public int MAJOR = Assembly.GetExecutingAssembly().GetName().Version.Major;
        public int MINOR = Assembly.GetExecutingAssembly().GetName().Version.Minor;
        public int build = Assembly.GetExecutingAssembly().GetName().Version.Build;
        public int REVISION = 0;
        public string TextLogo = "Petralex XML File Settings";
    }

    public class Props
    {
        public PropsFields Fields;
        /// <summary>
        /// This is only a file name; both methods join it to ConfigData.settings_dir with a
        /// backslash.
        /// </summary>
        public string FileName = "";
        public Props()
        {
            Fields = new PropsFields();
            FileName = "settings.xml";
        }
        public Props(string _FileName)
        {
            Fields = new PropsFields();
            FileName = _FileName;
        }
        public void WriteXml()
        {

            XmlSerializer xml = new XmlSerializer(typeof(PropsFields));
            // StreamWriter creates or overwrites the file, and the directory must already exist;
            // ReadXml creates it before its own call.
            TextWriter txtWriter = new StreamWriter(ConfigData.settings_dir + "\\" + FileName);
            xml.Serialize(txtWriter, Fields);
            txtWriter.Close();
        }

        public void ReadXml()
        {
            if (System.IO.File.Exists(ConfigData.settings_dir + "\\" + FileName))
            {
                XmlSerializer xml = new XmlSerializer(typeof(PropsFields));
                using (TextReader txtReader = new StreamReader(ConfigData.settings_dir + "\\" + FileName))
                {
                    // XmlSerializer builds a fresh PropsFields with its defaults and then sets the
                    // fields found in the file, so settings missing from an older file keep their
                    // defaults.
                    Fields = xml.Deserialize(txtReader) as PropsFields;
                }
            }
            else
            {
                if (!System.IO.Directory.Exists(ConfigData.settings_dir))
                {
                    System.IO.Directory.CreateDirectory(ConfigData.settings_dir);
                }
                WriteXml();
            }
        }
    }
}
