using System;

namespace VoiceEffectsLibrary
{
    /// <summary>
    /// The hearing aid the application runs on every captured buffer. reinit takes a profile: the
    /// hearing test's thresholds of each ear at its frequencies, the fitting formula and the
    /// compression; process_stereo then boosts each ear by the formula's prescription for that ear
    /// and, when compression is set, narrows the level range with the compressor curves.
    /// </summary>
    public unsafe class Petralex
    {
        /// <summary>
        /// Order of each ear's boost filter: an FIR of FilterOrder+1 taps, designed from the
        /// prescription by frequency sampling, delays the sound by FilterOrder/2 samples.
        /// </summary>
        private const int FilterOrder = 512;

        /// <summary>
        /// The compressor table holds the output level for each input level from -90 to 0 dB.
        /// </summary>
        private const int LevelSteps = 91;

        /// <summary>
        /// Reference for hearing level: the test tone starts at -90.308 dBFS and rises by one dB
        /// at a time until heard (AuditoryToster.test_step). That start, the level of a tone heard
        /// at once, is taken as 0 dB HL, and each dB the tone had to rise is one dB of loss.
        /// </summary>
        private const double ZeroHearingLevel = -90.308;

        /// <summary>
        /// The prescription rules' frequency-dependent terms, at these frequencies; between them
        /// they are interpolated, and below or above they hold the nearest value.
        /// </summary>
        private static readonly double[] RuleFrequencies = { 125, 250, 500, 1000, 2000, 3000, 4000, 6000, 8000 };
        private static readonly double[] NalRCorrection = { -17, -17, -8, 1, -1, -2, -2, -2, -2 };
        private static readonly double[] BergerDivisor = { 2, 2, 2, 1.6, 1.5, 1.7, 1.9, 2, 2 };
        private static readonly double[] PogoCorrection = { -10, -10, -5, 0, 0, 0, 0, 0, 0 };

        private sealed class Ear
        {
            public double[] Frequencies = new double[0];
            public double[] BoostDb = new double[0];
            public readonly double[] B = new double[FilterOrder + 1];
            public readonly double[] A = new double[FilterOrder + 1];
            public readonly double[] Z = new double[FilterOrder];
            public double[] X = new double[0];
            public double[] Y = new double[0];
            public float Power;

            public Ear()
            {
                A[0] = 1d;
            }
        }

        private readonly Ear _left = new Ear();
        private readonly Ear _right = new Ear();
        private compressor_params _compressor;
        private int _compression;
        private int _sampleRate = 44100;
        private float _attack;
        private float _release;
        private double _gain = double.NaN;

        public Petralex()
        {
            _compressor.waux_size = LevelSteps;
            _compressor.volumef_old = (float*)Module1.malloc(LevelSteps * sizeof(float));
            _compressor.compression_vol = (float*)Module1.malloc(LevelSteps * sizeof(float));
            for (int i = 0; i < LevelSteps; i++)
                _compressor.volumef_old[i] = i - 90;
            _compressor.makeup_old = 1f;
        }

        ~Petralex()
        {
            fixed (compressor_params* compressor = &_compressor)
                Module1.compressor_release(compressor);
        }

        /// <summary>
        /// Takes a profile. ht_l and ht_r are the levels in dBFS at which each ear heard the tone
        /// at the frequencies frc, count points each; points with no frequency (an empty profile)
        /// are left out, and with none left the sound passes unboosted. formula: 1 NAL-R, 2 Berger,
        /// 3 POGO, 10 rule 0 on both ears averaged, 0 and any other code rule 0. compression: 0
        /// none, 1 to 3 the compressor curves.
        /// </summary>
        public void reinit(float* ht_l, float* ht_r, float* frc, int count, int sample_rate, int compression, int formula)
        {
            var points = new System.Collections.Generic.List<int>();
            for (int i = 0; i < count; i++)
                if (frc[i] > 0f)
                    points.Add(i);
            points.Sort((x, y) => frc[x].CompareTo(frc[y]));

            var frequencies = new double[points.Count];
            var lossLeft = new double[points.Count];
            var lossRight = new double[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                frequencies[i] = frc[points[i]];
                lossLeft[i] = Math.Max(0d, ht_l[points[i]] - ZeroHearingLevel);
                lossRight[i] = Math.Max(0d, ht_r[points[i]] - ZeroHearingLevel);
                if (formula == 10)
                    lossLeft[i] = lossRight[i] = (lossLeft[i] + lossRight[i]) / 2;
            }

            _left.Frequencies = _right.Frequencies = frequencies;
            _left.BoostDb = Prescribe(frequencies, lossLeft, formula);
            _right.BoostDb = Prescribe(frequencies, lossRight, formula);
            _gain = double.NaN;

            _sampleRate = sample_rate;
            // The level follows a rise within about 5 ms and a fall within about 100 ms.
            _attack = (float)Math.Exp(-1d / (0.005 * sample_rate));
            _release = (float)Math.Exp(-1d / (0.1 * sample_rate));
            _compression = compression;
            if (compression != 0)
            {
                fixed (compressor_params* compressor = &_compressor)
                    Module1.compressor_reinit(compressor, compression);
            }
        }

        /// <summary>
        /// Processes len frames of each ear. gain scales the prescribed boost in dB: 1 gives the
        /// prescription, 0.5 half of it. The filters' state is carried from call to call, so the
        /// output does not depend on how the stream is cut into buffers.
        /// </summary>
        public void process_stereo(float* in_right, float* in_left, float* out_left, float* out_right, int len, double gain)
        {
            if (gain != _gain)
            {
                Design(_left, gain);
                Design(_right, gain);
                _gain = gain;
            }
            Process(_left, in_left, out_left, len);
            Process(_right, in_right, out_right, len);
        }

        /// <summary>
        /// The insertion gain in dB at each frequency for the hearing losses there, never below 0.
        /// </summary>
        private static double[] Prescribe(double[] frequencies, double[] loss, int formula)
        {
            int n = frequencies.Length;
            var boost = new double[n];
            if (n == 0)
                return boost;

            var term = new double[n];
            fixed (double* f = frequencies, hl = loss, rule = RuleFrequencies, t = term)
            {
                switch (formula)
                {
                    case 1:
                        // NAL-R: X + 0.31 HL + k(f), X = 0.05 (HL500 + HL1000 + HL2000).
                        double* three = stackalloc double[3] { 500, 1000, 2000 };
                        double* lossAtThree = stackalloc double[3];
                        Module1.MyFit(f, hl, n, three, 3, lossAtThree);
                        double x = 0.05 * (lossAtThree[0] + lossAtThree[1] + lossAtThree[2]);
                        fixed (double* k = NalRCorrection)
                            Module1.MyFit(rule, k, RuleFrequencies.Length, f, n, t);
                        for (int i = 0; i < n; i++)
                            boost[i] = x + 0.31 * loss[i] + term[i];
                        break;
                    case 2:
                        // Berger: HL divided by a factor for each frequency.
                        fixed (double* divisor = BergerDivisor)
                            Module1.MyFit(rule, divisor, RuleFrequencies.Length, f, n, t);
                        for (int i = 0; i < n; i++)
                            boost[i] = loss[i] / term[i];
                        break;
                    case 3:
                        // POGO: HL / 2 + k(f).
                        fixed (double* k = PogoCorrection)
                            Module1.MyFit(rule, k, RuleFrequencies.Length, f, n, t);
                        for (int i = 0; i < n; i++)
                            boost[i] = loss[i] / 2 + term[i];
                        break;
                    default:
                        // Rule 0, the program's own: the code says no more of it, so the half-gain
                        // rule (HL / 2) stands for it.
                        for (int i = 0; i < n; i++)
                            boost[i] = loss[i] / 2;
                        break;
                }
            }
            for (int i = 0; i < n; i++)
                boost[i] = Math.Max(0d, boost[i]);
            return boost;
        }

        /// <summary>
        /// Designs the ear's filter: the boost curve, scaled by gain, sampled at FilterOrder+1
        /// frequencies and made a linear-phase FIR under a Hamming window.
        /// </summary>
        private void Design(Ear ear, double gain)
        {
            const int taps = FilterOrder + 1;
            const int half = FilterOrder / 2;
            var grid = new double[half + 1];
            var boostDb = new double[half + 1];
            var window = new double[taps];
            for (int k = 0; k <= half; k++)
                grid[k] = k * (double)_sampleRate / taps;
            fixed (double* f = ear.Frequencies, boost = ear.BoostDb, g = grid, res = boostDb, w = window)
            {
                if (ear.Frequencies.Length > 0)
                    Module1.MyFit(f, boost, ear.Frequencies.Length, g, half + 1, res);
                Module1.hamming(taps, w);
            }

            var magnitude = new double[half + 1];
            for (int k = 0; k <= half; k++)
                magnitude[k] = Math.Pow(10d, gain * boostDb[k] / 20d);
            for (int n = 0; n < taps; n++)
            {
                double sum = magnitude[0];
                for (int k = 1; k <= half; k++)
                    sum = sum + 2d * magnitude[k] * Math.Cos(2d * Math.PI * k * (n - half) / taps);
                ear.B[n] = sum / taps * window[n];
            }
        }

        private void Process(Ear ear, float* input, float* output, int len)
        {
            if (ear.X.Length < len)
            {
                ear.X = new double[len];
                ear.Y = new double[len];
            }
            for (int i = 0; i < len; i++)
                ear.X[i] = input[i];

            fixed (double* x = ear.X, y = ear.Y, a = ear.A, b = ear.B, z = ear.Z)
                Module1.filter(x, len, a, b, FilterOrder, z, y);

            for (int i = 0; i < len; i++)
            {
                float sample = (float)ear.Y[i];
                if (_compression != 0)
                {
                    ear.Power = Module1.exp_averaging(&sample, 1, ear.Power, _attack, _release);
                    sample = sample * CompressorGain(ear.Power);
                }
                output[i] = sample;
            }
        }

        /// <summary>
        /// The linear gain that takes a signal of this mean power to the level the compressor
        /// table gives for it.
        /// </summary>
        private float CompressorGain(float power)
        {
            double level = 10d * Math.Log10(Math.Max(power, 1e-10f));
            int index = (int)Math.Round(Math.Min(0d, Math.Max(-90d, level))) + 90;
            double gainDb = _compressor.compression_vol[index] - _compressor.volumef_old[index];
            return (float)(Math.Pow(10d, gainDb / 20d) * _compressor.makeup_old);
        }
    }
}
