/*
 * Maps settings lines of the form "Name: value\r\n" onto integer fields of
 * Program.Settings.Fields, writes gain and volume into Program.CurrentProfile, and loads a profile
 * file into it. Callers pick a setting by passing one of the pattern fields, and a value by
 * passing one of the matching value strings. Both are compared by exact string equality, not as
 * regular expressions. All state lives in static Program members, so every other reader of those
 * members sees the changes.
 */
using System.Windows.Forms;
using PetralexAgent;
using VoiceEffectsLibrary;

namespace Windowless_Sample
{
    class PetralexConfigurator
    {
        /// <summary>
        /// These are regular-expression patterns that match a whole settings line, but within this
        /// class they serve only as keys compared by equality.
        /// </summary>
        public string process_pattern = "Processing:\\s*\\S*\\r\\n";
        public string process_off = "Processing: 0\r\n";
        public string process_on = "Processing: 1\r\n";

        public string formula_pattern = "Formula:\\s*\\S*\\r\\n";
        public string folmula_nal_r = "Formula: 1\r\n";
        public string folmula_berger = "Formula: 2\r\n";
        public string folmula_pogo = "Formula: 3\r\n";
        public string folmula_petralex = "Formula: 0\r\n";
        public string folmula_petralex_mono = "Formula: 10\r\n";

        public string compression_pattern = "Compression:\\s*\\S*\\r\\n";
        public string compression_no = "Compression: 0\r\n";
        public string compression_soft = "Compression: 1\r\n";
        public string compression_normal = "Compression: 2\r\n";
        public string compression_hard = "Compression: 3\r\n";

        public string gain_pattern = "Gain:\\s*\\S*\\r\\n";
        public string profile_pattern = "Profile:\\s*\\*\\r\\n";
        public string profile_id_pattern = "ProfileId:\\s*\\S*\\r\\n";

        private double[] times = new double[16]; //Длительности записей при анализе
        public double[] HTs = new double[16]; //HTL для записей анализа

        //Перечень анализируемых частот  
        public double[] frc_HT = new double[8] { 1000, 2000, 3000, 4000, 8000, 125, 250, 500 }; //Частоты для анализа

        /// <summary>
        /// Matches the length of frc_HT, whose order is not ascending: indices 0–4 hold 1000 to
        /// 8000, and indices 5–7 hold 125, 250 and 500.
        /// </summary>
        public int freq_num = 8;  //Число анализируемых частот
        public string button_text = "";

        public	PetralexConfigurator()
		{
		}

        /// <summary>
        /// Установка Gain
        /// </summary>
        public void SetGain(double value)
        {
            // The value is stored as given, with no range check.
            Program.CurrentProfile.gain = value;
        }
        
        /// <summary>
        /// Установка Volume
        /// </summary>
        public void SetVolume(double value)
        {
            Program.CurrentProfile.volume = value;
        }
        
        /// <summary>
        /// Установка значения настройки
        /// </summary>
        public void SetSettings(string parameter, int value)
        {
            // The parameter name is not examined: every call stores value as profile_id and then
            // calls petralex_process_init.
            Program.Settings.Fields.profile_id = value;
            Program.swinpf.petralex_process_init();
        }

        /// <summary>
        /// Установка значения настройки
        /// </summary>
        public void SetSettings(string pattern_string, string replace_string)
        {
            if (pattern_string == compression_pattern)
            {
                // Compression is reset to 0 first, so a value string that matches none of the four
                // yields 0 instead of keeping the old setting.
                Program.Settings.Fields.compression = 0;
                if (replace_string == compression_no) Program.Settings.Fields.compression = 0;
                if (replace_string == compression_soft) Program.Settings.Fields.compression = 1;
                if (replace_string == compression_normal) Program.Settings.Fields.compression = 2;
                if (replace_string == compression_hard) Program.Settings.Fields.compression = 3;
            }
            
            //Настройка очистки (обработки сигнала)
            if (pattern_string == process_pattern)
            {
                // The same reset applies here, so anything other than process_on leaves processing
                // at 0.
                Program.Settings.Fields.processing = 0;
                if (replace_string == process_off) Program.Settings.Fields.processing = 0;
                if (replace_string == process_on) Program.Settings.Fields.processing = 1;
            }
            
            //Формула усиления
            if (pattern_string == formula_pattern)
            {
                // The formula block has no reset, so an unknown string keeps the old value.
                if (replace_string == folmula_petralex) Program.Settings.Fields.formula = 0;
                if (replace_string == folmula_nal_r) Program.Settings.Fields.formula = 1;
                if (replace_string == folmula_berger) Program.Settings.Fields.formula = 2;
                if (replace_string == folmula_pogo) Program.Settings.Fields.formula = 3;
            }
        }

        /// <summary>
        /// Получение значения настройки путем именования параметра
        /// </summary>
        public int GetSettings(string pattern_string)
        {
            // Any other string returns -1, including gain_pattern and profile_pattern, which have
            // no branch here.
            if (pattern_string == profile_id_pattern) return Program.Settings.Fields.profile_id;
            if (pattern_string == compression_pattern) return Program.Settings.Fields.compression;
            if (pattern_string == process_pattern) return Program.Settings.Fields.processing;
            if (pattern_string == formula_pattern) return Program.Settings.Fields.formula;
            return -1;
        }


        public void SetSettingsProfile(string filename)
        {
            Program.Settings.Fields.profile_link = filename;
        }

        /// <summary>
        /// Загрузка настроек для устройства из файла профиля
        /// </summary>
        public int SetProfileFromFile(string filename)
        {
            // Return codes: 0 means loaded, 1 means the load threw and a message box was shown,
            // and 3 means the filename was empty.
            if (filename != "")
            {
                try
                {
                    Program.CurrentProfile.LoadFromFile(filename);
                    // Runs only after LoadFromFile succeeds, so a failed load leaves profile_link
                    // unchanged.
                    SetSettingsProfile(filename);
                }
                catch
                {
                    MessageBox.Show("Указанный файл с исходным профилем не доступен!", "Ошибка");
                    return 1;
                }
                return 0;
            }
            return 3;
        }      
    }
}
