/*
 * Drives the hearing-aid engine end to end. Fitted builds a fresh instance from a left profile, a
 * right profile and their frequencies. Run feeds one mono signal to both channels in buffers, and
 * BoostDb measures a quiet tone's steady gain in decibels. The tests cover per-ear gain, each
 * formula's boost, compression, independence from buffer size, and a flat zero profile.
 */
using System;
using System.Linq;
using HearingAid = VoiceEffectsLibrary.Petralex;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// VoiceEffectsLibrary.Petralex as the app calls it: reinit with a profile of 8 points at
    /// 44100 Hz, then process_stereo on each buffer.
    /// </summary>
    public sealed unsafe class VoiceEffectsTests
    {
        private const int Rate = 44100;
        /// <summary>
        /// Profile points pair with these frequencies by index, so LeftLoss and Heard follow this
        /// order, with 125, 250 and 500 Hz last.
        /// </summary>
        private static readonly float[] Frequencies = { 1000, 2000, 3000, 4000, 8000, 125, 250, 500 };
        /// <summary>
        /// Each loss in these tests is the left value minus -90.308. For example, -70 at 500 Hz
        /// gives 20.3 dB, so this right profile has no loss.
        /// </summary>
        private static readonly float[] Heard = Enumerable.Repeat(-90.308f, 8).ToArray();
        // The left ear hears 20 dB later at the low frequencies and 60 dB later at the high ones.
        private static readonly float[] LeftLoss = { -70, -60, -40, -30, -30, -70, -70, -70 };

        private static HearingAid Fitted(float[] left, float[] right, float[] frequencies, int compression, int formula)
        {
            var petralex = new HearingAid();
            fixed (float* l = left, r = right, f = frequencies)
            {
                petralex.reinit(l, r, f, 8, Rate, compression, formula);
            }
            return petralex;
        }

        private static float[] Tone(double frequency, double amplitude, int length)
        {
            return Enumerable.Range(0, length).Select(i => (float)(amplitude * Math.Sin(2 * Math.PI * frequency * i / Rate))).ToArray();
        }

        /// <summary>
        /// Runs the same input through both ears in buffers of the given size.
        /// </summary>
        private static (float[] left, float[] right) Run(HearingAid petralex, float[] input, int buffer = 441, double gain = 1)
        {
            var left = new float[input.Length];
            var right = new float[input.Length];
            // 441 samples are 10 ms at 44100 Hz. Math.Min shortens the last buffer: 5000 samples
            // in buffers of 333 give fifteen full buffers and a final one of 5.
            for (int start = 0; start < input.Length; start += buffer)
            {
                int len = Math.Min(buffer, input.Length - start);
                fixed (float* i = &input[start], l = &left[start], r = &right[start])
                {
                    // Both channels read the same input pointer, so any difference between the
                    // ears comes from their profiles.
                    petralex.process_stereo(i, i, l, r, len, gain);
                }
            }
            return (left, right);
        }

        /// <summary>
        /// RMS of the second half, once the filters have settled.
        /// </summary>
        private static double Rms(float[] signal)
        {
            return Math.Sqrt(signal.Skip(signal.Length / 2).Average(s => (double)s * s));
        }

        private static double BoostDb(HearingAid petralex, double frequency, bool leftEar = true)
        {
            float[] tone = Tone(frequency, 0.01, Rate / 2);
            var (left, right) = Run(petralex, tone);
            // Both RMS values come from second halves, so this is the settled gain. A ratio of 10,
            // for example, gives 20 dB.
            return 20 * Math.Log10(Rms(leftEar ? left : right) / Rms(tone));
        }

        [Fact]
        public void OneSidedLossBoostsThatEarMoreWhereTheLossIsGreater()
        {
            HearingAid petralex = Fitted(LeftLoss, Heard, Frequencies, 0, 0);

            double lowLeft = BoostDb(petralex, 250), highLeft = BoostDb(petralex, 4000);
            // The losses are 20.3 dB at 250 Hz and 60.3 dB at 4000 Hz, so formula 0 is expected to
            // give about half of each.
            Assert.InRange(lowLeft, 8, 12);
            Assert.InRange(highLeft, 28, 32);
            Assert.InRange(BoostDb(petralex, 250, false), -0.5, 0.5);
            Assert.InRange(BoostDb(petralex, 4000, false), -0.5, 0.5);
        }

        [Fact]
        public void EachFormulaGivesItsOwnBoost()
        {
            // The left ear's hearing loss is 20.3 dB at 500 Hz and 30.3 dB at 2000 Hz.
            (double, double) Boosts(int formula)
            {
                HearingAid petralex = Fitted(LeftLoss, Heard, Frequencies, 0, formula);
                return (BoostDb(petralex, 500), BoostDb(petralex, 2000));
            }

            AssertNear((10.2, 15.2), Boosts(0));
            AssertNear((1.8, 11.9), Boosts(1));
            AssertNear((10.2, 20.2), Boosts(2));
            AssertNear((5.2, 15.2), Boosts(3));
            AssertNear(Boosts(0), Boosts(4));
            HearingAid averaged = Fitted(LeftLoss, Heard, Frequencies, 0, 10);
            // Formula 10 gives half of formula 0's left boosts of 10.2 and 15.2. The second value
            // is read on the right ear, which has no loss of its own.
            AssertNear((5.1, 7.6), (BoostDb(averaged, 500), BoostDb(averaged, 2000, false)));
        }

        private static void AssertNear((double, double) expected, (double, double) actual)
        {
            Assert.InRange(actual.Item1, expected.Item1 - 0.5, expected.Item1 + 0.5);
            Assert.InRange(actual.Item2, expected.Item2 - 0.5, expected.Item2 + 0.5);
        }

        [Fact]
        public void CompressionNarrowsTheLevelRange()
        {
            float[] zeros = new float[8];
            float[] loud = Tone(1000, 0.5, Rate / 2), soft = Tone(1000, 0.05, Rate / 2);

            // The tones are 20 dB apart and each run gets a fresh instance. Without compression
            // the gap passes through whole, and compression 1 must cut it to between 5 and 15 dB.
            double plain = Rms(Run(Fitted(zeros, zeros, zeros, 0, 0), loud).left) / Rms(Run(Fitted(zeros, zeros, zeros, 0, 0), soft).left);
            double compressed = Rms(Run(Fitted(zeros, zeros, zeros, 1, 0), loud).left) / Rms(Run(Fitted(zeros, zeros, zeros, 1, 0), soft).left);

            Assert.InRange(20 * Math.Log10(plain), 19.9, 20.1);
            Assert.InRange(20 * Math.Log10(compressed), 5, 15);
        }

        [Fact]
        public void OutputDoesNotDependOnTheBufferSize()
        {
            var random = new Random(1);
            float[] noise = Enumerable.Range(0, 5000).Select(i => (float)(random.NextDouble() - 0.5)).ToArray();

            var whole = Run(Fitted(LeftLoss, Heard, Frequencies, 2, 1), noise, noise.Length);
            var cut = Run(Fitted(LeftLoss, Heard, Frequencies, 2, 1), noise, 333);

            // The arrays must match exactly, so buffers of 333 must leave every sample the same as
            // a single call.
            Assert.Equal(whole.left, cut.left);
            Assert.Equal(whole.right, cut.right);
        }

        [Fact]
        public void EmptyProfilePassesTheSound()
        {
            float[] zeros = new float[8];
            HearingAid petralex = Fitted(zeros, zeros, zeros, 0, 4);

            Assert.InRange(BoostDb(petralex, 300), -0.1, 0.1);
            Assert.InRange(BoostDb(petralex, 5000, false), -0.1, 0.1);
        }
    }
}
