// Stand-in for the outside SimplexNoise library, which no package registry here serves. It holds
// only the members this project calls: 2D and 3D simplex noise over a permutation that SetSeed
// reorders from its seed.
using System;

namespace SimplexNoise
{
    public class Noise
    {
        private static readonly int[][] iaGradients = {
            new[] { 1, 1, 0 }, new[] { -1, 1, 0 }, new[] { 1, -1, 0 }, new[] { -1, -1, 0 },
            new[] { 1, 0, 1 }, new[] { -1, 0, 1 }, new[] { 1, 0, -1 }, new[] { -1, 0, -1 },
            new[] { 0, 1, 1 }, new[] { 0, -1, 1 }, new[] { 0, 1, -1 }, new[] { 0, -1, -1 } };

        private static readonly double F2 = 0.5 * (Math.Sqrt(3.0) - 1.0), G2 = (3.0 - Math.Sqrt(3.0)) / 6.0;

        private readonly int[] iaPerm = new int[512];

        public Noise()
        {
            SetSeed(0);
        }

        /// <summary>
        /// Shuffles 0..255 with the seed, so the same seed gives the same noise.
        /// </summary>
        public void SetSeed(int iSeed)
        {
            Random oRandom = new Random(iSeed);
            int[] iaShuffle = new int[256];
            for (int i = 0; i < 256; i++) iaShuffle[i] = i;
            for (int i = 255; i > 0; i--)
            {
                int j = oRandom.Next(i + 1);
                int iSwap = iaShuffle[i]; iaShuffle[i] = iaShuffle[j]; iaShuffle[j] = iSwap;
            }
            for (int i = 0; i < 512; i++) iaPerm[i] = iaShuffle[i & 255];
        }

        /// <summary>
        /// 2D simplex noise, about -1..1.
        /// </summary>
        public float Generate(float x, float y)
        {
            double s = (x + y) * F2;
            int i = (int)Math.Floor(x + s), j = (int)Math.Floor(y + s);
            double t = (i + j) * G2;
            double x0 = x - (i - t), y0 = y - (j - t);
            int i1 = x0 > y0 ? 1 : 0, j1 = 1 - i1;
            int ii = i & 255, jj = j & 255;
            double n = Corner(0.5, iaPerm[ii + iaPerm[jj]], x0, y0, 0)
                + Corner(0.5, iaPerm[ii + i1 + iaPerm[jj + j1]], x0 - i1 + G2, y0 - j1 + G2, 0)
                + Corner(0.5, iaPerm[ii + 1 + iaPerm[jj + 1]], x0 - 1 + 2 * G2, y0 - 1 + 2 * G2, 0);
            return (float)(70.0 * n);
        }

        /// <summary>
        /// 3D simplex noise, about -1..1.
        /// </summary>
        public float Generate(float x, float y, float z)
        {
            const double F3 = 1.0 / 3.0, G3 = 1.0 / 6.0;
            double s = (x + y + z) * F3;
            int i = (int)Math.Floor(x + s), j = (int)Math.Floor(y + s), k = (int)Math.Floor(z + s);
            double t = (i + j + k) * G3;
            double x0 = x - (i - t), y0 = y - (j - t), z0 = z - (k - t);
            // The second and third corners step along the axes in the order of x0, y0, z0.
            int i1, j1, k1, i2, j2, k2;
            if (x0 >= y0)
            {
                if (y0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
                else if (x0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 0; k2 = 1; }
                else { i1 = 0; j1 = 0; k1 = 1; i2 = 1; j2 = 0; k2 = 1; }
            }
            else
            {
                if (y0 < z0) { i1 = 0; j1 = 0; k1 = 1; i2 = 0; j2 = 1; k2 = 1; }
                else if (x0 < z0) { i1 = 0; j1 = 1; k1 = 0; i2 = 0; j2 = 1; k2 = 1; }
                else { i1 = 0; j1 = 1; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
            }
            int ii = i & 255, jj = j & 255, kk = k & 255;
            double n = Corner(0.6, iaPerm[ii + iaPerm[jj + iaPerm[kk]]], x0, y0, z0)
                + Corner(0.6, iaPerm[ii + i1 + iaPerm[jj + j1 + iaPerm[kk + k1]]], x0 - i1 + G3, y0 - j1 + G3, z0 - k1 + G3)
                + Corner(0.6, iaPerm[ii + i2 + iaPerm[jj + j2 + iaPerm[kk + k2]]], x0 - i2 + 2 * G3, y0 - j2 + 2 * G3, z0 - k2 + 2 * G3)
                + Corner(0.6, iaPerm[ii + 1 + iaPerm[jj + 1 + iaPerm[kk + 1]]], x0 - 1 + 3 * G3, y0 - 1 + 3 * G3, z0 - 1 + 3 * G3);
            return (float)(32.0 * n);
        }

        /// <summary>
        /// One corner's share: its gradient dotted with the offset, faded to nothing at the squared
        /// radius dRadius2. The 2D form passes z = 0.
        /// </summary>
        private double Corner(double dRadius2, int iHash, double x, double y, double z)
        {
            double t = dRadius2 - x * x - y * y - z * z;
            if (t < 0) return 0;
            int[] g = iaGradients[iHash % 12];
            t *= t;
            return t * t * (g[0] * x + g[1] * y + g[2] * z);
        }
    }
}
