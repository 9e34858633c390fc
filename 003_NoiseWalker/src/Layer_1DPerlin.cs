/*
 * Samples noise from SimplexNoise.Noise along one screen axis and returns it as this layer's
 * value, which the base class then blends in through FilterValues. The constructor binds the
 * private Render to the base render delegate. Prepare must run after settings change and before
 * rendering, because Render reads only the seed, constant coordinates and band scale that Prepare
 * caches. ReadSetting and ExportSetting carry the same settings to and from JSON.
 */
using System;
using UtilityAki;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace NoiseWalker
{
    public class Layer_1DPerlin : Layer
    {
        int _iHeightTimes;
        int _iHeightPlus;
        int _iOffsetX;
        int _iOffsetY;
        int _iScaleX;
        int _iScaleY;
        int _iScaleZ;
        int _iX;
        int _iY;
        int _iZ;
        /// <summary>
        /// Noise coordinates for the axes that are not walked, set in Prepare as iX, iY and iZ
        /// divided by their scales. Direction.x reads only the Y and Z values, and Direction.y
        /// reads only the X and Z values.
        /// </summary>
        float _iXScaled { get; set; }
        float _iYScaled { get; set; }
        float _iZScaled { get; set; }
        public int iMax { get; set; }
        public int iMin { get; set; }
        public enum Direction { x, y }
        [System.ComponentModel.TypeConverter(typeof(DirectionConverter))]
        public Direction eDirection { get; set; }
        public int iSeed { get; set; }

        public int iHeightTimes { get { return _iHeightTimes; } set { _iHeightTimes = value; } }
        public int iHeightPlus { get { return _iHeightPlus; } set { _iHeightPlus = value; } }
        public int iOffsetX { get { return _iOffsetX; } set { _iOffsetX = value; } }
        public int iOffsetY { get { return _iOffsetY; } set { _iOffsetY = value; } }
        public int iScaleX { get { return _iScaleX; } set { _iScaleX = value; } }
        public int iScaleY { get { return _iScaleY; } set { _iScaleY = value; } }
        public int iScaleZ { get { return _iScaleZ; } set { _iScaleZ = value; } }
        public int iX { get { return _iX; } set { _iX = value; } }
        public int iY { get { return _iY; } set { _iY = value; } }
        public int iZ { get { return _iZ; } set { _iZ = value; } }

        /// <summary>
        /// Share of the 0..255 range kept when remapping into iMin..iMax. It starts at 1, so before
        /// Prepare the remap only adds iMin.
        /// </summary>
        double dMinMaxSpace = 1;
        double dMinMaxLost = 0;

        public Layer_1DPerlin()
        {
            // Without this binding, the base DelegatesCheck throws and the base Render has nothing
            // to invoke.
            deleRender = new DelegateRender(Render);
            iHeightTimes = 127;
            iHeightPlus = 127;
            iScaleX = 32;
            iScaleY = 32;
            iScaleZ = 32;
            iMax = 255;
        }
        /// <summary>
        /// An empty lookup result leaves the current value in place, so missing keys keep the
        /// constructor defaults or earlier settings.
        /// </summary>
        public override void ReadSetting(JObject oJObject)
        {
            string s = string.Empty;
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeightTimes|HeightTimes"); if (s.Length != 0) iHeightTimes = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeightPlus|HeightPlus"); if (s.Length != 0) iHeightPlus = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iOffsetX|OffsetX"); if (s.Length != 0) iOffsetX = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iOffsetY|OffsetY"); if (s.Length != 0) iOffsetY = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleX|ScaleX"); if (s.Length != 0) iScaleX = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iX|X"); if (s.Length != 0) iX = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleY|ScaleY"); if (s.Length != 0) iScaleY = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iY|Y"); if (s.Length != 0) iY = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iScaleZ|ScaleZ"); if (s.Length != 0) iScaleZ = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iZ|Z"); if (s.Length != 0) iZ = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iMax|Max"); if (s.Length != 0) iMax = Utility.Setting_WallWordsToValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iMin|Min"); if (s.Length != 0) iMin = Utility.Setting_WallWordsToValue(s);
            // A direction other than x or y in any letter case, or no direction at all, leaves
            // eDirection unchanged.
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "eDirection|Direction");
                switch(s.ToLower())
                {
                    case "x": eDirection = Direction.x; break;
                    case "y": eDirection = Direction.y; break;
                }
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iSeed|Seed");
                    if (s.Length != 0) iSeed = Utility.GetObjectIntValue(s);
                    // A seed of zero, whether read or left unset, is replaced by a random seed
                    // when Core.bLayerSeedRandom is set, or else by Core.iCoreSeed when
                    // Core.bCoreSeedRandom is set. With neither flag it stays zero. A nonzero seed
                    // from an earlier read survives a later object that has no seed.
                    if (iSeed == 0)
                    {
                        if (Core.bLayerSeedRandom) iSeed = Core.rng.Next(0, int.MaxValue);
                        else if (Core.bCoreSeedRandom) iSeed = Core.iCoreSeed;
                    }
        }
        /// <summary>
        /// Writes the i-prefixed keys and "Direction", which ReadSetting accepts. The seed is
        /// written as it stands after any replacement made when reading.
        /// </summary>
        public override JObject ExportSetting()
        {
            JObject JO = new JObject();
            JO.Add("name", GetType().Name);

            JO.Add("iHeightTimes", iHeightTimes);
            JO.Add("iHeightPlus", iHeightPlus);
            JO.Add("iOffsetX", iOffsetX);
            JO.Add("iOffsetY", iOffsetY);
            JO.Add("iScaleX", iScaleX);
            JO.Add("iX", iX);
            JO.Add("iScaleY", iScaleY);
            JO.Add("iY", iY);
            JO.Add("iScaleZ", iScaleZ);
            JO.Add("iZ", iZ);
            JO.Add("iMax", iMax);
            JO.Add("iMin", iMin);
            switch (eDirection)
            {
                case Direction.x: JO.Add("Direction", "x"); break;
                case Direction.y: JO.Add("Direction", "y"); break;
            }
            JO.Add("iSeed", iSeed);

            return JO;
        }
        SimplexNoise.Noise oNoise = new SimplexNoise.Noise();

        RenderResponse Render(RenderPoint oPoint)
        {
            // The sample is multiplied by iHeightTimes, shifted by iHeightPlus and truncated
            // toward zero. With both at the default 127, a sample of 1 gives 254 and -1 gives 0.
            int ic = 0;
            switch (eDirection)
            {
                case Direction.x:
                    // Only the walked axis comes from the point. For example, iX 96 with iOffsetX
                    // 32 and iScaleX 32 samples at x = 2.
                    ic = (int)(oNoise.Generate((float)(oPoint.iX - iOffsetX) / (float)iScaleX, _iYScaled, _iZScaled) * iHeightTimes + iHeightPlus);
                    break;
                case Direction.y:
                    ic = (int)(oNoise.Generate(_iXScaled, (float)(oPoint.iY - iOffsetY) / (float)iScaleY, _iZScaled) * iHeightTimes + iHeightPlus);
                    break;
            }

            // Gives ic * (iMax - iMin) / 255 + iMin, rounded. With iMin 64 and iMax 192, ic 255
            // becomes 192 and ic 0 becomes 64. Input outside 0..255 is not clamped here and lands
            // outside the band.
            ic = Utility.MathRoundToInt((ic / 255.0 * dMinMaxSpace * 255) + iMin);

            return new RenderResponse(ic);
        }
        public override void Prepare()
        {
            dMinMaxSpace = (iMax - iMin) / 255.0;
            dMinMaxLost = 1 - dMinMaxSpace;
            _iXScaled = (float)iX / (float)iScaleX;
            _iYScaled = (float)iY / (float)iScaleY;
            _iZScaled = (float)iZ / (float)iScaleZ;
            oNoise.SetSeed(iSeed);
        }
        public override void Dismiss() { }

        public override void AnimationFrameStep(int iFrame)
        {
        }
    }
}
