/*
 * Tests for the rules the renderer rests on, calling each piece directly instead of through a full
 * render. They cover a layer's blend of one point, the ordered filter list in FilterByJSON,
 * tolerant and strict parts of Core.Load, the step functions and their export, culture-independent
 * number reading, and the colour texts and mixing in ColorAki. NoiseWalkerTests.Load supplies the
 * core for the loading test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NoiseWalker;
using UtilityAki;
using Xunit;

namespace WireMountain.Tests
{
    /// <summary>
    /// The rules the jobs rest on: blending, the JSON filter list, loading, the step functions and
    /// the colour texts.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// RenderResponse(false) leaves the point alone, RenderResponse(true) stamps it transparent
        /// and resets it to 0, and results are clamped to 0..255, e.g. 200 + 100 = 255 and 255 -
        /// 300 = 0.
        /// </summary>
        [Fact]
        public void FilterValues_IgnoreTransparentStampAndClamp()
        {
            Layer_Solid oLayer = new Layer_Solid { enumFilter = Layer.Filter.Sum };
            RenderPoint oPoint = new RenderPoint(0, 0);
            oLayer.FilterValues(oPoint, new RenderResponse(false));
            Assert.True(oPoint.isTransparent);
            oLayer.FilterValues(oPoint, new RenderResponse(200));
            Assert.Equal(200, oPoint.iValue);
            Assert.False(oPoint.isTransparent);
            oLayer.FilterValues(oPoint, new RenderResponse(false));
            Assert.Equal(200, oPoint.iValue);
            oLayer.FilterValues(oPoint, new RenderResponse(100));
            Assert.Equal(255, oPoint.iValue);
            oLayer.enumFilter = Layer.Filter.Difference;
            oLayer.FilterValues(oPoint, new RenderResponse(300));
            Assert.Equal(0, oPoint.iValue);
            oLayer.FilterValues(oPoint, new RenderResponse(true));
            Assert.True(oPoint.isTransparent);
            Assert.Equal(0, oPoint.iValue);
        }

        [Fact]
        public void FilterByJSON_AppliesItsListInOrder()
        {
            // The list is applied from left to right. The second case works out as 64 * 100 / 255
            // + 100 ≈ 125.1 and is compared to 6 decimal places, so the result is a double and not
            // rounded.
            JObject joFilter = JObject.Parse("{\"Filter\": [\"Multiply\", \"AddSelf\"]}");
            Assert.Equal(255, FilterByJSON.GetNewValue(joFilter, 128, 255));
            Assert.Equal(64 * 100 / 255.0 + 100, FilterByJSON.GetNewValue(joFilter, 64, 100), 6);
            Assert.Equal(255, FilterByJSON.GetNewValue(JObject.Parse("{\"Filter\": [\"addprevious\"]}"), 200, 0));
            Assert.Equal(30, FilterByJSON.GetNewValue(JObject.Parse("{\"Filter\": [\"Difference\"]}"), 50, 20));
            // The result is not clamped here: -50 is returned as is. An empty list returns the
            // first argument, and an unknown filter name throws.
            Assert.Equal(-50, FilterByJSON.GetNewValue(JObject.Parse("{\"Filter\": [\"Opaque\", \"Sum\", \"DifferenceNegitive\"]}"), 10, 50));
            Assert.Equal(10, FilterByJSON.GetNewValue(new JObject(), 10, 50));
            Assert.ThrowsAny<Exception>(() => FilterByJSON.GetNewValue(JObject.Parse("{\"Filter\": [\"Blur\"]}"), 10, 50));

            // AddFilter also works on JSON text. Difference then SquareRoot on 60 and 11 gives √49
            // = 7.
            string sBuilt = FilterByJSON.AddFilter(FilterByJSON.AddFilter("{}", FilterByJSON.FilterTypes.Difference), FilterByJSON.FilterTypes.SquareRoot);
            Assert.Equal(7, FilterByJSON.GetNewValue(JObject.Parse(sBuilt), 60, 11));
        }

        [Fact]
        public void CoreLoad_RejectsBadInputAndKeepsUnknownNames()
        {
            // An unknown Allows value falls back to Any. Unknown mirror values keep the MirrorBoth
            // loaded before, and an unknown layer-draw value reads as FinalResult.
            Core oCore = NoiseWalkerTests.Load("{\"name\": \"layer_solid\", \"Allows\": \"sideways\"}", "\"mirror\": \"both\", ");
            Assert.Equal(Layer.FilterAllows.Any, oCore.oaLayer[0].enumAllows);
            oCore.Load("{\"mirror\": \"diagonal\", \"enumLayerDraw\": \"some\"}");
            Assert.Equal(Core.MirrorType.MirrorBoth, oCore.enumMirror);
            Assert.Equal(Core.LayerDraw.FinalResult, oCore.enumLayerDraw);
            // Loading settings without "Layers" keeps the existing layer list, while a bad filter
            // name or broken JSON throws.
            Assert.Single(oCore.oaLayer);
            Assert.ThrowsAny<Exception>(() => oCore.Load("{\"Layers\": [{\"name\": \"layer_solid\", \"Filter\": \"blur\"}]}"));
            Assert.ThrowsAny<Exception>(() => oCore.Load("{ not json"));
        }

        [Fact]
        public void StepFunctions_StepAndReadBackTheirExport()
        {
            StepFunction oSlope = new StepFunction_Slope { dSlope = 0.5, iOffset = 3 };
            // Slope gives 0.5 * 10 + 3 = 8. The wave starts at its offset 2.5 and rises by the
            // amplitude every quarter cycle. A frame offset of 12 starts the triangle at its peak,
            // 12.5.
            Assert.Equal(8, oSlope.Step(10));
            StepFunction oWave = new StepFunction_Wave { dAmplitude = 10, dAmplitudeOffset = 2.5, iCycleDuration = 24 };
            Assert.Equal(new[] { 2.5, 12.5, 22.5 }, new[] { oWave.Step(0), Math.Round(oWave.Step(6), 9), oWave.Step(12) });
            StepFunction oTriangle = new StepFunction_TriangularWave { dAmplitude = 10, dAmplitudeOffset = 2.5, iCycleDuration = 24, iFrameOffset = 12 };
            Assert.Equal(new[] { 12.5, 7.5, 2.5, 12.5 }, new[] { oTriangle.Step(0), oTriangle.Step(6), oTriangle.Step(12), oTriangle.Step(24) });

            // Exporting a mixed list and reading it back must give functions that step the same
            // and print the same text.
            List<StepFunction> oaRead = StepFunction.ReadSettings(StepFunction.ExportSettings(new List<StepFunction> { oSlope, oWave, oTriangle }));
            Assert.Equal(new[] { 8, oWave.Step(5), oTriangle.Step(7) }, new[] { oaRead[0].Step(10), oaRead[1].Step(5), oaRead[2].Step(7) });
            Assert.Equal(oTriangle.ToString(), oaRead[2].ToString());

            // A setting without a name throws, while an unknown name gives null instead of an
            // exception.
            Assert.ThrowsAny<Exception>(() => StepFunction.ReadSetting_Static(JObject.Parse("{\"dSlope\": 1}")));
            Assert.Null(StepFunction.GetStepFunctionByName("StepFunction_Square"));
        }

        [Fact]
        public void Utility_ReadsNumbersInAnyCultureAndFindsEscapes()
        {
            CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
            // Under a comma-decimal culture, both a JSON number and a quoted number must still
            // read as 0.5. The culture is put back in finally so that other tests do not inherit
            // it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new[] { 0.5, 0.5 }, new[] { "0.5", "\"0.5\"" }.Select(s => ((StepFunction_Slope)StepFunction.ReadSetting_Static(JObject.Parse("{\"Name\": \"StepFunction_Slope\", \"dSlope\": " + s + "}"))).dSlope));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = oCulture;
            }
            Core oCore = new Core();
            // A number setting given as "-" reads as 0.
            oCore.Load("{\"iSolidUp\": \"-\"}");
            Assert.Equal(0, oCore.iSolidUp);
            Assert.True(Utility.HasNoExcapes("Plain text, 42."));
            Assert.False(Utility.HasNoExcapes("name'; drop"));
        }

        [Fact]
        public void ColorAki_TextsReadBack()
        {
            // 18, 52 and 86 are hex 12, 34 and 56, which gives the expected hex texts. Every
            // format must parse back to the same ARGB value.
            Color oColor = Color.FromArgb(18, 52, 86);
            Assert.Equal("123456", oColor.ToString(ColorAki.ToStringFormat.Hex));
            Assert.Equal("#123456", ColorAki.ToString(oColor, ColorAki.ToStringFormat.HTMLHash));
            Assert.Equal("RGB(18, 52, 86)", oColor.ToString(ColorAki.ToStringFormat.DisplayGIMP));
            foreach (ColorAki.ToStringFormat eFormat in Enum.GetValues(typeof(ColorAki.ToStringFormat)))
                Assert.Equal(oColor.ToArgb(), ColorAki.FromString(oColor.ToString(eFormat)).ToArgb());
            Assert.Equal(Color.SandyBrown, ColorAki.FromString("SandyBrown"));
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), ColorAki.FromString(" rgb(1,2,3) ").ToArgb());

            bool bSuccess = true;
            // Each text here fails to parse: an array, a component over 255, a short hex code and
            // an unknown name. The ref overload reports failure through bSuccess, while the plain
            // overload throws.
            foreach (string sBad in new[] { "[\"RGB(1, 2, 3)\"]", "RGB(1, 2, 300)", "#12345", "NotAColour", "" })
            {
                ColorAki.FromString(sBad, ref bSuccess);
                Assert.False(bSuccess, sBad);
                Assert.ThrowsAny<Exception>(() => ColorAki.FromString(sBad));
            }
        }

        [Fact]
        public void ColorAki_MixesAlongTheListAndPicksFontColour()
        {
            // Mixing a one-colour list gives that colour for any position, and an empty list gives
            // Transparent.
            Assert.Equal(Color.Red.ToArgb(), ColorAki.MixColors(new List<Color> { Color.Red }, 5, 6).ToArgb());
            Assert.Equal(Color.Transparent, ColorAki.MixColors(new List<Color>(), 1, 2));

            // The hue is mixed the short way around the wheel: red at 0 and blue at 240 meet at
            // 300. The last argument sets the brightness, and a ratio of 0 keeps red's hue.
            Color oMixed = ColorAki.HSBMixHue(Color.Red, Color.Blue, 0.5, 0.7);
            Assert.Equal(300, oMixed.GetHue(), 0);
            Assert.Equal(0.7, oMixed.GetBrightness(), 2);
            Assert.Equal(0, ColorAki.HSBMixHue(Color.Red, Color.Blue, 0, 0.5).GetHue(), 0);

            Assert.Equal(Color.Black, ColorAki.FontColorByBackgroundColor(Color.Yellow));
            Assert.Equal(Color.White, ColorAki.FontColorByBackgroundColor(Color.DarkBlue));
        }
    }
}
