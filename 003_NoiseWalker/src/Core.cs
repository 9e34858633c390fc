/*
 * Renders a stack of noise layers into one or more bitmaps, and moves its settings to and from
 * JSON. Render runs three passes. First each layer's Prepare runs. Then each sampled pixel goes
 * through the layers in list order with one shared RenderPoint and is painted from colaOverlay
 * through Utility.PickColor. Last, each layer's Dismiss runs. The bitmaps stay in bmpaResult until
 * Save writes them. Load and LayersFromJSON accept several alias names per setting, ExportSettings
 * and ExportLayer write names Load reads back, and Clone chains the two. The seed fields are
 * static, so all Core instances share them and the rng.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UtilityAki;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NoiseWalker {
    /// <summary>
    /// Holds one render setup and its output images. Fields may be set directly or filled by Load
    /// before Render is called.
    /// </summary>
    public class Core
    {
        /// <summary>
        /// Receives the unscaled row index yy after each sampled row is done. With Generate Scale 2
        /// and Height 6 it is called with 0, 2 and 4.
        /// </summary>
        public delegate void RendererCallback(int iRow);
        private bool _isRendering = false;
        private bool _bEndRender = false;
        /// <summary>
        /// Writes are ignored; the flag changes only inside Render.
        /// </summary>
        public bool isRendering { get { return _isRendering; } set { } }
        /// <summary>
        /// Assigning any value, even false, requests a stop, but only while a render runs and no
        /// stop is pending; outside a render the assignment is dropped. The render loops test it
        /// before each extra layer image, each row, each pixel and each layer. A stop leaves partly
        /// painted bitmaps in bmpaResult, and Dismiss still runs on every layer.
        /// </summary>
        public bool bEndRender { get { return _bEndRender; } set { if ((_isRendering == true) && (_bEndRender == false)) _bEndRender = true; } }
        /// <summary>
        /// May be null, in which case no rows are reported. In EachLayerAlone mode the sub-render
        /// gets the same delegate, so rows are reported a second time.
        /// </summary>
        public RendererCallback CallBack;
        /// <summary>
        /// Render appends messages here and does not clear it, so text builds up over several
        /// renders.
        /// </summary>
        public StringBuilder sbError = new StringBuilder();
        /// <summary>
        /// Order matters: each layer's Render receives the RenderPoint the previous layer left,
        /// except for the per-layer images in EachLayerAlone mode.
        /// </summary>
        public List<Layer> oaLayer = new List<Layer>();
        /// <summary>
        /// Palette handed to Utility.PickColor with each pixel's iValue. If it is empty when a
        /// render starts, White and Black are added and stay in the list.
        /// </summary>
        public List<Color> colaOverlay = new List<Color>();
        /// <summary>
        /// When true, Render times each layer and writes the report into sbDebugInfo, which is
        /// replaced on every render.
        /// </summary>
        public bool bDebugInfo = false;
        public StringBuilder sbDebugInfo = new StringBuilder();
        /// <summary>
        /// One stopwatch per layer, at the same index as in oaLayer, made only when bDebugInfo is
        /// on. Each one resumes across Prepare, every Render call and Dismiss, so its total is that
        /// layer's whole share of the render.
        /// </summary>
        private List<Stopwatch> oaWatch = new List<Stopwatch>();
        private static int _iCoreSeed = 0;
        /// <summary>
        /// Replaced at the start of every render, so a fixed iCoreSeed restarts the same sequence
        /// each time.
        /// </summary>
        public static Random rng;
        /// <summary>
        /// When true, each render takes a new seed from Utility.MillisecondsSinceStartOfYearToInt
        /// and stores it in iCoreSeed.
        /// </summary>
        private static bool _bCoreSeedRandom = false;
        public static bool bCoreSeedRandom { get { return _bCoreSeedRandom; } set { _bCoreSeedRandom = value; } }
        /// <summary>
        /// Core itself only loads and exports this flag.
        /// </summary>
        private static bool _bLayerSeedRandom = false;
        public static bool bLayerSeedRandom { get { return _bLayerSeedRandom; } set { _bLayerSeedRandom = value; } }
        /// <summary>
        /// Setting the seed also replaces rng with a new Random built on that value.
        /// </summary>
        public static int iCoreSeed { get { return _iCoreSeed; } set { _iCoreSeed = value; rng = new Random(value); } }
        /// <summary>
        /// Passed unchanged to Utility.PickColor for every painted pixel.
        /// </summary>
        private bool _bMixColorsBackward = false;
        [Category("Misc Image")]
        [DisplayName("Mix Colors Backward")]
        [Description("A bug resulted in an odd output. Setting this to true re-enables that bug to cause an interesting output.")]
        public bool bMixColorsBackward { get { return _bMixColorsBackward; } set { _bMixColorsBackward = value; } }
        /// <summary>
        /// Render samples only source coordinates that are multiples of this value and writes each
        /// one to pixel (x / scale, y / scale). Example: Width 256 and scale 4 sample xx = 0, 4, …
        /// 252 into pixels 0 to 63 of a 64-pixel-wide image. The setter ignores zero and negatives,
        /// which keeps the divisions in Render defined.
        /// </summary>
        private int _iGenerateScale = 1;
        [Category("Image")]
        [DisplayName("Generate Scale")]
        [Description("Scales down the image by 1:X.")]
        public int iGenerateScale { get { return _iGenerateScale; } set { if (value > 0) _iGenerateScale = value; } }
        /// <summary>
        /// The setter rejects zero and negatives, but Load and the EachLayerAlone sub-render write
        /// the field directly.
        /// </summary>
        private int _iWidth = 256;
        [Category("Image")]
        [DisplayName("Width")]
        [Description("Width of the image in pixels.")]
        public int iWidth { get { return _iWidth; } set { if (value > 0) _iWidth = value; } }
        /// <summary>
        /// Same rule as the width: validated by the setter, written directly by Load and the
        /// sub-render.
        /// </summary>
        private int _iHeight = 256;
        [Category("Image")]
        [DisplayName("Height")]
        [Description("Height of the image in pixels.")]
        public int iHeight { get { return _iHeight; } set { if (value > 0) _iHeight = value; } }
        /// <summary>
        /// iTransparentDown and iSolidUp are passed unchanged to Utility.PickColor with each
        /// pixel's value, and are exported as ints.
        /// </summary>
        public byte iTransparentDown = 0;
        public byte iSolidUp = 255;
        /// <summary>
        /// Mirror modes compute only the first half of the source in each mirrored direction, up to
        /// and including Width / 2 or Height / 2. Each result is painted again at the position
        /// Utility.MirrorCalc gives for each mirrored direction, so MirrorBoth paints four copies.
        /// </summary>
        public enum MirrorType { Normal, MirrorHorizonal, MirrorVertical, MirrorBoth }
        public MirrorType enumMirror = MirrorType.Normal;
        /// <summary>
        /// FinalResult produces only bmpaResult[0]. EachLayer adds one image per layer except the
        /// last, each showing the stack after that layer. EachLayerAlone adds an image for every
        /// layer, each rendered from a fresh RenderPoint, and rebuilds the main image in a second
        /// full render.
        /// </summary>
        public enum LayerDraw { FinalResult, EachLayer, EachLayerAlone }
        public LayerDraw enumLayerDraw = LayerDraw.FinalResult;
        /// <summary>
        /// Created and disposed once per painted pixel and target image.
        /// </summary>
        private SolidBrush brush;
        /// <summary>
        /// Index 0 is the main image and index i is the image for layer i - 1. It is null until the
        /// first render, and each render starts a new list.
        /// </summary>
        public List<Bitmap> bmpaResult;
        /// <summary>
        /// Public entry point. The flags are set before _Render, and _isRendering is reset in the
        /// finally block, so a later render can start.
        /// </summary>
        public void Render()
        {
            // Reentry guard: a second Render call while one is running returns at once and leaves
            // the current results untouched. A new render clears an earlier stop request, and a
            // layer that throws still ends the render.
            if (_isRendering == true) return;
            _isRendering = true;
            _bEndRender = false;
            try { _Render(); }
            finally { _isRendering = false; }
        }
        /// <summary>
        /// Steps in order: seed rng, check the size, create the images, Prepare all layers, run the
        /// pixel pass, dispose the Graphics objects, Dismiss the layers and write the timing
        /// report, then run the EachLayerAlone sub-render. That sub-render calls this method
        /// directly on a new Core and does not go through Render's flags.
        /// </summary>
        private void _Render()
        {
            Debug.Log(DebugLevel.Detailed, "Core.Render", Debug.DebugInfo.Start);
            // Random mode stores the drawn seed through iCoreSeed's setter, which also builds rng,
            // so the seed used can be read back after the render.
            if (bCoreSeedRandom == true) iCoreSeed = Utility.MillisecondsSinceStartOfYearToInt();
            else rng = new Random(iCoreSeed);

            // Per-render state is replaced here. sbError is the only message buffer kept from
            // earlier renders.
            oaWatch = new List<Stopwatch>();
            sbDebugInfo = new StringBuilder();
            bmpaResult = new List<Bitmap>();

            Bitmap bmp;
            int iCurrentLayer = 0;
            // Integer division: a width or height smaller than the scale gives a zero-sized image.
            // In that case, or for a negative size, nothing is added to bmpaResult.
            if ((_iWidth / _iGenerateScale <= 0) || (_iHeight / _iGenerateScale <= 0))
            {
                sbError.Append("Result would have no pixels. Width and/or Height is zero.");
                Debug.Log(DebugLevel.Error, "Core.Render", Debug.DebugInfo.Error, "Result would have no pixels. Width and/or Height is zero.");
                return;
            }
            else if (oaLayer.Count == 0)
            {
                sbError.Append("No layers to generate.  Nothing to do.");
                Debug.Log(DebugLevel.Error, "Core.Render", Debug.DebugInfo.Error, "No layers to generate.  Nothing to do.");
                // With no layers the render still leaves one unpainted bitmap of the scaled size,
                // so Save has a main image to write.
                bmp = new Bitmap(_iWidth / _iGenerateScale, _iHeight / _iGenerateScale);
                bmpaResult.Add(bmp);
                return;
            }
            else
            {
                // DelegatesCheck runs on every layer before any image is created or any layer is
                // prepared.
                foreach (Layer oLayer in oaLayer)
                {
                    oLayer.DelegatesCheck();
                }




                // Fallback palette; the added colours stay in colaOverlay after the render.
                if (colaOverlay.Count == 0)
                {
                    Debug.Log(DebugLevel.Error, "Core.Render", Debug.DebugInfo.Error, "No colors provided.");
                    colaOverlay.Add(Color.White);
                    colaOverlay.Add(Color.Black);
                }

                bmpaResult = new List<Bitmap>();
                List<Graphics> gaResult = new List<Graphics>();
                Debug.Log(DebugLevel.Detailed, "Core.Render", "Image Size: H:" + (_iWidth / _iGenerateScale) + " W:" + (_iHeight / _iGenerateScale));

                // The main image is always index 0. Clearing it to transparent keeps pixels that
                // are skipped for transparency see-through.
                bmp = new Bitmap(_iWidth / _iGenerateScale, _iHeight / _iGenerateScale);
                bmpaResult.Add(bmp);
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.Transparent);
                gaResult.Add(g);

                // Example with three layers: EachLayer creates images 1 and 2 for layers 0 and 1,
                // while EachLayerAlone creates images 1 to 3 for all three.
                if ((enumLayerDraw == LayerDraw.EachLayer) || (enumLayerDraw == LayerDraw.EachLayerAlone))
                {
                    Debug.Log(DebugLevel.Detailed, "Core.Render", "LayerDraw.(EachLayer|EachLayerAlone), Preparing to save every layer as seporate image.");
                    foreach (Layer oLayer in oaLayer)
                    {
                        if (bEndRender == true)
                        {
                            break;
                        }
                        iCurrentLayer++;
                        // In EachLayer mode the last layer gets no image, because the stack after
                        // it is the main image.
                        if (iCurrentLayer == oaLayer.Count)
                        {
                            if (enumLayerDraw == LayerDraw.EachLayer)
                                continue;
                        }

                        bmp = new Bitmap(_iWidth / _iGenerateScale, _iHeight / _iGenerateScale);
                        bmpaResult.Add(bmp);
                        g = Graphics.FromImage(bmp);
                        g.Clear(Color.Transparent);
                        gaResult.Add(g);
                    }
                }

                Debug.Log(DebugLevel.Detailed, "Core.Render", "Prepare layers");
                iCurrentLayer = 0;
                // Every layer is prepared before the first pixel is sampled.
                foreach (Layer oLayer in oaLayer)
                {
                    if (bDebugInfo == true)
                    {
                        oaWatch.Add(new Stopwatch());
                        oaWatch[iCurrentLayer].Start();
                    }
                    oLayer.Prepare();
                    if (bDebugInfo == true)
                    {
                        oaWatch[iCurrentLayer].Stop();
                    }
                    iCurrentLayer++;
                }
                int yMathScale = 0;
                int xMathScale = 0;


                Debug.Log(DebugLevel.Detailed, "Core.Render", "Render all points");
                // The loops walk the full unscaled size and skip unsampled coordinates. Layers see
                // the unscaled xx and yy in the RenderPoint, while painting uses the scaled pixel.
                for (int yy = 0; yy < _iHeight; yy++)
                {
                    if (bEndRender == true)
                    {
                        break;
                    }

                    yMathScale = yy / _iGenerateScale;
                    // The left side is yy % scale. With scale 3, yy = 4 leaves 1 and is skipped;
                    // yy = 6 leaves 0 and becomes pixel row 2.
                    if (yy - (yMathScale * _iGenerateScale) > 0)
                    {
                        continue;
                    }
                    for (int xx = 0; xx < _iWidth; xx++)
                    {
                        if (bEndRender == true)
                        {
                            break;
                        }
                        xMathScale = xx / _iGenerateScale;
                        if (xx - (xMathScale * _iGenerateScale) > 0)
                        {
                            continue;
                        }
                        // One RenderPoint carries the value from layer to layer for this
                        // coordinate.
                        RenderPoint rp = new RenderPoint(xx, yy);
                        iCurrentLayer = 0;
                        // With Width 256, horizontal mirroring keeps xx from 0 to 128. Those are
                        // the only sampled columns; the painted copies fill the other half.
                        if (((enumMirror == MirrorType.MirrorHorizonal) || (enumMirror == MirrorType.MirrorBoth))
                            && (xx > _iWidth / 2))
                            continue;
                        if (((enumMirror == MirrorType.MirrorVertical) || (enumMirror == MirrorType.MirrorBoth))
                            && (yy > _iHeight / 2))
                            continue;

                        foreach (Layer oLayer in oaLayer)
                        {
                            if (bEndRender == true)
                            {
                                break;
                            }

                            // A fresh point per layer makes each layer image show that layer
                            // alone, not the stack.
                            if (enumLayerDraw == LayerDraw.EachLayerAlone)
                                rp = new RenderPoint(xx, yy);
                            // The stopwatch index matches the layer index because iCurrentLayer
                            // was reset to 0 for this pixel.
                            if (bDebugInfo == true)
                                oaWatch[iCurrentLayer].Start();

                            oLayer.Render(rp);

                            if (bDebugInfo == true)
                                oaWatch[iCurrentLayer].Stop();


                            // After the increment, iCurrentLayer is the index in gaResult of this
                            // layer's image.
                            iCurrentLayer++;

                            if ((enumLayerDraw == LayerDraw.EachLayer) || (enumLayerDraw == LayerDraw.EachLayerAlone))
                            {
                                // Example, EachLayer with three layers: gaResult holds 3 entries,
                                // and the third layer yields index 3, which has no image, so
                                // painting is skipped.
                                if (iCurrentLayer == gaResult.Count)
                                    continue;

                                    // A transparent result leaves this layer's pixel as cleared.
                                    // Later layers still run for the same point.
                                    if (rp.isTransparent == true)
                                        continue;
                                // The colour comes from this layer's value, not the final one.
                                brush = new SolidBrush(Utility.PickColor(colaOverlay, rp.iValue, iTransparentDown, iSolidUp, bMixColorsBackward));
                                gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.Normal));
                                if ((enumMirror == MirrorType.MirrorHorizonal) || (enumMirror == MirrorType.MirrorBoth))
                                    gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorHorizonal));
                                if ((enumMirror == MirrorType.MirrorVertical) || (enumMirror == MirrorType.MirrorBoth))
                                    gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorVertical));
                                if (enumMirror == MirrorType.MirrorBoth)
                                    gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorBoth));
                                brush.Dispose();
                            }
                        }
                            // The main image uses the point as the last layer left it; a
                            // transparent result leaves that pixel transparent.
                            if (rp.isTransparent == true)
                                continue;
                        // In EachLayerAlone mode the main image is not painted here, because the
                        // sub-render replaces it.
                        if (enumLayerDraw == LayerDraw.EachLayerAlone)
                            continue;
                        iCurrentLayer = 0;

                        brush = new SolidBrush(Utility.PickColor(colaOverlay, rp.iValue, iTransparentDown, iSolidUp, bMixColorsBackward));
                        gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.Normal));
                        if ((enumMirror == MirrorType.MirrorHorizonal) || (enumMirror == MirrorType.MirrorBoth))
                            gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorHorizonal));
                        if ((enumMirror == MirrorType.MirrorVertical) || (enumMirror == MirrorType.MirrorBoth))
                            gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorVertical));
                        if (enumMirror == MirrorType.MirrorBoth)
                            gaResult[iCurrentLayer].FillRectangle(brush, BrushPixel(xMathScale, yMathScale, MirrorType.MirrorBoth));
                        brush.Dispose();
                    }
                    // Reached once per sampled row, also when a stop broke the pixel loop for that
                    // row.
                    if (CallBack != null)
                        CallBack(yy);
                }

                // The Graphics objects are disposed here; the bitmaps they drew on stay in
                // bmpaResult.
                foreach (Graphics gResult in gaResult)
                    gResult.Dispose();
                Debug.Log(DebugLevel.Detailed, "Core.Render", "Dismiss layers");
                // The total is the sum of the per-layer stopwatches, not the wall time of the
                // render.
                TimeSpan oTotalWatchSpan = new TimeSpan();
                iCurrentLayer = 0;
                // Dismiss runs for every layer, also after a stop request.
                foreach (Layer oLayer in oaLayer)
                {
                    if (bDebugInfo == true)
                        oaWatch[iCurrentLayer].Start();
                    oLayer.Dismiss();
                    if (bDebugInfo == true)
                    {
                        oaWatch[iCurrentLayer].Stop();
                        // Each report line holds the layer index, the milliseconds padded to 8
                        // characters, the seconds with three decimals, and the layer's type name.
                        // For example, 1234 ms is written as "    1234ms    1.234s ".
                        sbDebugInfo.Append(Environment.NewLine);
                        sbDebugInfo.Append("Layer ");
                        sbDebugInfo.Append(iCurrentLayer);
                        sbDebugInfo.Append(":\t");
                        sbDebugInfo.Append(string.Format("{0,8}", oaWatch[iCurrentLayer].ElapsedMilliseconds));
                        sbDebugInfo.Append("ms ");
                        sbDebugInfo.Append(string.Format("{0,8:0.000}", oaWatch[iCurrentLayer].Elapsed.TotalSeconds));
                        sbDebugInfo.Append("s ");
                        sbDebugInfo.Append(oLayer.GetType().Name);
                        oTotalWatchSpan = oTotalWatchSpan.Add(oaWatch[iCurrentLayer].Elapsed);
                        // This is an exact type match; a Layer_MultiLayer appends its own timing
                        // text after its line.
                        if (oLayer.GetType() == typeof(Layer_MultiLayer))
                        {
                            sbDebugInfo.Append(((Layer_MultiLayer)oLayer).sbDebugInfo.ToString());
                        }
                    }
                    iCurrentLayer++;
                }
                if (bDebugInfo == true)
                {
                    sbDebugInfo.Append(Environment.NewLine);
                    sbDebugInfo.Append("Total:\t");
                    // The cast truncates the total to whole milliseconds.
                    sbDebugInfo.Append(string.Format("{0,8}", (int)oTotalWatchSpan.TotalMilliseconds));
                    sbDebugInfo.Append("ms ");
                    sbDebugInfo.Append(string.Format("{0,8:0.000}", oTotalWatchSpan.TotalSeconds));
                    sbDebugInfo.Append("s ");
                }
                // The main image is rebuilt by a second Core in FinalResult mode, because the pass
                // above rendered each layer on its own.
                if (enumLayerDraw == LayerDraw.EachLayerAlone)
                {
                    Debug.Log(DebugLevel.Detailed, "Core.Render", "LayerDraw.EachLayerAlone, SubCore start");
                    // The sub-core shares the same oaLayer and colaOverlay lists, so every layer
                    // runs Prepare, Render and Dismiss a second time. Its bDebugInfo stays false,
                    // so it records no timing. Because rng is static, the sub-render reseeds it:
                    // the same iCoreSeed when bCoreSeedRandom is off, a new seed when it is on.
                    Core oSubCore = new Core();
                    oSubCore.CallBack = CallBack;
                    oSubCore.colaOverlay = colaOverlay;
                    oSubCore.enumLayerDraw = LayerDraw.FinalResult;
                    oSubCore.enumMirror = enumMirror;
                    oSubCore.bMixColorsBackward = bMixColorsBackward;
                    oSubCore._iGenerateScale = _iGenerateScale;
                    oSubCore._iHeight = _iHeight;
                    oSubCore.iSolidUp = iSolidUp;
                    oSubCore.iTransparentDown = iTransparentDown;
                    oSubCore._iWidth = _iWidth;
                    oSubCore.oaLayer = oaLayer;
                    oSubCore._Render();
                    // Disposes the unpainted main image before it is replaced by the sub-core's
                    // result.
                    bmpaResult[0].Dispose();
                    bmpaResult[0] = oSubCore.bmpaResult[0];
                }
                Debug.Log(DebugLevel.Detailed, "Core.Render", Debug.DebugInfo.Finish);
            }
        }

        /// <summary>
        /// Returns a 1×1 rectangle at the scaled pixel after Utility.MirrorCalc moves it within the
        /// scaled image size for the given mirror type. Normal is also passed to MirrorCalc.
        /// </summary>
        private Rectangle BrushPixel(int _iX, int _iY, MirrorType _oMirror)
        {
            Utility.MirrorCalc(_oMirror, _iWidth / _iGenerateScale, _iHeight / _iGenerateScale, ref _iX, ref _iY);
            return new Rectangle(_iX, _iY, 1, 1);
        }
        /// <summary>
        /// Call after Render, since bmpaResult is created there. Example with base "out" and
        /// ImageFormat.Png: out_MAIN.png, then out_L1.png and out_L2.png for the layer images. The
        /// extension is the format's ToString in lower case.
        /// </summary>
        public void Save(String sBaseFileName, ImageFormat eImageFormat)
        {
            Debug.Log(DebugLevel.Detailed, "Core.Save", Debug.DebugInfo.Start);
            string sExtension = "." + eImageFormat.ToString().ToLower();
            for (int ii = 0; ii < bmpaResult.Count; ii++)
            {
                string sSaveFilename;
                if (ii == 0)
                    sSaveFilename = sBaseFileName + "_MAIN" + sExtension;
                else 
                    sSaveFilename = sBaseFileName + "_L" + ii + sExtension;

                Debug.Log(DebugLevel.Detailed, "Core.Save", "Filename: " + sSaveFilename);
                bmpaResult[ii].Save(sSaveFilename, eImageFormat);
            }
            Debug.Log(DebugLevel.Detailed, "Core.Save", Debug.DebugInfo.Finish);
        }
        /// <summary>
        /// Invalid JSON is logged and raised again as a plain Exception, which drops the parser's
        /// own message.
        /// </summary>
        public void Load(string sJSON)
        {
            Newtonsoft.Json.Linq.JObject jo;
            try
            {
                jo = Newtonsoft.Json.Linq.JObject.Parse(sJSON);
            }
            catch
            {
                Debug.Log(DebugLevel.Error, "Core.Load", Debug.DebugInfo.Error, "A JSON provided to NoiseWalker.Core was not reconized as correctly formated JSON.");
                throw new Exception("A JSON provided to NoiseWalker.Core was not reconized as correctly formated JSON.");
            }
            Load(jo);
        }
        /// <summary>
        /// Each setting is looked up under a list of alias names separated by "|". An empty result
        /// counts as absent and keeps the current value, so loading onto a used Core only changes
        /// the keys present.
        /// </summary>
        public void Load(Newtonsoft.Json.Linq.JObject oJObject)
        {
            Debug.Log(DebugLevel.Detailed, "Core.Load", Debug.DebugInfo.Start);
            string sRead = string.Empty;

            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "Debug");
            if (sRead.Length > 0) bDebugInfo = Utility.GetObjectBooleanValue(sRead);
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "bMixColorsBackward|Wicked");
            if (sRead.Length > 0) bMixColorsBackward = Utility.GetObjectBooleanValue(sRead);

            // RandomSeed is in both alias lists, so that one key can set both static flags, which
            // affects every Core. The rng built here is replaced again at the start of each
            // render.
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "CoreSeedRandom|CoreSeed|RandomSeed");
            if (sRead.Length > 0) bCoreSeedRandom = Utility.GetObjectBooleanValue(sRead);
            if (bCoreSeedRandom == true) rng = new Random(Utility.MillisecondsSinceStartOfYearToInt());
            else rng = new Random();


            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "LayerSeedRandom|LayerSeed|RandomSeed");
            if (sRead.Length > 0) bLayerSeedRandom = Utility.GetObjectBooleanValue(sRead);

            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "iGenerateScale|scale|Scale");
            // The scale goes through its property, which ignores zero and negative values. Size is
            // written to the backing fields; Render reports a size of zero or less as an error.
            if (sRead.Length > 0) iGenerateScale = Utility.GetObjectIntValue(sRead);
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "iWidth|width|x");
            if (sRead.Length > 0) _iWidth = Utility.GetObjectIntValue(sRead);
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeight|height|y");
            if (sRead.Length > 0) _iHeight = Utility.GetObjectIntValue(sRead);

            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "iTransparentDown");
            // The thresholds are read as bytes.
            if (sRead.Length > 0) iTransparentDown = Utility.GetObjectByteValue(sRead);
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "iSolidUp");
            if (sRead.Length > 0) iSolidUp = Utility.GetObjectByteValue(sRead);

            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "colaOverlay|color");
            if (sRead.Length > 0)
            {
                colaOverlay.Clear();
                // The colour setting arrives as text. Wrapping it as {"color": …} and parsing
                // turns it back into a token whose children are the entries.
                sRead = "{ \"color\":" + sRead + "}";
                Newtonsoft.Json.Linq.JObject oJObjectOverlay = Newtonsoft.Json.Linq.JObject.Parse(sRead);
                foreach (JToken token in oJObjectOverlay["color"].Children())
                {
                    sRead = token.ToString();
                    // Entries starting with "#" or "RGB(" go to ColorAki.FromString. "rng" or
                    // "random", in any case, replaces the whole list with four random colours,
                    // dropping earlier entries and skipping later ones. Any other entry is read as
                    // a colour name.
                    if ((sRead.StartsWith("#") == true) || (sRead.StartsWith("RGB(") == true))
                        colaOverlay.Add(ColorAki.FromString(sRead));
                    else
                    {
                        if ((sRead.ToLower() == "rng") || (sRead.ToLower() == "random"))
                        {
                            colaOverlay = Utility.PickRandomColors(4, true);
                            break;
                        }
                        colaOverlay.Add(Color.FromName(sRead));
                    }
                }
            }

            // Matching ignores case, and an unknown value keeps the current mode. The short forms
            // match what ExportSettings writes.
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "enumMirror|mirror|Mirror");
            if (sRead.Length != 0)
            {
                switch (sRead.ToLower())
                {
                    case "normal":
                        enumMirror = MirrorType.Normal;
                        break;
                    case "both":
                    case "mirrorboth":
                        enumMirror = MirrorType.MirrorBoth;
                        break;
                    case "horizonal":
                    case "mirrorhorizonal":
                        enumMirror = MirrorType.MirrorHorizonal;
                        break;
                    case "vertical":
                    case "mirrorvertical":
                        enumMirror = MirrorType.MirrorVertical;
                        break;
                }
            }

            // Same rules as the mirror setting: case-insensitive aliases, and unknown values
            // change nothing.
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "enumLayerDraw|enumlayerdraw|saveFrequency|savefrequency");
            if (sRead.Length != 0)
            {
                switch (sRead.ToLower())
                {
                    case "eachlayer":
                    case "sum":
                    case "eachsum":
                        enumLayerDraw = LayerDraw.EachLayer;
                        break;
                    case "eachlayeralone":
                    case "eachsolo":
                    case "eachalone":
                        enumLayerDraw = LayerDraw.EachLayerAlone;
                        break;
                    case "finalresult":
                    case "final":
                    case "one":
                        enumLayerDraw = LayerDraw.FinalResult;
                        break;
                }
            }
            // A Layers value replaces the whole layer list. Without it, the existing layers stay.
            sRead = Utility.JSONGetFirstAvailableSetting(oJObject, "oaLayers|Layers");
            if (sRead.Length > 0)
            {
                sRead = "{ \"Layers\":" + sRead + "}";
                oJObject = Newtonsoft.Json.Linq.JObject.Parse(sRead);
                oaLayer = LayersFromJSON(oJObject);
            }
            else
            {
                Debug.Log(DebugLevel.Error, "Core.Load", Debug.DebugInfo.Error, "No layers provided by JSON.");
            }
            Debug.Log(DebugLevel.Detailed, "Core.Load", Debug.DebugInfo.Finish);
        }
        /// <summary>
        /// Each value is written under a name Load accepts, so the object can be fed back into
        /// Load, as Clone does. iCoreSeed, CallBack and the render output are not written. The byte
        /// thresholds are written as ints.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ExportSettings()
        {
            Debug.Log(DebugLevel.Detailed, "Core.ExportSettings", Debug.DebugInfo.Start);
            Newtonsoft.Json.Linq.JObject oJObject = new Newtonsoft.Json.Linq.JObject();
            oJObject.Add("Debug", bDebugInfo);
            oJObject.Add("bMixColorsBackward", bMixColorsBackward);
            oJObject.Add("CoreSeedRandom", bCoreSeedRandom);
            oJObject.Add("LayerSeedRandom", bLayerSeedRandom);
            oJObject.Add("iGenerateScale", _iGenerateScale);
            oJObject.Add("iWidth", _iWidth);
            oJObject.Add("iHeight", _iHeight);
            oJObject.Add("iTransparentDown", (int)iTransparentDown);
            oJObject.Add("iSolidUp", (int)iSolidUp);

            JArray jaOverlayColors = new JArray();
            foreach (Color oColor in colaOverlay)
            {
                // Named colours are written by name. All others are written as "#" hash strings,
                // which Load sends to ColorAki.FromString.
                if (oColor.IsNamedColor == true)
                    jaOverlayColors.Add(oColor.Name);
                else
                    jaOverlayColors.Add(ColorAki.ToString(oColor, ColorAki.ToStringFormat.HTMLHash));
            }
            oJObject.Add("colaOverlay", jaOverlayColors);
            switch (enumMirror)
            {
                case MirrorType.Normal:
                    oJObject.Add("Mirror", "normal");
                    break;
                case MirrorType.MirrorBoth:
                    oJObject.Add("Mirror", "both");
                    break;
                case MirrorType.MirrorHorizonal:
                    oJObject.Add("Mirror", "horizonal");
                    break;
                case MirrorType.MirrorVertical:
                    oJObject.Add("Mirror", "vertical");
                    break;
            }
            switch (enumLayerDraw)
            {
                case LayerDraw.EachLayer:
                    oJObject.Add("enumLayerDraw", "eachlayer");
                    break;
                case LayerDraw.EachLayerAlone:
                    oJObject.Add("enumLayerDraw", "eachlayeralone");
                    break;
                case LayerDraw.FinalResult:
                    oJObject.Add("enumLayerDraw", "finalresult");
                    break;
            }

            // Layers are exported in list order, which is also their render order after loading.
            JArray oaLayers = new JArray();
            foreach (Layer oLayer in oaLayer)
                oaLayers.Add(ExportLayer(oLayer));
            oJObject.Add("Layers", oaLayers);
            Debug.Log(DebugLevel.Detailed, "Core.ExportSettings", Debug.DebugInfo.Finish);
            return oJObject;
        }
        /// <summary>
        /// One layer's settings with the shared filter fields that LayersFromJSON reads back.
        /// Layer_MultiLayer exports its children through this too.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject ExportLayer(Layer oLayer)
        {
            // Starts from the layer's own ExportSetting and adds the shared fields. An enumAllows
            // value outside the three cases adds no key, and a Filter value outside the listed
            // cases throws.
            Newtonsoft.Json.Linq.JObject oJOLayer = oLayer.ExportSetting();
            switch (oLayer.enumAllows)
            {
                case Layer.FilterAllows.Any:
                    oJOLayer.Add("enumAllows", "any");
                    break;
                case Layer.FilterAllows.Darken:
                    oJOLayer.Add("enumAllows", "darken");
                    break;
                case Layer.FilterAllows.Lighten:
                    oJOLayer.Add("enumAllows", "lighten");
                    break;
            }

            switch (oLayer.enumFilter)
            {
                case Layer.Filter.Difference:
                    oJOLayer.Add("enumFilter", "difference");
                    break;
                case Layer.Filter.DifferenceNegitive:
                    oJOLayer.Add("enumFilter", "differencenegitive");
                    break;
                case Layer.Filter.Multiply:
                    oJOLayer.Add("enumFilter", "multiply");
                    break;
                case Layer.Filter.MultiplyPlusPrev:
                    oJOLayer.Add("enumFilter", "multiplyplusprev");
                    break;
                case Layer.Filter.MultiplyPlusPrevThenSqrt:
                    oJOLayer.Add("enumFilter", "multiplyplusprevthensqrt");
                    break;
                case Layer.Filter.MultiplyPlusSelf:
                    oJOLayer.Add("enumFilter", "multiplyplusself");
                    break;
                case Layer.Filter.MultiplyPlusSelfThenSqrt:
                    oJOLayer.Add("enumFilter", "multiplyplusselfthensqrt");
                    break;
                case Layer.Filter.MultiplyThenSqrt:
                    oJOLayer.Add("enumFilter", "multiplythensqrt");
                    break;
                case Layer.Filter.Opaque:
                    oJOLayer.Add("enumFilter", "opaque");
                    break;
                case Layer.Filter.Sum:
                    oJOLayer.Add("enumFilter", "sum");
                    break;
                case Layer.Filter.FilterByJSON:
                    oJOLayer.Add("enumFilter", "filterbyjson");
                    break;
                default:
                    throw new Exception("Core.ExportSettings doesn't reconize a provided Filter.");
            }
            // The filter object is written only when the filter uses it.
            if (oLayer.enumFilter == Layer.Filter.FilterByJSON)
                oJOLayer.Add("FilterByJSON", oLayer.oJOFilterByJSON);

            oJOLayer.Add("iCapLayerDeviation", (int)oLayer.iCapLayerDeviation);

            return oJOLayer;
        }
        /// <summary>
        /// Expects a "Layers" array whose entries are objects, and builds one layer per entry in
        /// array order. Load always wraps its value under that key before calling this.
        /// </summary>
        public static List<Layer> LayersFromJSON(Newtonsoft.Json.Linq.JObject oJObject)
        {
            Debug.Log(DebugLevel.Detailed, "Core.LayersFromJSON", Debug.DebugInfo.Start);
            List<Layer> oaLayers = new List<Layer>();
            string sRead = string.Empty;
            for (int ii = 0; ii < ((Newtonsoft.Json.Linq.JArray)oJObject["Layers"]).Count; ii++)
            {
                Layer oLayer;
                string sName = Utility.JSONGetFirstAvailableSetting(
                    (Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii],
                    "name|Name|Layer|layer");
                Debug.Log(DebugLevel.Detailed, "Core.LayersFromJSON", "Read Layer type: " + sName);
                // Layer.GetLayerByName picks the layer class from the name. ReadSetting then reads
                // the layer-specific keys, and the shared keys below are applied after it, so they
                // take precedence for these fields.
                oLayer = Layer.GetLayerByName(sName);
                oLayer.ReadSetting((Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii]);

                sRead = Utility.JSONGetFirstAvailableSetting(
                    (Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii],
                    "enumAllows|Allows|allows");
                // An unknown Allows value is logged and the layer keeps its default.
                if (sRead.Length > 0)
                {
                    switch (sRead.ToLower())
                    {
                        case "any":
                            oLayer.enumAllows = Layer.FilterAllows.Any;
                            break;
                        case "darken":
                        case "dark":
                            oLayer.enumAllows = Layer.FilterAllows.Darken;
                            break;
                        case "lighten":
                        case "light":
                            oLayer.enumAllows = Layer.FilterAllows.Lighten;
                            break;
                        default:
                            Debug.Log(DebugLevel.Error, "Core.LayersFromJSON", "Layer Filter Allows specified, but not reconized: " + sRead);
                            break;
                    }
                }

                sRead = Utility.JSONGetFirstAvailableSetting(
                    (Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii],
                    "enumFilter|Filter|filter");
                // An unknown Filter value throws, which stops the whole list from loading.
                if (sRead.Length > 0)
                {
                    switch (sRead.ToLower())
                    {
                        case "multiply":
                            oLayer.enumFilter = Layer.Filter.Multiply;
                            break;
                        case "multiplyplusprev":
                            oLayer.enumFilter = Layer.Filter.MultiplyPlusPrev;
                            break;
                        case "multiplyplusprevthensqrt":
                            oLayer.enumFilter = Layer.Filter.MultiplyPlusPrevThenSqrt;
                            break;
                        case "multiplyplusself":
                            oLayer.enumFilter = Layer.Filter.MultiplyPlusSelf;
                            break;
                        case "multiplyplusselfthensqrt":
                            oLayer.enumFilter = Layer.Filter.MultiplyPlusSelfThenSqrt;
                            break;
                        case "multiplythensqrt":
                            oLayer.enumFilter = Layer.Filter.MultiplyThenSqrt;
                            break;
                        case "opaque":
                        case "normal":
                        case "solid":
                            oLayer.enumFilter = Layer.Filter.Opaque;
                            break;
                        case "sum":
                        case "total":
                            oLayer.enumFilter = Layer.Filter.Sum;
                            break;
                        case "difference":
                            oLayer.enumFilter = Layer.Filter.Difference;
                            break;
                        case "differencenegitive":
                        case "-difference":
                        case "otherdifference":
                            oLayer.enumFilter = Layer.Filter.DifferenceNegitive;
                            break;
                        case "filterbyjson":
                            oLayer.enumFilter = Layer.Filter.FilterByJSON;
                            break;
                        default:
                            Debug.Log(DebugLevel.Error, "Core.LayersFromJSON", "Layer Filter specified, but not reconized: " + sRead);
                            throw new Exception("Core.LayersFromJSON: Layer Filter specified, but not reconized: " + sRead);
                    }
                }
                sRead = Utility.JSONGetFirstAvailableSetting(
                    (Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii],
                    "FilterByJSON");
                // FilterByJSON is read whenever present, even if the filter chosen is a different
                // one.
                if (sRead.Length > 0)
                    oLayer.oJOFilterByJSON = JSONAki.JSONParseJObject(sRead);

                sRead = Utility.JSONGetFirstAvailableSetting(
                    (Newtonsoft.Json.Linq.JObject)oJObject["Layers"][ii],
                    "iCapLayerDeviation|MaxDeviation|maxdeviation");
                // Read as a byte.
                if (sRead.Length > 0)
                    oLayer.iCapLayerDeviation = Utility.GetObjectByteValue(sRead);
                oaLayers.Add(oLayer);
            }
            Debug.Log(DebugLevel.Detailed, "Core.LayersFromJSON", Debug.DebugInfo.Finish);
            return oaLayers;
        }
        /// <summary>
        /// Copies through ExportSettings and Load, so only exported settings carry over. The layers
        /// are rebuilt as new objects, and CallBack, bmpaResult and the debug text are not copied.
        /// Loading also resets the shared static rng and seed flags to the same values.
        /// </summary>
        public Core Clone()
        {
            Core oCore = new Core();
            oCore.Load(ExportSettings());
            return oCore;
        }
    }
}
