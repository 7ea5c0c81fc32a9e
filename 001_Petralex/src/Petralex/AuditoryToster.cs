/*
 * Runs a tone test on the default output device, one tone per call, and turns how long each tone
 * played into a level stored in the inherited HTL and HTR arrays. Each call to test_step (Console
 * endpoint) or test_step_comm (Communications endpoint) first stops the previous tone and stores
 * its level, then starts the next tone. Steps 1 to LNum play frc on channel 1, and steps LNum+1 to
 * 2·LNum play the same frc entries on channel 2. Callers step 1, 2, 3 and so on in order, ending
 * with 2·LNum+1 to store the last right-ear level. The wasapi and tic1 fields carry the playing
 * tone and its start time from one call to the next.
 */
using System;

using PetralexAgent;

using NAudio.Wave;
using NAudio.CoreAudioApi;
using NAudio.Wave.SampleProviders;


namespace Petralex
{
    class AuditoryToster : AuditoryProfile
    {
        /// <summary>
        /// Divisor of the level formula. Elapsed times are clamped to 14.9 s, just below it, so
        /// every stored level is negative.
        /// </summary>
        private double duration = 15.1;
        /// <summary>
        /// The player for the tone now sounding, or null when none plays. Each step replaces it,
        /// and test_stop releases it.
        /// </summary>
        private IWavePlayer wasapi = null;

        /// <summary>
        /// tic1 is the TickCount in milliseconds taken right after Play, and the next step measures
        /// the elapsed time from it.
        /// </summary>
        private int tic1, tic2, tic_exit;
        private double time_exit;

        /// <summary>
        /// Ends the current tone without storing a level. The field is set to null, so a second
        /// call does nothing.
        /// </summary>
        public void test_stop()
        {
            if (wasapi != null)
            {
                wasapi.Stop();
                wasapi.Dispose();
                wasapi = null;
            }
        }

        /// <summary>
        /// Stores the level for the tone the previous call started, then starts tone number
        /// step_count. Returns 1 only when both exclusive and shared output fail; a started tone
        /// and the end of the sequence both return 0.
        /// </summary>
        public int test_step(int step_count)
        {
            // Step 1 has no earlier tone, so nothing is stopped or stored.
            if (step_count != 1)
            {
                if (wasapi != null)
                {
                    wasapi.Stop();
                    wasapi.Dispose();
                    wasapi = null;
                }

                tic2 = Environment.TickCount;
                tic_exit = Environment.TickCount;

                time_exit = ((tic_exit - tic1) / 1000.0);

                // Example: 7.55 s gives 90.308 × (7.55/15.1 − 1) = −45.154, and 0 s gives −90.308.
                // A tone left running past 14.9 s is clamped and gives about −1.196.
                if (time_exit >= 14.9)
                   time_exit = 14.9;

                // The level belongs to the previous step, hence the −2: step 2 writes HTL[0], step
                // LNum+1 writes HTL[LNum−1], step LNum+2 writes HTR[0], and step 2·LNum+1 writes
                // HTR[LNum−1].
                if (step_count <= this.LNum+1)
                    this.HTL[step_count - 2] = (float)((90.308) * ((time_exit / this.duration) - 1));
                else
                    this.HTR[step_count - this.LNum - 2] = (float)((90.308) * ((time_exit / this.duration) - 1));
            }

            {
                // Past 2·LNum no tone remains, and the else branch logs and returns 0. The call
                // with 2·LNum+1 therefore only stores the final right-ear level.
                if (step_count <= this.LNum * 2)
                {
                    double frequency;
                    int channel;

                    // Both ears index the same frc array. With LNum = 6, step 3 plays frc[2] on
                    // channel 1 and step 9 plays frc[2] on channel 2.
                    if (step_count <= this.LNum)
                    {
                        frequency = this.frc[step_count - 1];
                        channel = 1;
                    }
                    else
                    {
                        frequency = this.frc[step_count - this.LNum - 1];
                        channel = 2;
                    }
                    
                    MMDeviceEnumerator a_deviceEnum = new MMDeviceEnumerator();
                    // The default render endpoint is looked up again on every step.
                    var device = a_deviceEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console);

                    // The tone source runs at the endpoint's mix-format sample rate.
                    var MySrc2 = new SineWaveProvider32(device.AudioClient.MixFormat.SampleRate, 2);
                    MySrc2.Frequency = (float)frequency;
                    MySrc2.Channel = channel;
                    try
                    {
                        // Exclusive mode is tried first, with event sync off and 300 ms latency.
                        this.wasapi = new NAudio.Wave.WasapiOut(device, AudioClientShareMode.Exclusive, false, 300);
                        this.wasapi.Init(MySrc2);

                        PetralexAgent.Program.swinpf.Slider_volume.Value = 100.0;

                        this.wasapi.Play();
                        // The timer starts only after Play returns, so device setup does not count
                        // toward the level.
                        this.tic1 = Environment.TickCount;
                    }
                    catch(Exception e)
                    {
                        Program.log.Error("-- Error in wasapi.Init()");
                        Program.log.Error(e);

                        // The same device and source are retried in shared mode. If that fails
                        // too, the step returns 1 and tic1 keeps its old value.
                        try
                        {
                            // The player that failed in exclusive mode is released before the
                            // shared one replaces it.
                            if (this.wasapi != null) this.wasapi.Dispose();
                            this.wasapi = new NAudio.Wave.WasapiOut(device, AudioClientShareMode.Shared, false, 300);
                            this.wasapi.Init(MySrc2);

                            PetralexAgent.Program.swinpf.Slider_volume.Value = 100.0;

                            this.wasapi.Play();
                            this.tic1 = Environment.TickCount;
                        }
                        catch(Exception ee)
                        {
                            Program.log.Error("-- Error in wasapi shared");
                            Program.log.Error(ee);

                            return 1;
                        }
                    }
                }
                else
                {
                    Program.log.Error("-- not step_count <= this.LNum * 2");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same steps, indexing and return values as test_step, except that the tone goes to the
        /// default Communications endpoint instead of the Console one.
        /// </summary>
        public int test_step_comm(int step_count)
        {
            if (step_count != 1)
            {
                if (wasapi != null)
                {
                    wasapi.Stop();
                    wasapi.Dispose();
                    wasapi = null;
                }

                tic2 = Environment.TickCount;
                tic_exit = Environment.TickCount;

                time_exit = ((tic_exit - tic1) / 1000.0);

                if (time_exit >= 14.9)
                    time_exit = 14.9;

                if (step_count <= this.LNum+1)
                    this.HTL[step_count - 2] = (float)((90.308) * ((time_exit / this.duration) - 1));
                else
                    this.HTR[step_count - this.LNum - 2] = (float)((90.308) * ((time_exit / this.duration) - 1));
            }

            {
                if (step_count <= this.LNum * 2)
                {
                    double frequency;
                    int channel;

                    if (step_count <= this.LNum)
                    {
                        frequency = this.frc[step_count - 1];
                        channel = 1;
                    }
                    else
                    {
                        frequency = this.frc[step_count - this.LNum - 1];
                        channel = 2;
                    }
                    

                    MMDeviceEnumerator a_deviceEnum = new MMDeviceEnumerator();
                    var device = a_deviceEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Communications);

                    var MySrc2 = new SineWaveProvider32(device.AudioClient.MixFormat.SampleRate, 2);
                    MySrc2.Frequency = (float)frequency;
                    MySrc2.Channel = channel;
                    try
                    {
                        this.wasapi = new NAudio.Wave.WasapiOut(device, AudioClientShareMode.Exclusive, false, 300);
                        this.wasapi.Init(MySrc2);

                        PetralexAgent.Program.swinpf.Slider_volume.Value = 100.0;

                        this.wasapi.Play();
                        this.tic1 = Environment.TickCount;
                    }
                    catch(Exception e)
                    {
                        Program.log.Error("-- Error in wasapi.Init()");
                        Program.log.Error(e);

                        try
                        {
                            // The player that failed in exclusive mode is released before the
                            // shared one replaces it.
                            if (this.wasapi != null) this.wasapi.Dispose();
                            this.wasapi = new NAudio.Wave.WasapiOut(device, AudioClientShareMode.Shared, false, 300);
                            this.wasapi.Init(MySrc2);

                            PetralexAgent.Program.swinpf.Slider_volume.Value = 100.0;

                            this.wasapi.Play();
                            this.tic1 = Environment.TickCount;
                        }
                        catch(Exception ee)
                        {
                            Program.log.Error("-- Error in wasapi shared");
                            Program.log.Error(ee);

                            return 1;
                        }
                    }
                }
                else
                {
                    Program.log.Error("-- not step_count <= this.LNum * 2");
                    return 0;
                }
            }

            return 0;
        }
    }
}
