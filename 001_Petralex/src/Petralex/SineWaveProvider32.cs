/*
 * Generates a stereo test tone whose level rises exponentially from 2^-15 to full scale over 15
 * seconds and then holds, sent to both channels or to just one. Setting Frequency restarts both
 * the ramp and the phase.
 */
using System;
using NAudio.Wave;

namespace Petralex
{
    public class SineWaveProvider32 : WaveProvider32
    {
         private double duration;
        private double frequency;// Hz
        private double amp_line;
        private double step;
        private double arg;
        private int ks;
        public SineWaveProvider32(int sampleRate, int channels) : base(sampleRate, channels)
        {
            duration = 15;
            amp_line = 0;
            // This is the per-frame increase of the base-10 log of the level: arg climbs from
            // -15·log10(2) to 0 in SampleRate·15−1 frames, so the level roughly doubles every
            // second; at 44100 Hz, step is about 6.83e-6.
            step = (duration * Math.Log10(2)) / (this.WaveFormat.SampleRate * duration - 1);
            Frequency = 1000;
            Amplitude = 1;
        }

        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; RefreshProvider(); }

        }
        public float Amplitude { get; set; }

        public int Channel { get; set; }

        private void RefreshProvider()
        {
            ks = 0;
            arg = -duration * Math.Log10(2);
            amp_line = 0;
        }

        public override int Read(float[] buffer, int offset, int sampleCount)
        {
            double result;
            int sampleRate = WaveFormat.SampleRate;


            // Samples are interleaved in pairs, so sampleCount should be even; ks counts frames
            // and drives both the ramp and the cosine phase.
            for (int n = 0; n < sampleCount; ks++, n += 2)
            {
                amp_line = Math.Pow(10, arg);

                arg += step;

                if (amp_line> 1) amp_line = 1;

                result = (float)(amp_line * Math.Cos(2 * Math.PI * Frequency / sampleRate * ks));
                // Channel 0 writes both channels, 1 writes only the first and 2 only the second;
                // any other value leaves the buffer untouched.
                switch (Channel)
                {
                    case 0:
                        {
                            buffer[offset + n] = (float)result;
                            buffer[offset + n + 1] = (float)result;
                        }
                        break;
                    case 1:
                        {
                            buffer[offset + n] = (float)result;
                            buffer[offset + n + 1] = 0;
                        }
                        break;
                    case 2:
                        {
                            
                             buffer[offset + n] = 0;
                            buffer[offset + n + 1] = (float)result;
                        }
                        break;

                }
            }
            // The method always reports a full buffer, so the tone never ends on its own.
            return sampleCount;
        }
    }
}
