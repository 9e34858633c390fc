/*
 * Tests for the NoiseWalker renderer that go through its public surface. Settings are built as
 * JSON text and passed to Load, then Render, and the checks read the pixels left in bmpaResult,
 * the files written by Save, or the settings returned by ExportSettings. Most tests use the Load
 * and Render helpers, which give a 64 x 64 core over a black-to-white overlay, so a pixel's red
 * channel is the value the layers produced. Tests that need a picture call ImageFile, which writes
 * an 8 x 8 PNG into a temporary folder shared by the whole class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NoiseWalker;
using Xunit;

namespace WireMountain.Tests
{
    /// <summary>
    /// Each test builds its own Core, but the seed settings are static on Core, so Load resets them
    /// to keep one test's random seeding out of the next.
    /// </summary>
    public class NoiseWalkerTests
    {
        /// <summary>
        /// Created once for the class under a GUID-named temp directory, so saved images from
        /// different runs do not collide; tests then look files up in it by prefix.
        /// </summary>
        private static readonly string sFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wm-noise-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// A 64 x 64 core over a black-to-white overlay, so a pixel's red is its value. The seed
        /// flags are static and are reset first.
        /// </summary>
        internal static Core Load(string sLayers, string sSettings = "")
        {
            // Core keeps these three as statics, and N7 sets them through CoreSeedRandom and
            // LayerSeedRandom, so they are cleared before every load.
            Core.bCoreSeedRandom = false;
            Core.bLayerSeedRandom = false;
            Core.iCoreSeed = 0;
            Core oCore = new Core();
            // sSettings is spliced in ahead of "Layers" and must end with a comma when it is not
            // empty, e.g. "\"mirror\": \"both\", ".
            oCore.Load("{ \"iWidth\": 64, \"iHeight\": 64, \"colaOverlay\": [\"#000000\", \"#FFFFFF\"], " + sSettings + " \"Layers\": [" + sLayers + "] }");
            return oCore;
        }

        /// <summary>
        /// Loads and renders in one step; callers inspect sbError and bmpaResult on the returned
        /// core.
        /// </summary>
        internal static Core Render(string sLayers, string sSettings = "")
        {
            Core oCore = Load(sLayers, sSettings);
            oCore.Render();
            return oCore;
        }

        /// <summary>
        /// Reading red alone is enough only because the helper's overlay runs from black to white,
        /// so all three channels carry the same value.
        /// </summary>
        private static int Value(Bitmap bmp, int x, int y) { return bmp.GetPixel(x, y).R; }

        /// <summary>
        /// Each call rewrites the same walls.png. Tests that use it put the path into their JSON,
        /// where it stands in for the IMG placeholder or is written into a settings file.
        /// </summary>
        private static string ImageFile()
        {
            // Left half green 150 (a floor of 150 for RGBModMinMax), right half white.
            string sFile = Path.Combine(sFolder, "walls.png");
            using (Bitmap bmp = new Bitmap(8, 8))
            {
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 8; y++)
                        bmp.SetPixel(x, y, x < 4 ? Color.FromArgb(0, 150, 0) : Color.White);
                bmp.Save(sFile, ImageFormat.Png);
            }
            return sFile;
        }

        /// <summary>
        /// Used as the bottom layer under the image and colour-limit layers, so the value at points
        /// those layers leave alone stays at 100.
        /// </summary>
        private const string sSolid100 = "{\"name\": \"layer_solid\", \"iValue\": 100}";

        /// <summary>
        /// Each case gives one or more layers, a pixel and its expected value (±1). An expected
        /// value of -1 marks noise layers, which are checked for variety along row 7 instead of a
        /// single value.
        /// </summary>
        [Theory]
        [InlineData("{\"name\": \"layer_solid\", \"iValue\": 100}", 5, 5, 100)]
        [InlineData("{\"name\": \"Layer_Gradiant\", \"dAngle\": 90, \"iGradiantWidth\": 64, \"iOffset\": 32}", 32, 5, 127)]
        [InlineData("{\"name\": \"layer_elipse\", \"iCenterX\": -32, \"iCenterY\": -32, \"iShortSideSolidWidthPx\": 10, \"iShortSideGradiantWidthPx\": 10, \"iInsideValue\": 255, \"iOutsideValue\": 0}", 32, 47, 128)]
        [InlineData("{\"name\": \"layer_elipse\", \"iElipseHalfWidth\": 20, \"iElipseHalfHeight\": 10, \"iCenterX\": 0, \"iCenterY\": 0, \"iShortSideSolidWidthPx\": 10, \"iShortSideGradiantWidthPx\": 1, \"iInsideValue\": 255, \"iOutsideValue\": 0}", 0, 8, 255)]
        [InlineData("{\"name\": \"layer_borderoval\", \"iWidth\": 64, \"iHeight\": 64, \"enumBorder\": \"ovaltype1\", \"fPower\": 1, \"iStrength\": 100}", 32, 32, 100)]
        [InlineData("{\"name\": \"layer_bordersquare\", \"iWidth\": 64, \"iHeight\": 64, \"fBorderSolid\": 0.1, \"fBorderGradiant\": 0.5}", 16, 32, 160)]
        [InlineData("{\"name\": \"layer_ballentry\", \"iWidth\": 64, \"iHeight\": 64, \"fEntryWidthOffset\": 0, \"fEntryHeightOffset\": 0, \"fEntryWidth\": 1, \"fEntryHeight\": 0.25, \"iWallWidth\": 8, \"iWallValue\": 200}", 8, 4, 200)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_colorlimit\", \"iMin\": 120, \"eStyleBelow\": \"solidvalue\", \"enumFilter\": \"opaque\"}", 5, 5, 255)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_fromimage\", \"sImageFile\": \"IMG\", \"enumFilter\": \"opaque\"}", 1, 1, 150)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_fromimage\", \"sImageFile\": \"IMG\", \"enumFilter\": \"opaque\"}", 20, 20, 100)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_fromimage\", \"sImageFile\": \"IMG\", \"enumFilter\": \"opaque\", \"Access\": \"bitmapvariable\"}", 1, 1, 150)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_fromimage\", \"sImageFile\": \"IMG\", \"enumFilter\": \"opaque\", \"Wall\": \"grey8mod\"}", 5, 1, 0)]
        [InlineData(sSolid100 + ", {\"name\": \"layer_fromimage\", \"sImageFile\": \"IMG\", \"enumFilter\": \"opaque\", \"Wall\": \"grey16mod\", \"Access\": \"bitmapvariable\"}", 5, 1, 0)]
        [InlineData("{\"name\": \"layer_multilayer\", \"Layers\": [{\"name\": \"layer_solid\", \"iValue\": 50}, {\"name\": \"layer_solid\", \"iValue\": 30, \"enumFilter\": \"sum\"}], \"enumFilter\": \"opaque\"}", 5, 5, 80)]
        [InlineData("{\"name\": \"layer_simplex\", \"iSeed\": 9, \"iScaleX\": 8, \"iScaleY\": 8}", 0, 0, -1)]
        [InlineData("{\"name\": \"layer_1dperlin\", \"iSeed\": 9, \"iScaleX\": 8}", 0, 0, -1)]
        [InlineData("{\"name\": \"layer_openareabase\", \"iSeed\": 9}", 0, 0, -1)]
        public void N1_LoadRenderSaveEveryLayerType(string sLayers, int x, int y, int iExpected)
        {
            // IMG is replaced here so every fromimage case points at a freshly written image file.
            Core oCore = Render(sLayers.Replace("IMG", ImageFile()));
            Assert.Equal("", oCore.sbError.ToString());
            Bitmap bmp = oCore.bmpaResult.Single();
            // Noise layers have no fixed value to check, so the test asks for more than 10
            // distinct values among the 64 pixels of row 7.
            if (iExpected >= 0)
                Assert.InRange(Value(bmp, x, y), iExpected - 1, iExpected + 1);
            else
                Assert.True(Enumerable.Range(0, 64).Select(i => Value(bmp, i, 7)).Distinct().Count() > 10);
            // Save appends "_MAIN" and the extension to the base name. Reloading the PNG and
            // comparing the same pixel shows that the file holds the rendered bitmap.
            string sBase = Path.Combine(sFolder, "n1");
            oCore.Save(sBase, ImageFormat.Png);
            using (Image img = Image.FromFile(sBase + "_MAIN.png"))
                Assert.Equal(bmp.GetPixel(x, y), ((Bitmap)img).GetPixel(x, y));
        }

        /// <summary>
        /// Builds the layer as an object instead of JSON to use the Straight entry style. No
        /// iWallValue is set, yet both walls still read 200, and the closed entry at (15, 15) is
        /// fully transparent.
        /// </summary>
        [Fact]
        public void N1_BallEntryStraightWallsCloseTheEntry()
        {
            Core oCore = Load("");
            oCore.oaLayer.Add(new Layer_BallEntry { enumEntry = Layer_BallEntry.BallEntryStyle.Straight, iWidth = 64, iHeight = 64, fEntryWidthOffset = 0, fEntryHeightOffset = 0, fEntryWidth = 0.5, fEntryHeight = 0.5, iWallWidth = 4 });
            oCore.Render();
            Bitmap bmp = oCore.bmpaResult[0];
            Assert.Equal(new[] { 200, 200, 0 }, new[] { Value(bmp, 30, 10), Value(bmp, 10, 30), bmp.GetPixel(15, 15).A });
        }

        [Fact]
        public void N1_SimplexOffsetsShiftTheNoise()
        {
            // The JSON is left open so the second render can append offset keys before the closing
            // brace.
            const string sSimplex = "{\"name\": \"layer_simplex\", \"iSeed\": 9, \"iScaleX\": 8, \"iScaleY\": 8";
            Bitmap bmp = Render(sSimplex + "}").bmpaResult[0];
            Bitmap bmpShifted = Render(sSimplex + ", \"iOffsetX\": 10, \"iOffsetY\": 5}").bmpaResult[0];
            // iOffsetX 10 and iOffsetY 5 move the whole pattern 10 pixels right and 5 down, e.g.
            // shifted (10, 5) equals original (0, 0). i / 2 is integer division, so each row of
            // the walk is checked twice.
            Assert.True(Enumerable.Range(0, 50).All(i => bmpShifted.GetPixel(i + 10, i / 2 + 5) == bmp.GetPixel(i, i / 2)));
        }

        [Fact]
        public void N1_ExampleWritesOneImagePerLayerButTheLast()
        {
            // Runs the example program end to end. The settings file uses the short keys "x", "y"
            // and "color" in place of iWidth, iHeight and colaOverlay.
            string sSettings = Path.Combine(sFolder, "example.json"), sBase = Path.Combine(sFolder, "example");
            File.WriteAllText(sSettings, "{ \"x\": 64, \"y\": 64, \"color\": [\"Black\", \"White\"], \"mirror\": \"both\", \"enumLayerDraw\": \"eachlayer\", \"Layers\": [" +
                "{\"name\": \"layer_simplex\", \"iSeed\": 3}, {\"name\": \"layer_gradiant\", \"dAngle\": 90, \"enumFilter\": \"multiply\"}, {\"name\": \"layer_solid\", \"iValue\": 0, \"enumFilter\": \"multiply\"}, " +
                "{\"name\": \"layer_fromimage\", \"sImageFile\": \"" + ImageFile() + "\", \"enumFileAccess\": \"lockbitmapmarshalcopy\", \"enumFilter\": \"opaque\"}] }");
            // Main is non-public and static, so it is found by reflection. It is given the
            // settings path and the output base name, and its return value is taken as the exit
            // code.
            object oExit = Type.GetType("NoiseWalkerExample.Program, NoiseWalkerExample").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { new[] { sSettings, sBase } });
            Assert.Equal(0, oExit);
            // With four layers and "eachlayer", one file is written for each of the first three
            // layers plus MAIN. The last layer's picture is the MAIN file itself.
            Assert.Equal(new[] { "example_L1.png", "example_L2.png", "example_L3.png", "example_MAIN.png" }, Directory.GetFiles(sFolder, "example_*").Select(Path.GetFileName).OrderBy(s => s));
            Func<string, Bitmap> Saved = sName => new Bitmap(sBase + sName + ".png");
            Assert.True(Enumerable.Range(0, 32).Select(i => Value(Saved("_L1"), i, 7)).Distinct().Count() > 10);
            // The third layer multiplies by a solid 0, so everything it covers is 0.
            Assert.Equal(new[] { 0, 0 }, new[] { Value(Saved("_L3"), 1, 1), Value(Saved("_L3"), 40, 50) });
            Bitmap bmpMain = Saved("_MAIN");
            // The fromimage layer is opaque over the zeroed stack: (1, 1) is green 150, (5, 1) is
            // white 255, and (20, 20) keeps 0. Mirror "both" copies the top-left corner's 150 into
            // the other three corners.
            Assert.Equal(new[] { 150, 255, 0, 150, 150, 150 }, new[] { Value(bmpMain, 1, 1), Value(bmpMain, 5, 1), Value(bmpMain, 20, 20), Value(bmpMain, 63, 1), Value(bmpMain, 1, 63), Value(bmpMain, 63, 63) });
        }

        // About 4x + 4y (x, y up to 32) plus 10: 72 at (8, 8).
        private const string sTwoGradiants =
            "{\"name\": \"layer_gradiant\", \"dAngle\": 90, \"iGradiantWidth\": 64, \"iOffset\": 32}, " +
            "{\"name\": \"layer_gradiant\", \"dAngle\": 0, \"iGradiantWidth\": 64, \"iOffset\": 32, \"enumFilter\": \"sum\"}, " +
            "{\"name\": \"layer_solid\", \"iValue\": 10, \"enumFilter\": \"sum\"}";

        [Fact]
        public void N2_ImageOptions()
        {
            // iGenerateScale divides both sides: 128 / 4 = 32 wide and 64 / 4 = 16 high.
            Assert.Equal(new Size(32, 16), Render(sTwoGradiants, "\"iWidth\": 128, \"iGenerateScale\": 4, ").bmpaResult[0].Size);

            // The mirror spelling "horizonal" is the key the loader accepts. Each mirror mode
            // copies the top-left area onto the mirrored side, where the sum would otherwise be
            // clamped to 255.
            Func<string, Bitmap> Mirrored = sMirror => Render(sTwoGradiants, "\"mirror\": \"" + sMirror + "\", ").bmpaResult[0];
            Bitmap bmp = Mirrored("normal");
            Assert.Equal(new[] { 72, 255, 255 }, new[] { Value(bmp, 8, 8), Value(bmp, 56, 8), Value(bmp, 8, 56) });
            bmp = Mirrored("horizonal");
            Assert.Equal(new[] { 72, 72, 255 }, new[] { Value(bmp, 8, 8), Value(bmp, 56, 8), Value(bmp, 8, 56) });
            bmp = Mirrored("vertical");
            Assert.Equal(new[] { 72, 255, 72 }, new[] { Value(bmp, 8, 8), Value(bmp, 56, 8), Value(bmp, 8, 56) });
            bmp = Mirrored("both");
            Assert.Equal(new[] { 72, 72, 72, 72 }, new[] { Value(bmp, 8, 8), Value(bmp, 56, 8), Value(bmp, 8, 56), Value(bmp, 56, 56) });

            // With "eachlayer", bmpaResult starts with the final image and then holds the running
            // result after each layer but the last, e.g. 31 after the first gradient and 62 after
            // the second.
            Core oCore = Render(sTwoGradiants, "\"enumLayerDraw\": \"eachlayer\", ");
            Assert.Equal(new[] { 72, 31, 62 }, oCore.bmpaResult.Select(b => Value(b, 8, 8)));
            string sBase = Path.Combine(sFolder, "n2");
            oCore.Save(sBase, ImageFormat.Png);
            Assert.Equal(new[] { "n2_L1.png", "n2_L2.png", "n2_MAIN.png" }, Directory.GetFiles(sFolder, "n2_*").Select(Path.GetFileName).OrderBy(s => s));
            // "eachalone" renders every layer by itself after the final image: two gradients at 31
            // each and the solid at 10.
            Assert.Equal(new[] { 72, 31, 31, 10 }, Render(sTwoGradiants, "\"saveFrequency\": \"eachalone\", ").bmpaResult.Select(b => Value(b, 8, 8)));

            // iTransparentDown 100 makes values below 100 transparent, so 72 at (8, 8) gets alpha
            // 0 while the clamped 255 at (56, 56) stays opaque.
            bmp = Render(sTwoGradiants, "\"iTransparentDown\": 100, ").bmpaResult[0];
            Assert.Equal(new[] { 0, 255 }, new int[] { bmp.GetPixel(8, 8).A, bmp.GetPixel(56, 56).A });
            // Wicked inverts the value: 255 - 72 = 183, with one step of rounding allowed. The
            // eachalone render must give the same main image.
            int iBackward = Value(Render(sTwoGradiants, "\"Wicked\": true, ").bmpaResult[0], 8, 8);
            Assert.InRange(iBackward, 182, 183);
            Assert.Equal(iBackward, Value(Render(sTwoGradiants, "\"Wicked\": true, \"saveFrequency\": \"eachalone\", ").bmpaResult[0], 8, 8));

            // Values from iSolidUp up take the last overlay colour; those below are spread over the list.
            bmp = Render(sTwoGradiants, "\"iSolidUp\": 128, ").bmpaResult[0];
            // 72 lies below iSolidUp 128 and is stretched over the whole overlay: 72 * 255 / 128 ≈
            // 143.
            Assert.Equal(new[] { 143, 255 }, new[] { Value(bmp, 8, 8), Value(bmp, 40, 8) });
        }

        [Fact]
        public void N3_OverlayColours()
        {
            // Each overlay text form (a colour name, a hash code and an RGB() text) is parsed to
            // the same colour as the matching Color constant.
            Core oCore = Load(sSolid100, "\"colaOverlay\": [\"Red\", \"#00FF00\", \"RGB(0, 0, 255)\"], ");
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.Lime.ToArgb(), Color.Blue.ToArgb() }, oCore.colaOverlay.Select(c => c.ToArgb()));
            // A "random" entry after Red leaves four colours in the list in this case.
            Assert.Equal(4, Load(sSolid100, "\"colaOverlay\": [\"Red\", \"random\"], ").colaOverlay.Count);

            // Loaded without the helper so that colaOverlay is left out: the default overlay is
            // White then Black, so value 0 draws white.
            oCore = new Core();
            oCore.Load("{ \"iWidth\": 8, \"iHeight\": 8, \"Layers\": [{\"name\": \"layer_solid\", \"iValue\": 0}] }");
            oCore.Render();
            Assert.Equal(new[] { Color.White, Color.Black }, oCore.colaOverlay);
            Assert.Equal(Color.White.ToArgb(), oCore.bmpaResult[0].GetPixel(3, 3).ToArgb());
        }

        /// <summary>
        /// 120 is below and 50 on top, e.g. multiply 120 * 50 / 255 ≈ 24, multiplyplusprev 24 + 120
        /// = 144, multiplyplusself 24 + 50 = 74, multiplythensqrt √6000 ≈ 77, total 170, difference
        /// 70, and -difference clamps 50 - 120 to 0.
        /// </summary>
        [Theory]
        [InlineData("multiply", 24)]
        [InlineData("multiplyplusprev", 144)]
        [InlineData("multiplyplusprevthensqrt", 197)]
        [InlineData("multiplyplusself", 74)]
        [InlineData("multiplyplusselfthensqrt", 127)]
        [InlineData("multiplythensqrt", 77)]
        [InlineData("normal", 50)]
        [InlineData("total", 170)]
        [InlineData("difference", 70)]
        [InlineData("-difference", 0)]
        [InlineData("filterbyjson", 13)]
        public void N4_EveryFilterBlendsTheLayerBelow(string sFilter, int iExpected)
        {
            // The JSON filter is built as Sum then SquareRoot, so the filterbyjson case gives √170
            // ≈ 13. Other cases ignore it, because only filterbyjson reads it.
            JObject joFilter = FilterByJSON.AddFilter(FilterByJSON.AddFilter(new JObject(), FilterByJSON.FilterTypes.Sum), FilterByJSON.FilterTypes.SquareRoot);
            Core oCore = Render("{\"name\": \"layer_solid\", \"iValue\": 120}, {\"name\": \"layer_solid\", \"iValue\": 50, \"Filter\": \"" + sFilter + "\", \"FilterByJSON\": " + joFilter + "}");
            Assert.InRange(Value(oCore.bmpaResult[0], 3, 3), iExpected - 1, iExpected + 1);
        }

        /// <summary>
        /// Allows checks the blend against the value below: lighten or light keeps only results
        /// above 120, and dark or darken keeps only results below it. MaxDeviation or
        /// iCapLayerDeviation caps the change, e.g. 120 + 20 = 140 for the sum and 120 - 20 = 100
        /// for the difference. Several spellings of the keys are accepted.
        /// </summary>
        [Theory]
        [InlineData("sum", "\"Allows\": \"lighten\"", 170)]
        [InlineData("sum", "\"Allows\": \"dark\"", 120)]
        [InlineData("difference", "\"enumAllows\": \"darken\"", 70)]
        [InlineData("difference", "\"allows\": \"light\"", 120)]
        [InlineData("sum", "\"MaxDeviation\": 20", 140)]
        [InlineData("difference", "\"iCapLayerDeviation\": 20", 100)]
        public void N4_FilterAllowsAndMaxDeviation(string sFilter, string sRule, int iExpected)
        {
            Core oCore = Render("{\"name\": \"layer_solid\", \"iValue\": 120}, {\"name\": \"layer_solid\", \"iValue\": 50, \"enumFilter\": \"" + sFilter + "\", " + sRule + "}");
            Assert.InRange(Value(oCore.bmpaResult[0], 3, 3), iExpected - 1, iExpected + 1);
        }

        [Fact]
        public void N5_StepFunctionsAnimateALayer()
        {
            Layer_Solid oLayer = new Layer_Solid();
            // Wave settings are amplitude 10, offset 5 and a cycle of 24 frames: frame 0 gives the
            // offset 5, half a cycle (frame 12) gives 5 + 2 * 10 = 25, and a quarter cycle (frame
            // 6) gives 15.
            oLayer.ReadSetting(JObject.Parse("{ \"StepFunction\": [{ \"Name\": \"StepFunction_Wave\", \"iCycleDuration\": 24, \"dAmplitude\": 10, \"dAmplitudeOffset\": 5, \"VariableName\": \"iValue\" }] }"));
            oLayer.AnimationFrameStep(0);
            Assert.Equal(5, oLayer.iValue);
            oLayer.AnimationFrameStep(12);
            Assert.Equal(25, oLayer.iValue);

            Layer_Solid oCopy = new Layer_Solid();
            // Exporting and reading back has to carry the step function along, which the matching
            // exports and the frame-6 value of 15 on the copy confirm.
            oCopy.ReadSetting(oLayer.ExportSetting());
            Assert.True(JToken.DeepEquals(oLayer.ExportSetting(), oCopy.ExportSetting()));
            oCopy.AnimationFrameStep(6);
            Assert.Equal(15, oCopy.iValue);

            // Pointing the function at a name the layer lacks makes the next step throw.
            oLayer.oaStepFunction[0].sVariableName = "iOther";
            Assert.ThrowsAny<Exception>(() => oLayer.AnimationFrameStep(1));

            // Slope and TriangularWave drive a layer too, and their export keeps the name they drive.
            foreach (Tuple<string, int> oCase in new[] { Tuple.Create("StepFunction_Slope\", \"dSlope\": 5", 60), Tuple.Create("StepFunction_TriangularWave\", \"dAmplitude\": 10", 10) })
            {
                // The same oLayer is loaded again each pass. Slope 5 at frame 12 gives 60, and the
                // triangle with amplitude 10 gives 10 at frame 12.
                oLayer.ReadSetting(JObject.Parse("{ \"iValue\": 20, \"StepFunction\": [{ \"name\": \"" + oCase.Item1 + ", \"VariableName\": \"iValue\" }] }"));
                oCopy.ReadSetting(oLayer.ExportSetting());
                oCopy.AnimationFrameStep(12);
                Assert.Equal(oCase.Item2, oCopy.iValue);
            }
        }

        [Fact]
        public void N6_ExportSettingsLoadsBackTheSameSettings()
        {
            // Covers every layer type with non-default settings, including nested layers,
            // string-valued numbers and alias keys, so the export has something to keep for each
            // one.
            Core oCore = Load(
                "{\"name\": \"layer_simplex\", \"iSeed\": 4, \"iScaleX\": 12.5, \"iMin\": \"half\", \"StepFunction\": [{\"name\": \"StepFunction_Slope\", \"dSlope\": 0.5, \"iOffset\": 3}]}, " +
                "{\"name\": \"layer_1dperlin\", \"Direction\": \"y\", \"iSeed\": 2, \"enumFilter\": \"multiplythensqrt\", \"Allows\": \"darken\"}, " +
                "{\"name\": \"layer_gradiant\", \"dAngle\": 180, \"enumFilter\": \"filterbyjson\", \"FilterByJSON\": {\"Filter\": [\"Multiply\", \"AddSelf\"]}}, " +
                "{\"name\": \"layer_elipse\", \"iCenterX\": 3, \"MaxDeviation\": 40}, {\"name\": \"layer_borderoval\", \"enumBorder\": \"ovaltype2\"}, " +
                "{\"name\": \"layer_bordersquare\", \"enumBorderWidth\": \"widest\", \"enumBorder\": \"squareopen\"}, {\"name\": \"layer_ballentry\", \"bClearFront\": false}, " +
                "{\"name\": \"layer_colorlimit\", \"eStyleAbove\": \"zero\", \"eStyleBelow\": \"transparent\"}, {\"name\": \"layer_solid\", \"iValue\": 9, \"enumFilter\": \"differencenegitive\"}, " +
                "{\"name\": \"layer_fromimage\", \"sImageFile\": \"a.png\", \"sImageFileDark\": \"b.png\", \"Access\": \"bitmapvariable\", \"Wall\": \"grey16mod\", \"fStretchRatioX\": 2.5}, " +
                "{\"name\": \"layer_multilayer\", \"Layers\": [{\"name\": \"layer_solid\"}, {\"name\": \"layer_solid\", \"enumFilter\": \"multiply\", \"Allows\": \"darken\", \"MaxDeviation\": 80}]}, {\"name\": \"layer_openareabase\", \"iAir\": \"wall\", \"iSeed\": 8}",
                "\"Debug\": true, \"Wicked\": true, \"scale\": 2, \"iTransparentDown\": 12, \"iSolidUp\": 200, \"mirror\": \"vertical\", \"enumLayerDraw\": \"eachlayeralone\", \"colaOverlay\": [\"Red\", \"#123456\"], ");
            JObject joExport = oCore.ExportSettings();
            // Overlay colours are exported as the text they were loaded from, not as a normalised
            // form.
            Assert.Equal(new[] { "Red", "#123456" }, joExport["colaOverlay"].Select(j => (string)j));
            Assert.Equal(12.5, (double)joExport["Layers"][0]["iScaleX"]);
            Assert.Equal(0.5, (double)joExport["Layers"][0]["StepFunction"][0]["dSlope"]);
            // Clone gives a core whose export is identical to the source's. The failure message
            // prints the clone's export to show any difference.
            Core oClone = oCore.Clone();
            Assert.True(JToken.DeepEquals(joExport, oClone.ExportSettings()), oClone.ExportSettings().ToString());
            // Index 10 is the multilayer, the eleventh entry in the list above; its second child
            // must keep its filter, allows and byte-sized deviation cap through the clone.
            Layer oChild = ((Layer_MultiLayer)oClone.oaLayer[10]).oaLayer[1];
            Assert.Equal(new object[] { Layer.Filter.Multiply, Layer.FilterAllows.Darken, (byte)80 }, new object[] { oChild.enumFilter, oChild.enumAllows, oChild.iCapLayerDeviation });
        }

        [Fact]
        public void N7_SeedsRepeatOrVary()
        {
            // Only the first layer has a seed. Replacing "5" with "6" works because 5 appears
            // nowhere else in this text.
            const string sSimplex = "{\"name\": \"layer_simplex\", \"iSeed\": 5}, {\"name\": \"layer_simplex\", \"enumFilter\": \"sum\"}";
            Core oCore = Render(sSimplex);
            Bitmap bmpFirst = (Bitmap)oCore.bmpaResult[0].Clone();
            oCore.Render();
            // Rendering the same core twice must repeat every diagonal pixel, so a fixed seed
            // produces the same noise.
            Assert.True(Enumerable.Range(0, 64).All(i => bmpFirst.GetPixel(i, i) == oCore.bmpaResult[0].GetPixel(i, i)));
            Bitmap bmpOther = Render(sSimplex.Replace("5", "6")).bmpaResult[0];
            Assert.False(Enumerable.Range(0, 64).All(i => bmpFirst.GetPixel(i, i) == bmpOther.GetPixel(i, i)));

            oCore = Render(sSimplex, "\"CoreSeedRandom\": true, ");
            // CoreSeedRandom picks a nonzero static core seed and gives it to every layer.
            Assert.NotEqual(0, Core.iCoreSeed);
            Assert.Equal(new[] { Core.iCoreSeed, Core.iCoreSeed }, oCore.oaLayer.Select(l => ((Layer_Simplex)l).iSeed));

            oCore = Render(sSimplex, "\"LayerSeedRandom\": true, ");
            int[] iaSeeds = oCore.oaLayer.Select(l => ((Layer_Simplex)l).iSeed).ToArray();
            // LayerSeedRandom gives each layer its own seed, which replaces both the 5 and the
            // unset seed.
            Assert.True(iaSeeds[0] != iaSeeds[1] && iaSeeds[0] != 5 && iaSeeds[1] != 0);
        }

        [Fact]
        public void N7_CallBackEndRenderDebugAndErrors()
        {
            // With iGenerateScale 2 the 64-high core renders 32 rows, and the callback receives
            // the row in full-size units, stepping by 2.
            Core oCore = Load("{\"name\": \"layer_solid\"}", "\"Debug\": true, \"iGenerateScale\": 2, ");
            List<int> iaRows = new List<int>();
            oCore.CallBack = iRow => { iaRows.Add(iRow); if (iRow == 8) oCore.bEndRender = true; };
            // Assigning true outside a render reads back false, so a stop flag cannot be set ahead
            // of time.
            oCore.bEndRender = true;
            Assert.False(oCore.bEndRender);
            oCore.Render();
            // Setting bEndRender in the callback at row 8 stops the render there. Result rows 0 to
            // 4 (8 / 2) are drawn, and row 5 is left transparent.
            Assert.Equal(new[] { 0, 2, 4, 6, 8 }, iaRows);
            Assert.Equal(Color.White.ToArgb(), oCore.bmpaResult[0].GetPixel(0, 4).ToArgb());
            Assert.Equal(0, oCore.bmpaResult[0].GetPixel(0, 5).A);
            Assert.Matches(@"Layer 0:\s+\d+ms\s+[\d.]+s Layer_Solid", oCore.sbDebugInfo.ToString());
            Assert.Contains("Total:", oCore.sbDebugInfo.ToString());
            oCore.CallBack = null;
            // Without a callback the same core renders all 32 rows.
            oCore.Render();
            Assert.Equal(Color.White.ToArgb(), oCore.bmpaResult[0].GetPixel(0, 31).ToArgb());

            // No layers is reported in sbError but still yields one blank 64 x 64 image.
            oCore = Render("");
            Assert.Contains("No layers to generate.", oCore.sbError.ToString());
            Assert.Equal(new Size(64, 64), oCore.bmpaResult.Single().Size);
            // 64 / 65 rounds down to zero pixels, which gives an error and no bitmaps. Scale 0
            // gives full size, and a negative height gives the same no-pixels error.
            oCore = Render("{\"name\": \"layer_solid\"}", "\"iGenerateScale\": 65, ");
            Assert.Contains("Result would have no pixels.", oCore.sbError.ToString());
            Assert.Empty(oCore.bmpaResult);
            Assert.Equal(new Size(64, 64), Render("{\"name\": \"layer_solid\"}", "\"iGenerateScale\": 0, ").bmpaResult.Single().Size);
            Assert.Contains("Result would have no pixels.", Render("{\"name\": \"layer_solid\"}", "\"iHeight\": -5, ").sbError.ToString());
        }

        /// <summary>
        /// Each enum property has its own converter, not the plain EnumConverter. It has to turn a
        /// value into the given name and back, and reject a name it does not know.
        /// </summary>
        [Theory]
        [InlineData(typeof(Layer_Solid), "enumFilter", "MultiplyPlusSelfThenSqrt")]
        [InlineData(typeof(Layer_Solid), "enumAllows", "Lighten")]
        [InlineData(typeof(Layer_BorderSquare), "enumBorder", "SquareOpen")]
        [InlineData(typeof(Layer_BorderSquare), "enumBorderWidth", "Narrowest")]
        [InlineData(typeof(Layer_ColorLimit), "eStyleAbove", "SolidValue")]
        [InlineData(typeof(Layer_1DPerlin), "eDirection", "y")]
        public void N8_PropertyGridConvertersShowAndReadEnumNames(Type tLayer, string sProperty, string sName)
        {
            PropertyDescriptor oProperty = TypeDescriptor.GetProperties(tLayer)[sProperty];
            object oValue = Enum.Parse(oProperty.PropertyType, sName);
            Assert.NotEqual(typeof(EnumConverter), oProperty.Converter.GetType());
            Assert.Equal(sName, oProperty.Converter.ConvertToString(oValue));
            Assert.Equal(oValue, oProperty.Converter.ConvertFromString(sName));
            Assert.ThrowsAny<Exception>(() => oProperty.Converter.ConvertFromString("NoSuchName"));
        }
    }
}
