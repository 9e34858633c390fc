/*
 * Renders a picture of stacked wave ridges. Each row is a line traced across the image width, its
 * height set by a step function, by noise seeded per row and by a depth that grows from row to
 * row, and everything below the line is filled with a mountain colour. Settings come from JSON
 * through ImportSettings. ExportSettings writes them back under keys that ImportSettings reads,
 * first filling in default step functions for any that are unset, and Clone chains the two.
 * GenerateImage draws into a new DrawImage at one pixel per cell, reports progress through
 * CallBack and can be stopped between rows through bEndRender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using NoiseWalker;
using Newtonsoft.Json.Linq;
using SimplexNoise;
using UtilityAki;
namespace _2016._08._28.WireMountain 
{
    public class Engine 
    {
        public Engine () 
        {
            // Seed, noise magnitude and the three step functions are not set here, so they start
            // at zero or null. With fNoise_Magnitude at 0 the noise term in GenerateImage adds
            // nothing until a Noise setting supplies a magnitude.
            iImageWidth = 600;
            iImageHeight = 600;
            iRows = 13;
            _fNoise_Scale = 32f;
            iLineWidth = 1;
            coloraMountain = new List<Color> ();
            colorLine = Color.White;
            colorBackground = Color.DarkGray;
            iFirstWaveDepth = 300;
        }
        public void ImportSettings (string sFileName) 
        {
            string sTemp = FileAki.OpenFile (sFileName);
            ImportSettings (JSONAki.JSONParseJObject (sTemp));
        }
        public void ImportSettings (JObject oJOImport) 
        {
            // Each setting changes only when its key gives a non-empty value, so a partial object
            // overlays the current settings and leaves the rest alone. A pattern such as
            // "bDebug|Debug" lists accepted key names, which JSONAki.JSONGetFirstAvailableSetting
            // tries.
            string sTemp = string.Empty;
            JObject oJOTemp = new JObject ();
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "bDebug|Debug");
            if (sTemp.Length != 0) bDebug = GetObject.BooleanValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "bSaveEachRow|SaveEachRow");
            if (sTemp.Length != 0) bSaveEachRow = GetObject.BooleanValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "iRows|Rows");
            if (sTemp.Length != 0) iRows = GetObject.IntValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "iFirstWaveDepth|FirstWaveDepth");
            if (sTemp.Length != 0) iFirstWaveDepth = GetObject.IntValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "RowDistance");
            if (sTemp.Length != 0) {
                oJOTemp = JSONAki.JSONParseJObject (sTemp);
                oSF_RowDistance = StepFunction.ReadSetting_Static (oJOTemp);
            }
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "RowWave");
            if (sTemp.Length != 0) {
                oJOTemp = JSONAki.JSONParseJObject (sTemp);
                oSF_WaveMagnitude = StepFunction.ReadSetting_Static (oJOTemp);
            }
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "MetaWaveMagnitude");
            if (sTemp.Length != 0) {
                oJOTemp = JSONAki.JSONParseJObject (sTemp);
                oSF_MetaMagnitude = StepFunction.ReadSetting_Static (oJOTemp);
                // Links the meta function to the row wave by type name, which is the string
                // GenerateImage switches on. This reads oSF_WaveMagnitude, so that function must
                // already be set, either by RowWave in this import or earlier.
                oSF_MetaMagnitude.sVariableName = oSF_WaveMagnitude.GetType ().ToString ();
            }
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "colorLine");
            if (sTemp.Length != 0) colorLine = ColorAki.FromString (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "colorBackground");
            if (sTemp.Length != 0) colorBackground = ColorAki.FromString (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "colorMountain");
            // A single colour string gives a one-colour list. Otherwise the value is read as an
            // array of colour strings and entries that fail to parse are skipped. The list is
            // cleared first, so the import replaces the previous colours rather than adding to
            // them.
            if (sTemp.Length != 0) {
                coloraMountain.Clear ();
                bool bSuccess = false;
                Color oColorTemp = ColorAki.FromString (sTemp, ref bSuccess);
                if (bSuccess) 
                    coloraMountain.Add (oColorTemp);
                else {
                    JArray jaColor = JSONAki.JSONTryParseJArray (sTemp);
                    if (jaColor.Count > 0) {
                        foreach (JToken jtColorString in jaColor) {
                            oColorTemp = ColorAki.FromString (jtColorString.ToString (), ref bSuccess);
                            if (bSuccess)
                                coloraMountain.Add (oColorTemp);
                        }
                        // Throws only when the array had entries but none parsed. An empty array
                        // leaves the mountain colour list empty.
                        if (coloraMountain.Count == 0) 
                            throw new Exception ("Expected colors for the mountain. Got none.");
                    }
                }
            }
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "lineWidth");
            if (sTemp.Length != 0) iLineWidth = GetObject.IntValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "imageHeight");
            if (sTemp.Length != 0) iImageHeight = GetObject.IntValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "imageWidth");
            if (sTemp.Length != 0) iImageWidth = GetObject.IntValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "randomMountainColors");
            if (sTemp.Length != 0) bRandomMountainColors = GetObject.BooleanValue (sTemp) ;
            sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOImport, "Noise|noise");
            if (sTemp.Length != 0) {
                oJOTemp = JSONAki.JSONParseJObject (sTemp);
                sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOTemp, "seed");
                // Without a seed the engine uses MathAki.MillisecondsSinceStartOfYearToInt, so two
                // imports without a seed generally render different noise.
                if (sTemp.Length != 0) iNoise_Seed = GetObject.IntValue (sTemp) ; else iNoise_Seed = MathAki.MillisecondsSinceStartOfYearToInt ();
                sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOTemp, "scale");
                if (sTemp.Length != 0) fNoise_Scale = (float) GetObject.DoubleValue (sTemp) ;
                // The fNoise_Scale setter ignores zero and keeps the earlier value, so this tests
                // the stored scale. GenerateImage divides by that value.
                if (_fNoise_Scale == 0) {
                    throw new Exception ("Noise: Scale can't be zero. This causes a divide by zero error.");
                }
                sTemp = JSONAki.JSONGetFirstAvailableSetting (oJOTemp, "magnitude");
                if (sTemp.Length != 0) fNoise_Magnitude = (float) GetObject.DoubleValue (sTemp) ;
            }
        }
        public JObject ExportSettings () 
        {
            JObject oJOExport = new JObject ();
            // Replaces any null step function with a default and stores it on this engine. Calling
            // this method, or Clone, therefore also makes the engine ready for GenerateImage.
            if (oSF_RowDistance == null) {
                oSF_RowDistance = new StepFunction_Slope ();
                ((StepFunction_Slope) oSF_RowDistance).dSlope = 20;
                ((StepFunction_Slope) oSF_RowDistance).iOffset = 0;
            }
            if (oSF_WaveMagnitude == null) {
                oSF_WaveMagnitude = new StepFunction_Wave ();
                ((StepFunction_Wave) oSF_WaveMagnitude).dAmplitude = 200;
                ((StepFunction_Wave) oSF_WaveMagnitude).dAmplitudeOffset = 0;
                ((StepFunction_Wave) oSF_WaveMagnitude).iCycleDuration = iImageWidth;
                ((StepFunction_Wave) oSF_WaveMagnitude).iFrameOffset = 0;
            }
            if (oSF_MetaMagnitude == null) {
                oSF_MetaMagnitude = new StepFunction_Wave ();
                ((StepFunction_Wave) oSF_MetaMagnitude).dAmplitude = 200;
                ((StepFunction_Wave) oSF_MetaMagnitude).dAmplitudeOffset = 0;
                ((StepFunction_Wave) oSF_MetaMagnitude).iCycleDuration = iRows;
                ((StepFunction_Wave) oSF_MetaMagnitude).iFrameOffset = 0;
                // Linked to the row wave's type as ImportSettings does, so GenerateImage applies it.
                oSF_MetaMagnitude.sVariableName = oSF_WaveMagnitude.GetType ().ToString ();
            }
            // These keys are among the names ImportSettings accepts, so the output can be fed
            // straight back in.
            oJOExport.Add ("Debug", bDebug);
            oJOExport.Add ("SaveEachRow", bSaveEachRow);
            oJOExport.Add ("Rows", iRows);
            oJOExport.Add ("FirstWaveDepth", iFirstWaveDepth);
            oJOExport.Add ("RowDistance", oSF_RowDistance.ExportSetting ());
            oJOExport.Add ("RowWave", oSF_WaveMagnitude.ExportSetting ());
            oJOExport.Add ("MetaWaveMagnitude", oSF_MetaMagnitude.ExportSetting ());
            oJOExport.Add ("colorLine", ColorAki.ToString (colorLine, ColorAki.ToStringFormat.DisplayGIMP));
            oJOExport.Add ("colorBackground", ColorAki.ToString (colorBackground, ColorAki.ToStringFormat.DisplayGIMP));
            // Mountain colours are always written as an array, which ImportSettings reads through
            // its array branch. After a render with random colours, this holds only the last row's
            // colour.
            JArray jaColorMountain = new JArray ();
            foreach (Color oColorTemp in coloraMountain) {
                jaColorMountain.Add (ColorAki.ToString (oColorTemp, ColorAki.ToStringFormat.DisplayGIMP));
            }
            oJOExport.Add ("colorMountain", jaColorMountain);
            oJOExport.Add ("lineWidth", iLineWidth);
            oJOExport.Add ("imageHeight", iImageHeight);
            oJOExport.Add ("imageWidth", iImageWidth);
            oJOExport.Add ("randomMountainColors", bRandomMountainColors);
            JObject oJOTemp = new JObject ();
            oJOTemp.Add ("seed", iNoise_Seed);
            oJOTemp.Add ("scale", _fNoise_Scale);
            oJOTemp.Add ("magnitude", fNoise_Magnitude);
            oJOExport.Add ("Noise", oJOTemp);

            return oJOExport;
        }
        /// <summary>
        /// The step functions must be set, through ImportSettings or ExportSettings, before
        /// rendering. If they are null, their Step calls throw. A call made while a render is
        /// running returns at once. A new render clears an earlier stop request, and one that
        /// throws part way still ends, so later calls render again.
        /// </summary>
        public void GenerateImage () 
        {
            if (_isRendering) return;
            _isRendering = true;
            _bEndRender = false;
            try {
                Stopwatch sw_Callback = new Stopwatch ();
                Stopwatch sw = new Stopwatch ();
                sw.Start ();
                if (CallBack != null) sw_Callback.Start ();
                // The timestamp is taken once per render, so every row snapshot of one render
                // shares this prefix.
                string sFileName = "Waves_" + TimeAki.GetDateTimeNow_FileNameFormat ();
                Noise oNoise = new Noise ();
                // A scale of 1 makes cell coordinates equal pixel coordinates, so iX and iPosY
                // below address pixels directly.
                oImage = new DrawImage (iImageWidth, iImageHeight, 1, colorBackground);
                int iPosY = 0;
                int iLineWidth_Offset = 0;
                int iStartDepth = iFirstWaveDepth;
                Console.Write ("Each dot is a row starting: ");
                // Rows are drawn in order, so each later row paints over earlier ones where they
                // overlap.
                for (int iRow = 0; iRow < iRows; iRow++) {
                    if (CallBack != null) {
                        CallBack.Invoke (iRow, 0);
                        sw_Callback.Restart ();
                    }
                    // A newer render may have told this one to stop, for example during the callback.
                    if (_bEndRender) break;
                    // Offsetting the seed by the row gives each row its own noise, and the same
                    // seed reproduces the same image.
                    oNoise.SetSeed (iNoise_Seed + iRow);
                    // Replaces the whole colour list with one random colour for this row, so any
                    // imported mountain colours are lost after the first row.
                    if (bRandomMountainColors) {
                        Color oColorTemp = ColorAki.Random ();
                        oColorTemp = ColorAki.HSBMixHue (oColorTemp, oColorTemp, 1, .7);
                        coloraMountain = new List<Color> ();
                        coloraMountain.Add (oColorTemp);
                    }
                    Console.Write (".");
                    // Sets the row wave's slope or amplitude to the meta function's value for this
                    // row. Each cast relies on sVariableName having been set from
                    // oSF_WaveMagnitude's own type. An unmatched name leaves the row wave
                    // unchanged for every row.
                    switch (oSF_MetaMagnitude.sVariableName) {
                        case "NoiseWalker.StepFunction_Slope":
                            ((StepFunction_Slope) oSF_WaveMagnitude).dSlope = oSF_MetaMagnitude.Step (iRow);
                            break;
                        case "NoiseWalker.StepFunction_TriangularWave":
                            ((StepFunction_TriangularWave) oSF_WaveMagnitude).dAmplitude = oSF_MetaMagnitude.Step (iRow);
                            break;
                        case "NoiseWalker.StepFunction_Wave":
                            ((StepFunction_Wave) oSF_WaveMagnitude).dAmplitude = oSF_MetaMagnitude.Step (iRow);
                            break;
                        default:
                            break;
                    }
                    // Row 0 sits at iFirstWaveDepth, and each later row moves by its own rounded
                    // distance step. For example, with a depth of 300 and steps of 20, row 2
                    // starts at 340.
                    if (iRow != 0) iStartDepth += MathAki.RoundToInt (oSF_RowDistance.Step (iRow));
                    for (int iX = 0; iX < iImageWidth; iX++) {
                        iLineWidth_Offset = 0;
                        // The wave value is subtracted, so positive values raise the line, since y
                        // grows downwards.
                        iPosY = iStartDepth - MathAki.RoundToInt (oSF_WaveMagnitude.Step (iX));
                        // Noise is sampled along one line at y = 0. With a scale of 32, column 64
                        // samples at 2.0. The noise value is scaled by fNoise_Magnitude before
                        // rounding.
                        iPosY = MathAki.RoundToInt (oNoise.Generate (iX / _fNoise_Scale, 0) * fNoise_Magnitude) + iPosY;
                        // Walks down the column. The first iLineWidth pixels take the line colour,
                        // and the rest of the column is then filled in one call. For example, with
                        // a width of 1 and a line at 250, pixel 250 is line colour and 251 down to
                        // the bitmap height is mountain colour. With a width of 0 the fill starts
                        // at the line itself.
                        while (true) {
                            if (iLineWidth_Offset < iLineWidth) oImage.DrawCell (iX, iPosY, colorLine);
                            else {
                                // x1 equals x2, so the inclusive-bound overload fills a single
                                // column from iPosY down to the bottom edge.
                                oImage.FillPolygon (iX, iX, iPosY, oImage.bmp.Height, ColorAki.MixColors (coloraMountain, iRow, iRows));
                                break;
                            }
                            iLineWidth_Offset++;
                            iPosY++;
                            // Ends the column when the line pixels already run past the bottom, so
                            // no fill is drawn.
                            if (iPosY > oImage.bmp.Height)
                                break;
                        }
                        // Besides the call at the start of each row, progress is reported with the
                        // current column once more than a second has passed since the last report.
                        if (CallBack != null && sw_Callback.ElapsedMilliseconds > 1000) {
                            CallBack.Invoke (iRow, iX);
                            sw_Callback.Restart ();
                        }
                    }
                    // Each snapshot contains all rows drawn so far. The finished image is not
                    // saved here and stays in oImage.
                    if (bSaveEachRow)
                        oImage.bmp.Save (sFileName + "_row_" + iRow + ".png", System.Drawing.Imaging.ImageFormat.Png);
                }
                sw.Stop ();
                // Appended on each completed or stopped render and never cleared, so entries
                // accumulate across renders.
                sbDebugInfo.Append ("Generate time elapsed: " + TimeAki.GetTimeSinceFormatted (sw.Elapsed));
            } finally {
                _isRendering = false;
            }
        }
        /// <summary>
        /// Only settings travel through the JSON round trip, so CallBack, oImage and sbDebugInfo
        /// are not carried over. Exporting also gives this engine default step functions where they
        /// were null.
        /// </summary>
        public Engine Clone () 
        {
            Engine oClone = new Engine ();
            oClone.ImportSettings (ExportSettings ());
            return oClone;
        }

        //Gives a canvas to draw on 
        [Category ("Image")]
        public DrawImage oImage { get; private set; }

        //Settings
        [Category ("Meta Waves")]
        [Description ("The number of waves in the image.")]
        public int iRows { get; set; }
        /// <summary>
        /// Category and Description come from System.ComponentModel and label these properties for
        /// property-grid style editors.
        /// </summary>
        [Category ("Image")]
        [Description ("The width of the image.")]
        public int iImageWidth { get; set; }
        [Category ("Image")]
        [Description ("The height of the image.")]
        public int iImageHeight { get; set; }
        [Category ("Meta Waves")]
        [Description ("Starting row depth.")]
        public int iFirstWaveDepth { get; set; }
        /// <summary>
        /// The expandable converter lets an editor show the step function's own properties nested
        /// under this one.
        /// </summary>
        [Category ("Meta Waves")]
        [Description ("Distance between individual rows.")]
        [TypeConverterAttribute (typeof (ExpandableObjectConverter))]
        public StepFunction oSF_RowDistance { get; set; }
        [Category ("Meta Waves")]
        [Description ("This sets oSF_WaveMagnitude's max magnitude over the series of rows.")]
        [TypeConverterAttribute (typeof (ExpandableObjectConverter))]
        public StepFunction oSF_MetaMagnitude { get; set; }
        /// <summary>
        /// During a render, the switch in GenerateImage overwrites dSlope or dAmplitude on this
        /// function for each row.
        /// </summary>
        [Category ("Main Waves")]
        [Description ("Each row will have waves set by this. dMagnitude will be ignored, as each row it is set by oSF_MetaMagnitude's value.")]
        [TypeConverterAttribute (typeof (ExpandableObjectConverter))]
        public StepFunction oSF_WaveMagnitude { get; set; }
        [Category ("Color")]
        public Color colorLine { get; set; }
        [Category ("Color")]
        public Color colorBackground { get; set; }
        [Category ("Color")]
        public List<Color> coloraMountain { get; set; }
        [Category ("Main Waves")]
        public int iLineWidth { get; set; }
        /// <summary>
        /// Negative values are stored as their absolute value and zero is ignored. For example,
        /// setting -16 stores 16, while setting 0 keeps the previous scale.
        /// </summary>
        [Category ("Noise")]
        public float fNoise_Scale {
            get { return _fNoise_Scale; }
            set {
                if (value == 0) return;
                _fNoise_Scale = Math.Abs (value);
            }
        }
        [Category ("Noise")] public int iNoise_Seed { get; set; }
        [Category ("Noise")] public float fNoise_Magnitude { get; set; }
        [Category ("Debug")] public bool bSaveEachRow { get; set; }
        [Category ("Debug")] public bool bDebug { get; set; }
        [Category ("Color")] public bool bRandomMountainColors { get; set; }

        /// <summary>
        /// The setter discards every assignment, so only GenerateImage changes this flag.
        /// </summary>
        [Category ("Engine")]
        public bool isRendering {
            get { return _isRendering; }
            set { }
        }
        /// <summary>
        /// Any assignment, even false, requests a stop, but only while a render is running. The
        /// request is checked at the start of each row, so the current row finishes first.
        /// </summary>
        [Category ("Engine")]
        public bool bEndRender {
            get { return _bEndRender; }
            set {
                if (_isRendering && !_bEndRender) _bEndRender = true;
            }
        }
        [Category ("Debug")]
        public StringBuilder sbDebugInfo = new StringBuilder ();
        /// <summary>
        /// Called on the rendering thread with the row and the column reached. It must return
        /// before drawing continues.
        /// </summary>
        public RendererCallback CallBack;
        public delegate void RendererCallback (int iRow, int iX);
        private float _fNoise_Scale;
        private bool _isRendering = false;
        private bool _bEndRender = false;
    }
}
