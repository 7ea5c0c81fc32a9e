/*
 * Captures audio from a chosen input device, optionally processes it through PetralexWorker, and
 * plays the result on a chosen output device. The window also hosts a feedback form, a FAQ view,
 * share buttons and profile tiles. audio_thread_func finds the render and capture endpoints by
 * friendly name, starts shared-mode WASAPI capture and output, and hooks RecorderOnDataAvailable
 * to the capture. That handler splits each interleaved float stereo buffer, runs the worker while
 * Program.processing_flag is set, scales the result by the profile volume and queues it into
 * bufferedWaveProvider, which the output plays. petralex_process_init loads the active profile and
 * reinitializes the worker under the same lockThis that guards processing. The feedback form
 * validates its fields and posts a JSON-RPC body, and the threaded variant reports back through
 * the Dispatcher.
 */
using System;
using System.Diagnostics;
using System.IO;

using NAudio;
using NAudio.CoreAudioApi;
using NAudio.Wave;

using PetralexAgent;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using VoiceEffectsLibrary;
using System.Windows.Threading;
using System.Threading;
using NAudio.Mixer;
using System.Media;
using System.Text;
using Petralex.Controls;
using Paragraph = System.Windows.Documents.Paragraph;
using Run = System.Windows.Documents.Run;
using AlraLioCore;
using AlraLio;
using NAudio.Wave.Compression;
using System.Net;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Windows.Documents;
using System.Windows.Shell;
using System.Windows.Media.Animation;
using Window = System.Windows.Window;

namespace Petralex
{
    public partial class MainWindow : Window
    {
        #region Test
        // TEST Begin ////////////////////////////////////////////////////////////////////////////////
        private void audio_thread_func()
        {
            // Session startup
            if (wasapi_in != null)
                wasapi_in.StopRecording();
            // The previous capture and output are stopped and released before new ones replace
            // them, so the old capture stops feeding the old buffer.
            if (wasapi_out != null)
                wasapi_out.Stop();
            // Disposal comes only after the stop calls above, and the null-conditional calls cover
            // the first start, when no capture, output or resampler exists yet.
            wasapi_in?.Dispose();
            wasapi_out?.Dispose();
            resampler?.Dispose();


            // Only endpoints in the Active state are listed, so disabled or unplugged devices can
            // never be selected even if their names match the settings.
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();

            MMDeviceCollection DeviceCollectionRender = enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
            MMDeviceCollection DeviceCollectionCapture = enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active);

            // Cleared before the search so that a device from an earlier session cannot survive
            // when its name no longer matches anything.
            CurrentDeviceRender = null;

            // Если стоит девайс 'default'
            string default_device;
            // Program.default_render_str is a marker value for the "default" choice. When the
            // setting holds any other name, that explicit choice is used. Otherwise the name
            // stored in DefaultFriendlyNameRender is searched for.
            if (Program.Settings.Fields.CurrentFriendlyNameRender != Program.default_render_str)
            {
                default_device = Program.Settings.Fields.CurrentFriendlyNameRender;
            }
            else
            {
                default_device = Program.Settings.Fields.DefaultFriendlyNameRender;
            }


            // Linear search on FriendlyName, not DeviceFriendlyName. The first match in
            // enumeration order wins, so if two active endpoints share a name, the earlier one is
            // used.
            for (int d = 0; d < DeviceCollectionRender.Count; d++)
            {
                String DeviceFriendlyName = DeviceCollectionRender[d].DeviceFriendlyName;
                String FriendlyName = DeviceCollectionRender[d].FriendlyName;
                if (FriendlyName == default_device)
                {
                    CurrentDeviceRender = DeviceCollectionRender[d];
                    break;
                }
            }

            // Unlike the render lookup, capture has no default fallback: it must match
            // CurrentFriendlyNameCapture exactly.
            CurrentDeviceCapture = null;
            for (int d = 0; d < DeviceCollectionCapture.Count; d++)
            {
                String DeviceFriendlyName = DeviceCollectionCapture[d].DeviceFriendlyName;
                String FriendlyName = DeviceCollectionCapture[d].FriendlyName;
                if (FriendlyName == Program.Settings.Fields.CurrentFriendlyNameCapture)
                {
                    CurrentDeviceCapture = DeviceCollectionCapture[d];
                    break;
                }
            }

            // If either device is not found, no session starts and nothing reports it. The
            // instances released above are left in place.
            if (CurrentDeviceRender != null && CurrentDeviceCapture != null)
            {
                // Shared mode, with event-driven sync turned off and a 100 ms latency. The
                // output's data comes solely from bufferedWaveProvider, set up below.
                wasapi_out = new WasapiOut(CurrentDeviceRender, AudioClientShareMode.Shared, false, 100);
                // RecorderOnDataAvailable reads every capture buffer as interleaved 32-bit float
                // stereo, so the format this capture delivers has to be that layout for the
                // samples to be read correctly.
                wasapi_in = new WasapiCapture(CurrentDeviceCapture);

                // создаем буфер для приема через него потока данных для его передачи в виртуальный девайс
                MMDevice petralexDevice = Program.GetDeviceByDeviceFriendlyName(DataFlow.Render, Program.Settings.Fields.PetralexDeviceFriendlyName);
                // The playback buffer takes the mix format of the device named by
                // PetralexDeviceFriendlyName. The captured bytes are queued into it without
                // conversion, so this format must describe the same layout as the capture data.
                bufferedWaveProvider = new BufferedWaveProvider(petralexDevice.AudioClient.MixFormat);
                // A fixed 44.1 kHz stereo IEEE float buffer that serves as the source the
                // resampler below pulls from.
                bufferedWaveProvider_temp = new BufferedWaveProvider(WaveFormat.CreateIeeeFloatWaveFormat(44100, 2));

                // The resampler is kept in a field, so the next call to this method disposes it
                // along with the capture and output.
                resampler = new MediaFoundationResampler(bufferedWaveProvider_temp, 48000);
                resampler.ResamplerQuality = 60; // Set the quality of the resampler to 60, the highest quality

                // The handler is attached before StartRecording, so the first captured buffer is
                // not missed.
                wasapi_in.DataAvailable += RecorderOnDataAvailable;

                // Init must precede Play. Capture starts first so the buffer begins filling. While
                // it is empty, BufferedWaveProvider by default pads reads with silence, so the
                // output starts without waiting for data.
                wasapi_out.Init(bufferedWaveProvider);
                wasapi_in.StartRecording();
                wasapi_out.Play();
            }
        }

        // Для PETRALEX 
        private unsafe void RecorderOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            // Frames per channel: 4 bytes per float and 2 channels. For example, 3840 recorded
            // bytes give 960 floats, which is 480 frames, so each array below holds 480 samples.
            int len = (waveInEventArgs.BytesRecorded / sizeof(float)) / 2;
            // All four arrays are allocated afresh on every callback. The output arrays start
            // zeroed, so if processing is on but PetralexWorker is null, the buffer written back
            // below is silence.
            float[] in_left = new float[(waveInEventArgs.BytesRecorded / sizeof(float)) / 2];
            float[] in_right = new float[(waveInEventArgs.BytesRecorded / sizeof(float)) / 2];
            float[] out_left = new float[(waveInEventArgs.BytesRecorded / sizeof(float)) / 2];
            float[] out_right = new float[(waveInEventArgs.BytesRecorded / sizeof(float)) / 2];

            // распаковка входного потока в два моно wave потока
            for (int i = 0; i < waveInEventArgs.BytesRecorded / sizeof(float) / 2; i++)
            {
                // Frame i starts at byte i*8: left is at offset +0 and right at +4. For example, i
                // = 2 reads left from byte 16 and right from byte 20.
                in_left[i] = BitConverter.ToSingle(waveInEventArgs.Buffer, i * sizeof(float) * 2);
                in_right[i] = BitConverter.ToSingle(waveInEventArgs.Buffer, i * sizeof(float) * 2 + 4);
            }

            // lockThis2 guards only the update of the two fields. Both are percentages divided by
            // 100, so a profile gain of 150 gives 1.5. They are later read without this lock.
            lock (lockThis2)
            {

                // update gain
                gain_petralex = (double)Program.CurrentProfile.gain / 100f;
                // Volume 80 becomes 0.8, which multiplies every processed output sample below.
                vol_petralex = (float)Program.CurrentProfile.volume / 100f;
            }

            // обработка по петрале
            if (Program.processing_flag == true)
            {
                // lockThis is also taken by petralex_process_init around profile loading and
                // reinit, so process_stereo never runs while the worker is being reinitialized.
                lock (lockThis)
                {
                    if (PetralexWorker != null)
                    {
                        // fixed pins the four managed arrays so the pointers stay valid for the
                        // whole process_stereo call.
                        fixed (float* p_in_left = in_left, p_in_right = in_right, p_out_left = out_left, p_out_right = out_right)
                        {
                            // Input pointers are passed right first, then left, while the output
                            // pointers go left then right. len is the per-channel frame count.
                            PetralexWorker.process_stereo(p_in_right, p_in_left, p_out_left, p_out_right, len, this.gain_petralex);
                        }
                    }
                }

                // упаковка моно выходной поток в один стерео
                for (int i = 0; i < waveInEventArgs.BytesRecorded / sizeof(float) / 2; i++)
                {
                    // Processed samples are scaled and written back in place at the same
                    // interleaved offsets they were read from. For example, an output of 0.5 with
                    // volume 0.8 stores 0.4.
                    var dest_left = out_left[i] * this.vol_petralex;
                    var dest_left_bytes = BitConverter.GetBytes(dest_left);

                    // BitConverter.GetBytes uses machine byte order, the same order ToSingle used
                    // when reading, so each 4-byte copy restores the sample layout.
                    for (int j = 0; j < 4; j++)
                        waveInEventArgs.Buffer[i * sizeof(float) * 2 + j] = dest_left_bytes[j];

                    var dest_right = out_right[i] * this.vol_petralex;
                    var dest_right_bytes = BitConverter.GetBytes(dest_right);

                    for (int j = 0; j < 4; j++)
                        waveInEventArgs.Buffer[i * sizeof(float) * 2 + 4 + j] = dest_right_bytes[j];
                }
            }

            // Runs whether or not processing happened. With processing_flag false, the captured
            // bytes pass to the output unchanged.
            bufferedWaveProvider.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
        }

        /// <summary>
        /// Converts everything currently buffered in input to fs Hz stereo float in one read. The
        /// byte count scales by the rate ratio: 88200 bytes at 44100 Hz resampled to 48000 gives
        /// 96000 bytes.
        /// </summary>
        private BufferedWaveProvider Resample(BufferedWaveProvider input, int fs)
        {
            BufferedWaveProvider wave_buffer = new BufferedWaveProvider(WaveFormat.CreateIeeeFloatWaveFormat(fs, 2));
            // A local resampler, separate from the resampler field used by the audio session.
            MediaFoundationResampler resampler = new MediaFoundationResampler(input, fs);
            resampler.ResamplerQuality = 60;
            int buff_size = (int)(input.BufferedBytes * ((double)fs / input.WaveFormat.SampleRate));
            byte[] buff = new byte[buff_size];
            resampler.Read(buff, 0, buff_size);
            wave_buffer.AddSamples(buff, 0, buff_size);

            return wave_buffer;
        }

        /// <summary>
        /// Stops capture and output but does not dispose them; audio_thread_func releases them when
        /// it next starts a session. Afterwards the system default render device is set back.
        /// </summary>
        public void audio_stop()
        {
            SaveDefaultActiveDevice();

            if (wasapi_in != null)
                wasapi_in.StopRecording();
            if (wasapi_out != null)
                wasapi_out.Stop();

            // Возвращает на место девайс по умолчанию
            if (Program.Settings.Fields.CurrentFriendlyNameRender != Program.default_render_str)
                SetDefaultRender(this.cb_device_render.SelectionBoxItem.ToString(), SetDefaultRenderOpts.ByFriendlyName);
            else
                SetDefaultRender(Program.Settings.Fields.DefaultFriendlyNameRender, SetDefaultRenderOpts.ByFriendlyName);
        }
        // TEST End ////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region Process Audio
        public void petralex_process_init()
        {

            // Refreshes the profile table, reads the active profile id from pconf and maps it to a
            // row. A negative row index means no matching profile, and processing is then switched
            // off.
            Program.profiles.GetProfiles();
            int profid = Program.pconf.GetSettings(Program.pconf.profile_id_pattern);
            int record_num = Program.profiles.GetRowIndexById(profid);

            if (record_num >= 0)
            {
                // The flag is set before loading. A callback that sees it then waits on lockThis,
                // so it processes with either the old or the fully loaded profile.
                Program.processing_flag = true;
                string filename = Program.profiles.GetLinkByRowIndex(record_num);

                lock (lockThis)
                {
                    // Loading the profile and reinitializing the worker happen in one lockThis
                    // section, so the audio callback cannot see the profile arrays half replaced.
                    Program.CurrentProfile.LoadFromFile(filename);
                    if (PetralexWorker != null)
                    {
                        unsafe
                        {
                            // The profile's HTL, HTR and frc arrays are pinned for the reinit
                            // call. The values 8 and 44100, plus the compression and formula
                            // settings, are passed as given.
                            fixed (float* p_ht_l = Program.CurrentProfile.HTL, p_ht_r = Program.CurrentProfile.HTR, p_frc = Program.CurrentProfile.frc)
                            {
                                PetralexWorker.reinit(p_ht_l, p_ht_r, p_frc, 8, 44100, Program.Settings.Fields.compression, Program.Settings.Fields.formula);
                            }
                        }
                    }
                }
            }
            else
            {
                // With no matching profile, the worker is still reinitialized from whatever
                // CurrentProfile holds. The flag is then cleared so callbacks pass audio through
                // unchanged.
                unsafe
                {
                    if (PetralexWorker != null)
                    {
                        fixed (float* p_ht_l = Program.CurrentProfile.HTL, p_ht_r = Program.CurrentProfile.HTR, p_frc = Program.CurrentProfile.frc)
                        {
                            PetralexWorker.reinit(p_ht_l, p_ht_r, p_frc, 8, 44100, Program.Settings.Fields.compression, Program.Settings.Fields.formula);
                        }
                    }
                }
                Program.processing_flag = false;
            }
        }
        #endregion

        #region Feedback functions
        /// <summary>
        /// The form is emptied each time the panel becomes visible, so earlier input is never shown
        /// again.
        /// </summary>
        private void gFeedback_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (gFeedback.Visibility == Visibility.Visible)
            {
                FeedbackClear();
            }
        }

        /// <summary>
        /// Hashes the string's bytes in Encoding.Default (the system code page on .NET Framework)
        /// and returns 32 lowercase hex characters, two per byte. For example, byte 0x0A becomes
        /// "0a".
        /// </summary>
        static string getMd5Hash(string input)
        {
            MD5 md5 = MD5.Create();

            byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
                sBuilder.Append(data[i].ToString("x2"));

            return sBuilder.ToString();
        }

        /// <summary>
        /// The ordinal ignore-case comparison lets an uppercase hex hash match the lowercase output
        /// of getMd5Hash.
        /// </summary>
        static bool verifyMd5Hash(string input, string hash)
        {
            string hashOfInput = getMd5Hash(input);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (comparer.Compare(hashOfInput, hash) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The checks run in order: email, then name, then message. The first failure shows its
        /// localized message and stops, so only one problem is reported per click.
        /// </summary>
        public void bSend_Click(object sender, RoutedEventArgs e)
        {
            if (!Regex.IsMatch(tbEmail.Text, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_3"));
                return;
            }

            // Rejects a name that is empty or only whitespace.
            if ((Regex.IsMatch(tbName.Text, @"^\s+$", RegexOptions.Compiled)) || (tbName.Text == ""))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_4"));
                return;
            }

            // Takes the plain text of the whole rich text document, from its first to its last
            // position.
            string message = new TextRange(rtbMessage.Document.ContentStart, rtbMessage.Document.ContentEnd).Text;

            // Only spaces are stripped before the length test, so tabs and line breaks still count
            // toward the required four characters.
            if ((Regex.IsMatch(message, @"^\s+$", RegexOptions.Compiled)) || (message.Replace(" ", "").Length < 4))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_5"));
                return;
            }

            // The values are copied into fields because the worker thread must not read the UI
            // controls.
            fb_message = message;
            fb_email = tbEmail.Text;
            fb_name = tbName.Text;
            // Only one send can run at a time; a click while the previous thread is alive starts
            // nothing new.
            if (feedback_thread == null || feedback_thread.IsAlive == false)
            {
                feedback_thread = new Thread(new ThreadStart(feedback_thread_func));
                // begin the thread
                feedback_thread.Start();
            }
        }

        /// <summary>
        /// Copies the shared fields into locals first, so the whole request uses one consistent set
        /// of values.
        /// </summary>
        private void feedback_thread_func()
        {
            string name = fb_name;
            string email = fb_email;
            string message = fb_message;
            string secret = "YOUR_FEEDBACK_SECRET";
            string app = "YOUR_APP_ID";
            string version = GetVersion();
            string build = "0";

            // Turning off Expect100Continue sends the POST body at once instead of waiting for a
            // 100-Continue reply.
            ServicePointManager.Expect100Continue = false;
            var request = (HttpWebRequest)WebRequest.Create("http://api.feedback.example/hamm");
            request.ContentType = "text/json";
            request.Method = "POST";

            // Uses the window's proxy field.
            request.Proxy = proxy;

            try
            {
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    // Escapes for a JSON string literal. Backslashes are doubled first so the
                    // backslashes added for quotes are not doubled again. For example, a"b\c
                    // becomes a\"b\\c.
                    message = message.Replace("\\", "\\\\");
                    message = message.Replace("\"", "\\\"");
                    name = name.Replace("\\", "\\\\");
                    name = name.Replace("\"", "\\\"");
                    // /n --> \n     /r --> \r
                    message = message.Replace("\r", "\\r");
                    message = message.Replace("\n", "\\n");

                    // The signature is the MD5 hex of app, version, build and secret joined
                    // together. Only this hash goes into the body, never the secret itself.
                    string string_to_md5_hash = app + version + build + secret;
                    string secret_key = getMd5Hash(string_to_md5_hash);
                    string os = "Windows";
                    string device = "ПК";

                    // build is inserted without quotes, so it is a JSON number. The request id is
                    // fixed at 1.
                    string json = "{\"jsonrpc\": \"2.0\", \"method\": \"feedback\", \"params\": {\"app\": \"" + app + "\", \"version\": \"" + version + "\", \"build\": " + build + ", \"name\": \"" + name + "\", \"email\": \"" + email + "\", \"message\": \"" + message + "\", \"secret\": \"" + secret_key + "\", \"os\": \"" + os + "\", \"device\": \"" + device + "\"} , \"id\": 1}";

                    streamWriter.Write(json);
                    streamWriter.Flush();
                    // Closing ends the request body. This must happen before GetResponse.
                    streamWriter.Close();

                    string result_message = "";

                    try
                    {
                        // GetResponse throws WebException for non-success HTTP statuses, and the
                        // catch below handles those.
                        var httpResponse = (HttpWebResponse)request.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            result_message = streamReader.ReadToEnd();
                        }
                    }
                    catch (WebException ex)
                    {
                        // A ProtocolError with a response means the server answered with an error
                        // status. Status 407 opens ProxyBox, and every other status shows the
                        // generic failure. Errors without a response, such as timeouts or name
                        // resolution failures, fall through to the dispatch after this block.
                        if (ex.Status == WebExceptionStatus.ProtocolError &&
                            ex.Response != null)
                        {
                            var resp = (HttpWebResponse)ex.Response;

                            
                            if (resp.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            {
                                // Dialogs are queued to the UI thread with BeginInvoke because
                                // this code runs on the feedback worker thread.
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    ProxyBox pb = new ProxyBox(0);
                                    pb.ShowDialogMessage(GetDialogPosition(), "");
                                }));

                                return;
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
                                }));
                                return;
                            }

                        }

                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
                        }));
                        return;
                    }

                    // Success requires the exact text "result":true with no whitespace, so a
                    // response containing "result": true counts as a failure.
                    if (Regex.IsMatch(result_message, "\"result\":true"))
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            // On success, the rated setting is saved and the form is cleared, all
                            // on the UI thread.
                            Program.Settings.Fields.rated = true;
                            Program.Settings.WriteXml();
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_1"));
                            FeedbackClear();
                        }));
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
                        }));
                    }
                }

            }
            catch (Exception ex)
            {
                // Any other exception, such as failing to open the request stream, shows the
                // generic failure message.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
                }));
            }
        }

        /// <summary>
        /// A synchronous variant that runs entirely on the UI thread, which is blocked for the
        /// whole request. Any exception, HTTP error statuses included, shows the generic failure
        /// with no proxy prompt.
        /// </summary>
        private void bSend_Click2(object sender, RoutedEventArgs e)
        {
            if (!Regex.IsMatch(tbEmail.Text, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_3"));
                return;
            }

            if ((Regex.IsMatch(tbName.Text, @"^\s+$", RegexOptions.Compiled)) || (tbName.Text == ""))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_4"));
                return;
            }

            string message = new TextRange(rtbMessage.Document.ContentStart, rtbMessage.Document.ContentEnd).Text;

            if ((Regex.IsMatch(message, @"^\s+$", RegexOptions.Compiled)) || (message.Replace(" ", "").Length < 4))
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_5"));
                return;
            }



            ServicePointManager.Expect100Continue = false;
            var request = (HttpWebRequest)WebRequest.Create("http://api.feedback.example/hamm");
            request.ContentType = "text/json";
            request.Method = "POST";

            request.Proxy = proxy;

            try
            {
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    string secret = "YOUR_FEEDBACK_SECRET";
                    string app = "YOUR_APP_ID";
                    string version = GetVersion();
                    string build = "0";
                    string name = tbName.Text;
                    string email = tbEmail.Text;

                    message = message.Replace("\\", "\\\\");
                    message = message.Replace("\"", "\\\"");
                    name = name.Replace("\\", "\\\\");
                    name = name.Replace("\"", "\\\"");
                    // /n --> \n     /r --> \r
                    message = message.Replace("\r", "\\r");
                    message = message.Replace("\n", "\\n");

                    string string_to_md5_hash = app + version + build + secret;
                    string secret_key = getMd5Hash(string_to_md5_hash);
                    string os = "Windows";
                    string device = "ПК";

                    string json = "{\"jsonrpc\": \"2.0\", \"method\": \"feedback\", \"params\": {\"app\": \"" + app + "\", \"version\": \"" + version + "\", \"build\": " + build + ", \"name\": \"" + name + "\", \"email\": \"" + email + "\", \"message\": \"" + message + "\", \"secret\": \"" + secret_key + "\", \"os\": \"" + os + "\", \"device\": \"" + device + "\"} , \"id\": 1}";

                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();

                    string result_message = "";

                    var httpResponse = (HttpWebResponse)request.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        result_message = streamReader.ReadToEnd();
                    }

                    if (Regex.IsMatch(result_message, "\"result\":true"))
                    {
                        dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_1"));
                        FeedbackClear();
                    }
                    else
                    {
                        dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
                    }

                }

            }
            catch (Exception ex)
            {
                dialog_ok.ShowDialogMessage(GetDialogPosition(), Program.MainWindowLocal.GetString("feedback_text_2"));
            }

        }

        /// <summary>
        /// Clears the email, the name and every block of the message document.
        /// </summary>
        private void FeedbackClear()
        {
            tbEmail.Clear();
            tbName.Clear();
            rtbMessage.Document.Blocks.Clear();
        }

        #endregion

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The FAQ box tracks the window height less 180. For example, a 700-pixel window gives
            // a 520-pixel box.
            this.rtbFaq.Height = this.Height - 180;
        }

        /// <summary>
        /// The button's Tag selects which share address is opened with the system's default
        /// handler. A sender that is not a Button, or an unlisted tag, does nothing.
        /// </summary>
        private void btn_sc_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var button = sender as Button;
                if (button.Tag.Equals("facebook"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/facebook/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("twitter"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/twitter/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("vkontakte"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/vk/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("google"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/google_plusone_share/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("linkedin"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/linkedin/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("pinterest"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/pinterest/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("weibo"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/sinaweibo/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
                if (button.Tag.Equals("ok"))
                {
                    Process.Start(@"https://api.addthis.com/oexchange/0.8/forward/odnoklassniki_ru/offer?pco=tbxnj-1.0&url=http://product.example/ru/win&pubid=YOUR_ADDTHIS_PUBID&ct=1");
                    return;
                }
            }
        }

        /// <summary>
        /// Reads localized pairs faq_q_1/faq_a_1, faq_q_2/faq_a_2 and so on until the first missing
        /// or empty entry, so the numbering must be contiguous: a gap ends the list. Each pair
        /// becomes one paragraph of bold "Q: ", the bold question with a line break, bold "A: " and
        /// the answer.
        /// </summary>
        private void FaqInit()
        {
            fdFaq.Blocks.Clear();
            int i = 0;
            while (true)
            {
                i++;
                string question = Program.MainWindowLocal.GetString("faq_q_" + i);
                string answer = Program.MainWindowLocal.GetString("faq_a_" + i);
                if (question == "" || answer == "" || question == null)
                {
                    break;
                }
                // A null answer also ends the list.
                if (answer == null)
                {
                    break;
                }
                Run sign_q = new Run("Q: ");
                sign_q.FontWeight = FontWeights.Bold;
                Run rq = new Run(question + "\n");
                rq.FontWeight = FontWeights.Bold;
                Run sign_a = new Run("A: ");
                sign_a.FontWeight = FontWeights.Bold;
                Run ra = new Run(answer);
                Paragraph para = new Paragraph();
                para.Inlines.Add(sign_q);
                para.Inlines.Add(rq);
                para.Inlines.Add(sign_a);
                para.Inlines.Add(ra);
                fdFaq.Blocks.Add(para);
            }
        }

        private void timer_update_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot: it stops itself before running the update check, so each
            // Start triggers the check once.
            timer_update.Stop();
            this.Help_Update(null, null);
        }

        /// <summary>
        /// Sums the per-device peaks, scaled to 0–100, for channels 0 and 1. For example, left
        /// peaks of 0.3 and 0.5 on two devices give 80. Every device must report at least two
        /// channel peaks.
        /// </summary>
        private void getAudioMeterInformationFromDevices(MMDeviceCollection devices, out float left, out float right)
        {
            left = 0;
            right = 0;

            for (int i = 0; i < devices.Count; i++)
            {
                left += devices[i].AudioMeterInformation.PeakValues[0] * 100;
                right += devices[i].AudioMeterInformation.PeakValues[1] * 100;
            }
        }

        private void chR_Unchecked(object sender, RoutedEventArgs e) { }
        private void chL_Unchecked(object sender, RoutedEventArgs e) { }

        private void chR_Checked(object sender, RoutedEventArgs e) { }

        private void chL_Checked(object sender, RoutedEventArgs e) { }

        private void HidePanels()
        {
            // Test's children are hidden one by one as well as Test itself, along with HiddenPanel
            // and the two step buttons.
            HiddenPanel.Visibility = Visibility.Hidden;
            Test.Visibility = Visibility.Hidden;
            for (int i = 0; i < Test.Children.Count; i++)
            {
                Test.Children[i].Visibility = Visibility.Hidden;
            }
            s1btn.Visibility = System.Windows.Visibility.Hidden;
            s2Nextbtn.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Slider_compress_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // All four slider mouse handlers call the same state refresh.
            Slider_compress_refresh_state();
        }

        private void Slider_compress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Slider_compress_refresh_state();
        }

        private void Slider_compress_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Slider_compress_refresh_state();
        }

        private void Slider_compress_MouseEnter(object sender, MouseEventArgs e)
        {
            Slider_compress_refresh_state();
        }

        public void timer_test_Tick(object myObject, EventArgs myEventArgs)
        {
            // One-shot: the timer stops before starting the second test step, passing null for the
            // sender and event arguments.
            timer_test.Stop();
            bTest2_click(null, null);
        }

        private void Window_Loaded (object sender, RoutedEventArgs e)
        {
            
        }

        private void ShowProfiles2()
        {
            // The panel is rebuilt from scratch. The plus tile is added first, and each profile
            // tile is inserted at index i ahead of it, so the plus tile always ends up last.
            this.ProfilesPanel.Children.Clear();
            this.ProfilesPanel.Children.Add(GeneratePlusIcon(new Int32Rect(240, 160, 80, 80),PlusIconText));
            Program.profiles.GetProfiles();
            int active_index = Program.pconf.GetSettings(Program.pconf.profile_id_pattern);
            String icon_name;
            String profile_name;
            for (int i = 0; i < Program.profiles.tProfiles.Rows.Count; i++)
            {
                // Column 1 of the row supplies the icon name and column 3 the profile name; the
                // image rectangle is chosen from the profile name.
                icon_name = Program.profiles.tProfiles.Rows[i][1].ToString();
                profile_name = Program.profiles.tProfiles.Rows[i][3].ToString();

                if (i == active_index - 1)
                {
                    ProfilesPanel.Children.Insert(i, GenerateProfile(ProfileNameIcon2Rect(profile_name), icon_name, false));
                }
                else
                    ProfilesPanel.Children.Insert(i, GenerateProfile(ProfileNameIcon2Rect(profile_name), icon_name, false));

                // The second child of each tile's Grid is its Image, which is tagged through Uid
                // with the 1-based row number. For example, the third row gets "3".
                var prof = ProfilesPanel.Children[i] as System.Windows.Controls.Grid;

                var ll = prof.Children[1] as System.Windows.Controls.Image;
                ll.Uid = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Names "1" to "16" map to 80-pixel cells in 8 columns and 2 rows: x = ((n-1) % 8) * 80
        /// and y = ((n-1) / 8) * 80. So "10" gives (80, 80). Any other name falls back to the first
        /// cell.
        /// </summary>
        private Int32Rect ProfileNameIcon2Rect(string name) 
        {
            switch (name) 
            {
                case "1":
                    return new Int32Rect(0, 0, 80, 80);
                case "2":
                    return new Int32Rect(80, 0, 80, 80);
                case "3":
                    return new Int32Rect(160, 0, 80, 80);
                case "4":
                    return new Int32Rect(240, 0, 80, 80);
                case "5":
                    return new Int32Rect(320, 0, 80, 80);
                case "6":
                    return new Int32Rect(400, 0, 80, 80);
                case "7":
                    return new Int32Rect(480, 0, 80, 80);
                case "8":
                    return new Int32Rect(560, 0, 80, 80);
                case "9":
                    return new Int32Rect(0, 80,  80, 80);
                case "10":
                    return new Int32Rect(80, 80,  80, 80);
                case "11":
                    return new Int32Rect(160, 80,  80, 80);
                case "12":
                    return new Int32Rect(240, 80,  80, 80);
                case "13":
                    return new Int32Rect(320, 80,  80, 80);
                case "14":
                    return new Int32Rect(400, 80,  80, 80);
                case "15":
                    return new Int32Rect(480, 80,  80, 80);
                case "16":
                    return new Int32Rect(560, 80,  80, 80);
                default:
                    return new Int32Rect(0, 0, 80, 80);

            }
        }

        /// <summary>
        /// A centred, fixed 86-pixel-wide label that wraps long profile names onto more lines.
        /// </summary>
        private TextBlock CreateProfileTb(string ProfileName) 
        {
            var tb= new TextBlock 
            {
                Text = ProfileName,
                TextAlignment = TextAlignment.Center
            };
            tb.Width = 86;
            tb.FontSize = 12.8;
            tb.FontWeight = FontWeights.Normal;
            tb.TextWrapping = TextWrapping.Wrap;
            return tb;
        }
    }

}
