/*
 * Checks the Wire Mountain engine without a window. Settings are imported from JSON, an image is
 * rendered with GenerateImage, and chosen pixels are compared with what the settings imply. Import
 * and Render wrap the setup; Render sets the noise magnitude and seed on each call, so a test can
 * vary only those, and SameBitmap compares two renders pixel by pixel. A test that saves files
 * switches the current directory to a temp folder and restores it in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using _2016._08._28.WireMountain;
using Newtonsoft.Json.Linq;
using NoiseWalker;
using Xunit;

namespace WireMountain.Tests
{
    public class EngineTests
    {
        // Four flat-topped rows 15 apart whose ridge rises 20 pixels at x = 60: the meta slope
        // gives every row's wave an amplitude of 10.
        private const string sSettings = @"{
            ""Rows"": 4, ""FirstWaveDepth"": 30, ""imageWidth"": 120, ""imageHeight"": 100,
            ""colorLine"": ""White"", ""colorBackground"": ""RGB(10, 20, 30)"", ""colorMountain"": [""Red"", ""#0000FF""],
            ""RowDistance"": { ""name"": ""StepFunction_Slope"", ""dSlope"": 0, ""iOffset"": 15 },
            ""RowWave"": { ""name"": ""StepFunction_Wave"", ""iCycleDuration"": 120 },
            ""MetaWaveMagnitude"": { ""name"": ""StepFunction_Slope"", ""dSlope"": 0, ""iOffset"": 10 },
            ""Noise"": { ""seed"": 3, ""scale"": 16, ""magnitude"": 0 } }";

        private static Engine Import(string sJSON)
        {
            Engine oEngine = new Engine();
            oEngine.ImportSettings(JObject.Parse(sJSON));
            return oEngine;
        }

        private static Bitmap Render(Engine oEngine, int iNoiseMagnitude, int iSeed)
        {
            // Set after import, so these values win over the Noise block in the settings.
            oEngine.fNoise_Magnitude = iNoiseMagnitude;
            oEngine.iNoise_Seed = iSeed;
            oEngine.GenerateImage();
            // The engine's own bitmap is returned; a caller that renders again clones it first.
            return oEngine.oImage.bmp;
        }

        private static bool SameBitmap(Bitmap a, Bitmap b)
        {
            // Loops over a's size only, so b must be at least as large, or GetPixel throws.
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
            return true;
        }

        [Fact]
        public void E1_ImportSettingsFromFileAndJObject()
        {
            string sFile = Path.GetTempFileName();
            // Uses alternate key spellings such as "iRows", "iFirstWaveDepth", "lineWidth" and
            // lowercase "noise", and a single colour string; the test expects all of them to be
            // read.
            File.WriteAllText(sFile, @"{ ""iRows"": 5, ""Debug"": true, ""bSaveEachRow"": true, ""iFirstWaveDepth"": 120, ""lineWidth"": 2,
                ""colorLine"": ""Red"", ""colorBackground"": ""#102030"", ""colorMountain"": ""RGB(1, 2, 3)"",
                ""RowWave"": { ""name"": ""StepFunction_TriangularWave"", ""dAmplitude"": 2.5 },
                ""MetaWaveMagnitude"": { ""name"": ""StepFunction_Slope"" },
                ""noise"": { ""seed"": 7, ""scale"": -16, ""magnitude"": 5 } }");
            Engine oEngine = new Engine();
            oEngine.ImportSettings(sFile);
            Assert.Equal(new object[] { 5, true, true, 120, 2 }, new object[] { oEngine.iRows, oEngine.bDebug, oEngine.bSaveEachRow, oEngine.iFirstWaveDepth, oEngine.iLineWidth });
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.FromArgb(16, 32, 48).ToArgb(), Color.FromArgb(1, 2, 3).ToArgb() },
                new[] { oEngine.colorLine.ToArgb(), oEngine.colorBackground.ToArgb(), oEngine.coloraMountain.Single().ToArgb() });
            Assert.Equal(2.5, ((StepFunction_TriangularWave)oEngine.oSF_WaveMagnitude).dAmplitude);
            Assert.Equal("NoiseWalker.StepFunction_TriangularWave", oEngine.oSF_MetaMagnitude.sVariableName);
            // The negative scale -16 is read back as 16.
            Assert.Equal(new object[] { 7, 16f, 5f }, new object[] { oEngine.iNoise_Seed, oEngine.fNoise_Scale, oEngine.fNoise_Magnitude });

            // A list of colours skips those that can't be read; a list with none that can be read throws.
            oEngine.ImportSettings(JObject.Parse(@"{ ""Rows"": 6, ""colorMountain"": [""Blue"", ""junk"", ""00FF00""] }"));
            Assert.Equal(6, oEngine.iRows);
            Assert.Equal(new[] { Color.Blue.ToArgb(), Color.Lime.ToArgb() }, oEngine.coloraMountain.Select(c => c.ToArgb()));
            Assert.Equal(7, oEngine.iNoise_Seed);
            // A colour list in which no entry can be read makes ImportSettings throw.
            Assert.ThrowsAny<Exception>(() => oEngine.ImportSettings(JObject.Parse(@"{ ""colorMountain"": [""junk""] }")));
        }

        [Fact]
        public void E2_ExportSettingsAndClone()
        {
            Engine oEngine = Import(sSettings);
            JObject joExport = oEngine.ExportSettings();
            Assert.Equal("RGB(10, 20, 30)", (string)joExport["colorBackground"]);
            // Colours are exported in "RGB(r, g, b)" form, whatever form they were imported in.
            Assert.Equal(new[] { "RGB(255, 0, 0)", "RGB(0, 0, 255)" }, joExport["colorMountain"].Select(j => (string)j));
            Engine oClone = oEngine.Clone();
            Assert.NotSame(oEngine, oClone);
            // A clone exports settings deep-equal to the original; on failure the clone's export
            // is shown.
            Assert.True(JToken.DeepEquals(joExport, oClone.ExportSettings()), oClone.ExportSettings().ToString());

            // A new engine exports the default step functions it is given.
            JObject joDefault = new Engine().ExportSettings();
            Assert.Equal(20, (double)joDefault["RowDistance"]["dSlope"]);
            Assert.Equal(600, (int)joDefault["RowWave"]["iCycleDuration"]);

            // A fresh engine's default meta wave drives its rows as its clone's does.
            Engine oFresh = new Engine { iImageWidth = 120, iImageHeight = 100, iFirstWaveDepth = 30 };
            oClone = oFresh.Clone();
            Assert.True(SameBitmap(Render(oFresh, 0, 0), Render(oClone, 0, 0)));
        }

        [Fact]
        public void E3_GenerateImageDrawsRowsOfWaves()
        {
            Engine oEngine = Import(sSettings);
            Bitmap bmp = Render(oEngine, 0, 3);
            Assert.Equal(new Size(120, 100), bmp.Size);
            // The ridge at x = 0 is at depth 30, so y = 20 above it is background.
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), bmp.GetPixel(0, 20).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(0, 30).ToArgb());
            // At x = 60 the ridge has risen 20 pixels, to 30 - 20 = 10, and the area just below it
            // at y = 15 is filled red, the first mountain colour.
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(60, 10).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(60, 15).ToArgb());
            // The fourth row's line is at 30 + 15 * 3 = 75; below it the fill is a red and blue
            // mix, 64, 0, 191.
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(0, 75).ToArgb());
            Assert.Equal(Color.FromArgb(64, 0, 191).ToArgb(), bmp.GetPixel(0, 90).ToArgb());
            Assert.Contains("Generate time elapsed:", oEngine.sbDebugInfo.ToString());

            // Noise moves the ridges, the same for the same seed and otherwise for another.
            Bitmap bmpNoise = (Bitmap)Render(oEngine, 10, 3).Clone();
            Assert.False(SameBitmap(bmp, bmpNoise));
            Assert.True(SameBitmap(bmpNoise, Render(oEngine, 10, 3)));
            Assert.False(SameBitmap(bmpNoise, Render(oEngine, 10, 4)));

            oEngine.bRandomMountainColors = true;
            Render(oEngine, 0, 3);
            // Random mountain colours replace the list with a single colour whose brightness is
            // about 0.7, checked to two decimals.
            Assert.Equal(0.7, oEngine.coloraMountain.Single().GetBrightness(), 2);

            string sStartFolder = Environment.CurrentDirectory;
            // Row images are saved relative to the current directory, so this runs in an empty
            // temp folder.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wm-rows-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                oEngine.bSaveEachRow = true;
                Render(oEngine, 0, 3);
                // One file per row, each named Waves_…_row_N.png, for the four rows.
                Assert.Equal(new[] { "_row_0.png", "_row_1.png", "_row_2.png", "_row_3.png" },
                    Directory.GetFiles(".", "Waves_*.png").Select(s => s.Substring(s.IndexOf("_row_"))).OrderBy(s => s));
            }
            finally { Environment.CurrentDirectory = sStartFolder; }
        }

        [Fact]
        public void E3_EndRenderStopsBeforeTheNextRow()
        {
            Engine oEngine = Import(sSettings);
            // The callback gets the row and x; setting bEndRender during row 2 ends the render,
            // and isRendering is false afterwards.
            oEngine.CallBack = (iRow, iX) => { if (iRow == 2) oEngine.bEndRender = true; };
            Bitmap bmp = Render(oEngine, 0, 3);
            Assert.False(oEngine.isRendering);
            // Row 1's line at 30 + 15 = 45 is drawn, while y = 60, where row 2's line would be,
            // keeps the fill colour 192, 0, 63 instead of white.
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(0, 45).ToArgb());
            Assert.Equal(Color.FromArgb(192, 0, 63).ToArgb(), bmp.GetPixel(0, 60).ToArgb());
        }

        [Fact]
        public void E3_CanvasStartsAsBackgroundAndFillsInclusiveBounds()
        {
            DrawImage oImage = new DrawImage(10, 8, 1, Color.Navy);
            // Only x = 6, y = 1..4 turn red, both y bounds included, and every other pixel keeps
            // the navy background.
            oImage.FillPolygon(6, 6, 1, 4, Color.Red);
            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 8; y++)
                    Assert.Equal((x == 6 && y >= 1 && y <= 4 ? Color.Red : Color.Navy).ToArgb(), oImage.bmp.GetPixel(x, y).ToArgb());
        }
    }
}
