/*
 * Holds a hearing profile: up to 20 test frequencies in frc with a level for each one in HTL
 * (left) and HTR (right), plus text fields and gain and volume settings. LoadFromFile and
 * SaveToFile use a text format: an L line, lines of the form freq=level, an R line with the same
 * rows, then an S line followed by five text lines. Gain and volume live separately, as two
 * integer lines in a file named path + ".ext". After a full load, sort orders the rows by
 * frequency. SaveToFileExt places a profile in ConfigData.profiles_dir under the .ag extension.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace PetralexAgent
{
    /// <summary>
    /// LNum and RNum count the valid rows of the fixed 20-entry arrays. All three arrays share the
    /// same row index.
    /// </summary>
    public class AuditoryProfile
    {
        public float[] frc { get; set; }
        public float[] HTL { get; set; }
        public float[] HTR { get; set; }
        public int LNum { get; set; }
        public int RNum { get; set; }
        public int error { get; set; }
        public string UUID { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
        public string time { get; set; }
        public string comp_name { get; set; }
        public double gain { get; set; }
        public double volume { get; set; }

        public AuditoryProfile()
        {
            frc = new float[20];
            HTL = new float[20];
            HTR = new float[20];
            LNum = 0;
            RNum = 0;
            error = 0;
            // The defaults 30 and 42 differ from the fallback of 20 that LoadParamFromFile uses
            // when reading fails.
            gain = 30;
            volume = 42;
        }

        /// <summary>
        /// Bubble sort over the first LNum rows by frc, moving each HTL and HTR row together with
        /// its frequency. Returns 1 at the first equal pair it compares, leaving the arrays partly
        /// sorted. Example: {2000, 1000, 1000} becomes {1000, 1000, 2000}, then the next pass sees
        /// 1000 = 1000 and returns 1.
        /// </summary>
        public int sort()
        {
            for (int i = 0; i < LNum; i++)
            {
                float buf;
                for (int j = 0; j < LNum - i - 1; j++)
                {
                    if (this.frc[j] > this.frc[j + 1])
                    {
                        buf = this.frc[j];
                        this.frc[j] = this.frc[j + 1];
                        this.frc[j + 1] = buf;
                        buf = this.HTR[j];
                        this.HTR[j] = this.HTR[j + 1];
                        this.HTR[j + 1] = buf;
                        buf = this.HTL[j];
                        this.HTL[j] = this.HTL[j + 1];
                        this.HTL[j + 1] = buf;
                    }
                    else if (this.frc[j] == this.frc[j + 1])
                        return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 2 with error = 1 when the L and R row counts differ; in every other case it
        /// returns 0. A file that ends early returns 0 without sorting. LNum and RNum are not reset
        /// at the start, so a file missing a section keeps the previous count. Rows past 20 throw,
        /// and the catch logs the error.
        /// </summary>
        public int LoadFromFile(string path)
        {
            string L = "[lL]";
            string R = "[rR]";
            string S = "[sS]";
            // In both patterns the '.' matches any character, not only a dot. Example:
            // "1000.000000=-20.500000" gives frc 1000 and a level of −20.5 once the '=' is
            // trimmed.
            string pattern1 = "\\s*[0-9]+.[0-9]+[=]{1}";
            string pattern2 = "[=]{1}[-]?[0-9]+.[0-9]+\\s*";
            this.error = 0;
            System.IO.StreamReader file = new System.IO.StreamReader(path);
            try
            {
                string line;
                if (!file.EndOfStream)
                {
                    line = file.ReadLine();
                }
                else
                {
                    file.Close();
                    return 0;
                }
                // Section letters are matched anywhere in the line and in either case.
                Match matchL = Regex.Match(line, L);
                if (matchL.Success)
                {
                    int j = 0;
                    for (; ; )
                    {
                        if (!file.EndOfStream)
                        {
                            line = file.ReadLine();
                        }
                        else
                        {
                            file.Close();
                            return 0;
                        }
                        Match freqMatch = Regex.Match(line, pattern1);
                        // The first line that is not a row ends the section and is then tested as
                        // the next header. A line whose frequency matches but whose level does not
                        // still writes frc[j] without counting the row.
                        if (!freqMatch.Success)
                            break;
                        string val = freqMatch.Value;
                        val = val.Remove(val.Length - 1, 1);
                        this.frc[j] = (float)Convert.ToDouble(val, CultureInfo.InvariantCulture);
                        Match levelMatch = Regex.Match(line, pattern2);
                        if (!levelMatch.Success)
                            break;
                        string val2 = levelMatch.Value;
                        val2 = val2.Remove(0, 1);
                        this.HTL[j] = (float)Convert.ToDouble(val2, CultureInfo.InvariantCulture);
                        ++j;
                    }
                    this.LNum = j;
                }
                Match matchR = Regex.Match(line, R);
                if (matchR.Success)
                {
                    int j = 0;
                    for (; ; )
                    {
                        if (!file.EndOfStream)
                        {
                            line = file.ReadLine();
                        }
                        else
                        {
                            file.Close();
                            return 0;
                        }
                        Match freqMatch = Regex.Match(line, pattern1);
                        if (!freqMatch.Success)
                            break;
                        string val = freqMatch.Value;
                        val = val.Remove(val.Length - 1, 1);
                        // frc is written again here, so after loading it holds the frequencies
                        // from the R section.
                        this.frc[j] = (float)Convert.ToDouble(val, CultureInfo.InvariantCulture);
                        Match levelMatch = Regex.Match(line, pattern2);
                        if (!levelMatch.Success)
                            break;
                        string val2 = levelMatch.Value;
                        val2 = val2.Remove(0, 1);
                        this.HTR[j] = (float)Convert.ToDouble(val2, CultureInfo.InvariantCulture);
                        ++j;
                    }
                    this.RNum = j;
                }
                if (this.LNum != this.RNum)
                {
                    this.error = 1;
                    file.Close();
                    return 2;
                }
                Match matchS = Regex.Match(line, S);
                if (matchS.Success)
                {
                    if (!file.EndOfStream)
                    {
                        this.UUID = file.ReadLine();
                    }
                    else
                    {
                        file.Close();
                        return 0;
                    }
                    if (!file.EndOfStream)
                    {
                        this.name = file.ReadLine();
                    }
                    else
                    {
                        file.Close();
                        return 0;
                    }
                    if (!file.EndOfStream)
                    {
                        this.icon = file.ReadLine();
                    }
                    else
                    {
                        file.Close();
                        return 0;
                    }
                    if (!file.EndOfStream)
                    {
                        this.time = file.ReadLine();
                    }
                    else
                    {
                        file.Close();
                        return 0;
                    }
                    if (!file.EndOfStream)
                    {
                        this.comp_name = file.ReadLine();
                    }
                    else
                    {
                        file.Close();
                        return 0;
                    }
                }
            }
            catch(Exception ee)
            {
                Program.log.Error("-- Error in LoadFromFile()");
                Program.log.Error(ee);

                file.Close();
            }
            if (file != null)
                file.Close();
            // The result of sort is not passed on; the method still returns 0.
            this.sort();
            return 0;
        }

        /// <summary>
        /// Returns false only when the companion file has fewer than two lines; after one line,
        /// gain already holds the new value. A missing file or a non-integer line sets both values
        /// to 20 and returns true.
        /// </summary>
        public bool LoadParamFromFile(string path)
        {
            System.IO.StreamReader file = null;
            try
            {
                file = new System.IO.StreamReader(path + ".ext");
                if (!file.EndOfStream)
                {
                    this.gain = Convert.ToInt32(file.ReadLine());
                }
                else
                {
                    file.Close();
                    return false;
                }
                if (!file.EndOfStream)
                {
                    this.volume = Convert.ToInt32(file.ReadLine());
                }
                else
                {
                    file.Close();
                    return false;
                }
            }
            catch(Exception e)
            {
                Program.log.Error("-- Error in LoadParamFromFile()");
                Program.log.Error(e);

                if (file != null)
                    file.Close();

                this.gain = 20;
                this.volume = 20;
            }
            if (file != null)
                file.Close();

            return true;
        }

        /// <summary>
        /// When exist is true and the file is already there, a message dialog is shown and nothing
        /// is written.
        /// </summary>
        public bool SaveToFile(string filename, bool exist)
        {
            if (exist)
            {
                if (File.Exists(filename))
                {
                    Program.swinpf.dialog_ok.ShowMessage(Program.swinpf.GetDialogPosition(), Program.MainWindowLocal.GetString("create_profile_text_1"));
                    return false;
                }
            }
            try
            {
                StreamWriter file = new StreamWriter(filename, false);
                string str = "";
                file.WriteLine("L");
                for (int i = 0; i < this.LNum; ++i)
                {
                    // F6 follows the current culture, so commas are turned into dots to match the
                    // loader's InvariantCulture parsing. Example: 1000 and −20.5 become
                    // "1000.000000=-20.500000".
                    str = String.Format("{0:F6}{1}{2:F6}", this.frc[i], "=", this.HTL[i]);
                    str = str.Replace(",", ".");
                    file.WriteLine(str);
                }
                file.WriteLine("R");
                for (int i = 0; i < this.RNum; ++i)
                {
                    // Right rows reuse frc, the same frequencies as the left rows.
                    str = String.Format("{0:F6}{1}{2:F6}", this.frc[i], "=", this.HTR[i]);
                    str = str.Replace(",", ".");
                    file.WriteLine(str);
                }
                file.WriteLine("S");

                file.WriteLine(this.UUID);
                file.WriteLine(this.name);
                file.WriteLine(this.icon);
                file.WriteLine(this.time);
                file.WriteLine(this.comp_name);

                file.Close();

                return true;
            }
            catch(Exception e)
            {
                Program.log.Error("-- Error in SaveToFile()");
                Program.log.Error(e);

                return false;
            }
        }

        /// <summary>
        /// Gain and volume are truncated to integers, so 30.7 is written as "30". An empty name
        /// returns false without writing anything.
        /// </summary>
        public bool SaveParamToFile(string filename)
        {
            if (filename != "")
            {
                try
                {
                    System.IO.StreamWriter file = new System.IO.StreamWriter(filename + ".ext", false);

                    file.WriteLine(((int)this.gain).ToString());
                    file.WriteLine(((int)this.volume).ToString());

                    file.Close();
                }
                catch(Exception e)
                {
                    Program.log.Error("-- Error in SaveParamToFile()");
                    Program.log.Error(e);

                    return false;
                }
                return true;
            }
            else
                return false;
        }

        public bool SaveToFileExt(string profile_filename)
        {
            try
            {
                // Example: profile name "a" becomes the file a.ag inside profiles_dir.
                string filename = ConfigData.profiles_dir + @"\" + profile_filename + ".ag";
                if (System.IO.File.Exists(filename))
                {
                    // The old file is deleted first so the existence check inside SaveToFile does
                    // not refuse the save.
                    System.IO.File.Delete(filename);
                }
                if (!this.SaveToFile(filename, true))
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                Program.log.Error("-- Error in SaveToFileExt()");
                Program.log.Error(e);

                return false;
            }
            return true;
        }
    }
}
