/*
 * Calls Module1's routines through pointers from fixed or stackalloc: clamped linear
 * interpolation, a filter whose state survives across calls, compressor curve setup, and
 * autocorrelation feeding Levinson. Each input is small enough to work by hand, except the
 * predictor test's long seeded series.
 */
using System;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// The rules of Module1 that VoiceEffectsLibrary.Petralex rests on.
    /// </summary>
    public sealed unsafe class Module1Tests
    {
        [Fact]
        public void MyFitInterpolatesAndHoldsTheEnds()
        {
            double[] x = { -40, -29, 0 }, y = { -51, -27.5, -15 }, at = { -90, -34.5, -29, 10 }, result = new double[4];
            fixed (double* px = x, py = y, pat = at, pres = result)
            {
                Module1.MyFit(px, py, 3, pat, 4, pres);
            }

            // -90 lies below the first x and takes -51. -34.5 lies halfway from -40 to -29, so it
            // takes halfway from -51 to -27.5, which is -39.25. 10 lies past the last x and takes
            // -15.
            Assert.Equal(new[] { -51, -39.25, -27.5, -15 }, result);
        }

        [Fact]
        public void FilterCarriesItsStateAcrossCalls()
        {
            // y[n] = x[n] + 0.5 y[n-1]: an impulse decays by halves.
            double[] a = { 1, -0.5 }, b = { 1, 0 }, x = { 1, 0, 0, 0 }, z = new double[1], y = new double[4];
            fixed (double* pa = a, pb = b, px = x, pz = z, py = y)
            {
                Module1.filter(px, 2, pa, pb, 1, pz, py);
                // The second half reuses z, so it starts from the state the first call left and
                // goes on with 0.25 and 0.125, as one four-sample pass would.
                Module1.filter(px + 2, 2, pa, pb, 1, pz, py + 2);
            }

            Assert.Equal(new[] { 1, 0.5, 0.25, 0.125 }, y);
        }

        [Fact]
        public void CompressorCurvesMapLevelsThroughTheirKnees()
        {
            float* levels = stackalloc float[3];
            float* output = stackalloc float[3];
            levels[0] = -40;
            levels[1] = -17.5f;
            levels[2] = 0;
            var compressor = new compressor_params { volumef_old = levels, compression_vol = output, waux_size = 3, makeup_old = 2 };

            Module1.compressor_reinit(&compressor, 1);
            // With mode 1, -40 maps to -51, -17.5 stays as it is, and 0 maps to -15, one output
            // for each of the waux_size levels.
            Assert.Equal(new[] { -51f, -17.5f, -15f }, new[] { output[0], output[1], output[2] });
            Assert.Equal(2f, compressor.makeup_old);

            Module1.compressor_reinit(&compressor, 2);
            Assert.Equal(-12f, output[2]);
            Assert.Equal(1f, compressor.makeup_old);
        }

        [Fact]
        public void AutocorrelationAndLevinsonFindThePredictor()
        {
            // x[n] = 0.9 x[n-1] + noise: the order-2 predictor is 1, -0.9, 0.
            var random = new Random(2);
            var x = new double[20000];
            for (int i = 1; i < x.Length; i++)
                x[i] = 0.9 * x[i - 1] + random.NextDouble() - 0.5;
            var r = new double[3];
            var a = new double[3];
            fixed (double* px = x, pr = r, pa = a)
            {
                Assert.Equal(3, Module1.autocorr(px, x.Length, pr, 2));
                Assert.Equal(3, Module1.levinson(pr, 3, pa, 2));
                // With two samples autocorr returns 0, and with two values levinson returns 0.
                // Since a is checked after these calls, they must leave a as the first levinson
                // wrote it.
                Assert.Equal(0, Module1.autocorr(px, 2, pr, 2));
                Assert.Equal(0, Module1.levinson(pr, 2, pa, 2));
            }

            Assert.Equal(1, a[0]);
            Assert.InRange(a[1], -0.92, -0.88);
            Assert.InRange(a[2], -0.02, 0.02);
        }
    }
}
