/*
 * Turns 3D simplex noise into a value per point. It samples X and Y from the point, each shifted
 * by an offset and divided by a scale, and uses a fixed Z taken from iZ / iScaleZ. The sample is
 * scaled by iHeightTimes, shifted by iHeightPlus, then squeezed into the iMin..iMax span. Prepare
 * must run before Render, because it computes the scaled Z and the span factor and sets the noise
 * seed. ReadSetting fills the settings from JSON, including an optional list of step functions.
 * AnimationFrameStep applies that list each frame, changing the named settings before the next
 * render.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using UtilityAki;

namespace NoiseWalker
{
    public class Layer_Simplex : Layer
    {
        private const byte iDefault_iHeightTimes = 127;
        private const byte iDefault_iHeightPlus = 127;
        private const float iDefault_iScaleXY = 32;
        private const int iDefault_iScaleZ = 32;
        private const int iDefault_iMax = 255;

        /// <summary>
        /// Z coordinate passed to the noise for every point. It is computed in Prepare, so changes
        /// to iZ or iScaleZ only take effect after Prepare runs again.
        /// </summary>
        float _iZScaled = 0;
        /// <summary>
        /// (iMax − iMin) / 255, computed in Prepare. The default of 1 matches iMin 0 and iMax 255
        /// and leaves values unchanged.
        /// </summary>
        double dMinMaxSpace = 1;

        float _iScaleX;
        float _iScaleY;
        float _iScaleZ;
        int _iSeed;

        /// <summary>
        /// Every seed change goes through the iSeed setter so that this generator is reseeded as
        /// well.
        /// </summary>
        SimplexNoise.Noise oNoise = new SimplexNoise.Noise();

        //Settings
        [Category("Simplex")]
        public byte iHeightTimes { get { return _iHeightTimes; } set { _iHeightTimes = value; } }
        byte _iHeightTimes;
        [Category("Simplex")]
        public byte iHeightPlus { get { return _iHeightPlus; } set { _iHeightPlus = value; } }
        byte _iHeightPlus;
        [Description("Shifts the noise in the X axis.")]
        [Category("Simplex")]
        public int iOffsetX { get { return _iOffsetX; } set { _iOffsetX = value; } }
        int _iOffsetX;
        [Category("Simplex")]
        [Description("Shifts the noise in the Y axis.")]
        public int iOffsetY { get { return _iOffsetY; } set { _iOffsetY = value; } }
        int _iOffsetY;
        [Description("How stretched out the noise is in the X axis.")]
        [Category("Simplex")] 
        public float iScaleX
        {
            get
            {
                return this._iScaleX;
            }
            set
            {
                // Zero is ignored and negatives are made positive, so the divisions in Render
                // never use zero and the noise is never mirrored.
                if (value == 0) return;
                this._iScaleX = System.Math.Abs(value);
            }
        }
        [Description("How stretched out the noise is in the Y axis.")]
        [Category("Simplex")]
        public float iScaleY {
            get
            {
                return this._iScaleY;
            }
            set
            {
                if (value == 0) return;
                _iScaleY = System.Math.Abs(value);
            }
        }
        [Description("How stretched out the noise is in the Z axis. As the Z axis has only a slice seen of it, this mostly only changes how quickly Z moves though the image as it changes.")]
        [Category("Simplex")]
        public float iScaleZ {
            get
            {
                return this._iScaleZ;
            }
            set
            {
                if (value == 0) return;
                _iScaleZ = Math.Abs(value);
            }
        }
        [Description("Where the Z axis sits at thoughout the render.")]
        [Category("Simplex")]
        public int iZ { get { return _iZ; } set { _iZ = value; } }
        int _iZ;
        public int iMax { get { return _iMax; } set { _iMax = value; } }
        int _iMax;
        public int iMin { get { return _iMin; } set { _iMin = value; } }
        int _iMin;
        [Category("Simplex")]
        public int iSeed
        {
            get
            {
                return this._iSeed;
            }
            set
            {
                _iSeed = value;
                // Reseeds the generator at once, so assigning iSeed to itself still calls SetSeed
                // with the current value.
                oNoise.SetSeed(value);
            }
        }
        /// <summary>
        /// iMin, the offsets, iZ and the seed start at 0. With the default heights the first render
        /// spans about 0 to 254.
        /// </summary>
        public Layer_Simplex()
        {
            deleRender = new DelegateRender(Render);

            iHeightTimes = iDefault_iHeightTimes;
            iHeightPlus = iDefault_iHeightPlus;
            this.iScaleX = iDefault_iScaleXY;
            this.iScaleY = iDefault_iScaleXY;
            iScaleZ = iDefault_iScaleZ;
            iMax = iDefault_iMax;
        }
        public override void ReadSetting(JObject oJObject)
        {
            string sTmp = string.Empty;

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iHeightTimes|HeightTimes");
            if (sTmp.Length > 0)
                iHeightTimes = NoiseWalker.Utility.GetObjectByteValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iHeightPlus|HeightPlus");
            if (sTmp.Length > 0)
                iHeightPlus = NoiseWalker.Utility.GetObjectByteValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iOffsetX|OffsetX");
            if (sTmp.Length > 0)
                iOffsetX = NoiseWalker.Utility.GetObjectIntValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iOffsetY|OffsetY");
            if (sTmp.Length > 0)
                iOffsetY = NoiseWalker.Utility.GetObjectIntValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleX|ScaleX");
            if (sTmp.Length > 0)
                iScaleX = (float)GetObject.DoubleValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleY|ScaleY");
            if (sTmp.Length > 0)
                iScaleY = (float)GetObject.DoubleValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleZ|ScaleZ");
            if (sTmp.Length > 0)
                iScaleZ = (float)GetObject.DoubleValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iZ|Z");
            if (sTmp.Length > 0)
                iZ = NoiseWalker.Utility.GetObjectIntValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMax|Max");
            // The bounds are read through Setting_WallWordsToValue instead of a plain number
            // conversion.
            if (sTmp.Length > 0)
                iMax = NoiseWalker.Utility.Setting_WallWordsToValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMin|Min");
            if (sTmp.Length > 0)
                iMin = NoiseWalker.Utility.Setting_WallWordsToValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iSeed|Seed");
            if (sTmp.Length > 0)
                iSeed = NoiseWalker.Utility.GetObjectIntValue(sTmp);
            // A seed of 0, whether missing from the settings or given as 0, is replaced. A random
            // seed wins if layer seeds are random; otherwise the core seed is used when core seeds
            // are random.
            if (iSeed == 0)
            {
                if (Core.bLayerSeedRandom)
                    this.iSeed = Core.rng.Next(0, int.MaxValue);
                else if (Core.bCoreSeedRandom)
                    iSeed = Core.iCoreSeed;
            }
            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "StepFunction");
            if (sTmp.Length > 0)
            {
                JArray oJArray = JSONAki.JSONParseJArray(sTmp);
                // The step list is stored on the base layer and is consumed by AnimationFrameStep.
                oaStepFunction = StepFunction.ReadSettings(oJArray);
            }
        }
        public override JObject ExportSetting()
        {
            JObject oReturn = new JObject();
            oReturn.Add("name", "layer_simplex");

            oReturn.Add("iHeightTimes", (int)iHeightTimes);
            oReturn.Add("iHeightPlus", (int)iHeightPlus);
            oReturn.Add("iOffsetX", iOffsetX);
            oReturn.Add("iOffsetY", iOffsetY);
            oReturn.Add("iScaleX", iScaleX);
            oReturn.Add("iScaleY", iScaleY);
            oReturn.Add("iScaleZ", iScaleZ);
            oReturn.Add("iZ", iZ);
            oReturn.Add("iMax", iMax);
            oReturn.Add("iMin", iMin);
            oReturn.Add("iSeed", iSeed);
            // The step list is written only when it has entries, so a layer without animation
            // exports no StepFunction key.
            if(oaStepFunction.Count>0)
                oReturn.Add("StepFunction", StepFunction.ExportSettings(oaStepFunction));

            return oReturn;
        }
        RenderResponse Render(RenderPoint oPoint)
        {
            int iNoise;
            // With the default values of 127 for both height settings, noise in the range -1 to 1
            // gives results from 0 to 254. The offsets shift the noise as in Layer_1DPerlin.
            iNoise = (int)(oNoise.Generate((oPoint.iX - iOffsetX) / iScaleX, (oPoint.iY - iOffsetY) / iScaleY, _iZScaled) * iHeightTimes + iHeightPlus);
            // Squeezes 0..255 into iMin..iMax. Example: iMin 100 and iMax 200 give a span factor
            // of 100 / 255. A noise of 254 becomes 254 × 100 / 255 + 100 ≈ 199.6, and
            // MathRoundToInt turns that into the final value.
            iNoise = NoiseWalker.Utility.MathRoundToInt(((double)iNoise / 255.0) * dMinMaxSpace * 255.0 + iMin);
            return new RenderResponse(iNoise);
        }
        public override void Prepare()
        {
            // This span is recomputed only here, so iMin and iMax set between Prepare and Render
            // disagree: Render adds the new iMin but keeps the old span.
            dMinMaxSpace = (iMax - iMin) / 255.0;

            _iZScaled = iZ / iScaleZ;

            // The seed is chosen again on each Prepare. Layer-random draws a new seed every time,
            // core-random uses the core seed, and otherwise the seed reassigns itself so the
            // generator matches iSeed.
            if (Core.bLayerSeedRandom)
                iSeed = Core.rng.Next(0, int.MaxValue);
            else if (Core.bCoreSeedRandom)
                iSeed = Core.iCoreSeed;
            else
                iSeed = iSeed;
        }
        public override void Dismiss()
        {
        }
        /// <summary>
        /// Steps run in list order. Each one computes a new value from the frame and the current
        /// value, and steps naming the same setting apply one after another.
        /// </summary>
        public override void AnimationFrameStep(int iFrame)
        {
            foreach (StepFunction oStep in oaStepFunction)
            {
                switch (oStep.sVariableName)
                {
                    case "iHeightTimes":
                        // The two height settings are rounded and clamped to 0..255 so they fit in
                        // a byte.
                        this.iHeightTimes = (byte)MathAki.Clamp(MathAki.RoundToInt(oStep.Step(iFrame, iHeightTimes)), 0, 255);
                        break;
                    case "iHeightPlus":
                        this.iHeightPlus = (byte)MathAki.Clamp(MathAki.RoundToInt(oStep.Step(iFrame, iHeightPlus)), 0, 255);
                        break;
                    case "iOffsetX":
                        this.iOffsetX = MathAki.RoundToInt(oStep.Step(iFrame, iOffsetX));
                        break;
                    case "iOffsetY":
                        this.iOffsetY = MathAki.RoundToInt(oStep.Step(iFrame, iOffsetY));
                        break;
                    case "iScaleX":
                        // Scales go through their setters and become whole numbers, so a step that
                        // rounds to 0 leaves the scale unchanged.
                        this.iScaleX = MathAki.RoundToInt(oStep.Step(iFrame, iScaleX));
                        break;
                    case "iScaleY":
                        this.iScaleY = MathAki.RoundToInt(oStep.Step(iFrame, iScaleY));
                        break;
                    case "iScaleZ":
                        this.iScaleZ = MathAki.RoundToInt(oStep.Step(iFrame, iScaleZ));
                        break;
                    case "iZ":
                        this.iZ = MathAki.RoundToInt(oStep.Step(iFrame, iZ));
                        break;
                    case "iMax":
                        this.iMax = MathAki.RoundToInt(oStep.Step(iFrame, iMax));
                        break;
                    case "iMin":
                        this.iMin = MathAki.RoundToInt(oStep.Step(iFrame, iMin));
                        break;
                    case "iSeed":
                        // Stepping the seed reseeds the generator through the setter, but the next
                        // Prepare may replace it when random seeding is on.
                        this.iSeed = MathAki.RoundToInt(oStep.Step(iFrame, iSeed));
                        break;
                    default:
                        // A step naming any setting not listed above stops the animation with an
                        // exception.
                        throw new Exception("Layer_Simplex:AnimationFrameStep was asked to Step an unknown value type.");
                }
            }
        }
    }
}
