/*
 * Draws a ball-entry chute into a layer: a rectangle placed and sized as fractions of the image.
 * Inside it, each pixel becomes wall at iWallValue, open interior, or outside the shape. The
 * constructor wires Render in as the layer's render delegate, and ReadSetting and ExportSetting
 * move the numeric and boolean settings to and from JSON. Render maps a pixel into entry-local
 * pixel coordinates, then tests it against the straight or angled wall layout that enumEntry
 * selects.
 */
using System;
using System.Linq;

namespace NoiseWalker
{
    public class Layer_BallEntry : Layer
    {
        /// <summary>
        /// Offsets and sizes are fractions of iWidth and iHeight. With the defaults, the entry
        /// starts 10% in from the left and top and spans 25% of the width and 15% of the height.
        /// </summary>
        public double fEntryWidthOffset = .1f;
        public double fEntryHeightOffset = .1f;
        public double fEntryHeight = 0.15f;
        public double fEntryWidth = .25d;
        public double fEntry_StraightBottomWallLength = .60f; // as a % of enttry width
        /// <summary>
        /// Ramp angle in degrees; Render converts it to radians.
        /// </summary>
        public double fAngleOfRamp = 45d;

        /// <summary>
        /// Wall thickness in pixels, measured inside the entry.
        /// </summary>
        public int iWallWidth = 15;
        public int iWidth = 256;
        public int iHeight = 256;
        public int iWallValue = 200;

        public bool bClearFront = true;

        public enum BallEntryStyle
        {
            None,
            Angled,
            Straight
        }

        /// <summary>
        /// Chooses the wall layout in Render. None makes every pixel return RenderResponse(false).
        /// </summary>
        public BallEntryStyle enumEntry = BallEntryStyle.Angled;

        public Layer_BallEntry()
        {
            this.deleRender = new DelegateRender(this.Render);
            this.enumAllows = Layer.FilterAllows.Any;
        }

        /// <summary>
        /// Reads JSON to set vars.
        /// </summary>
        /// <param name="oJObject"></param>
        public override void ReadSetting(Newtonsoft.Json.Linq.JObject oJObject)
        {
            string sTemp;
            // Each setting is looked up under its prefixed and unprefixed key. An empty result
            // leaves the current value, so missing keys keep their defaults.
            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fEntryWidthOffset|EntryWidthOffset");
            if (sTemp.Length > 0)
                this.fEntryWidthOffset = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fEntryHeightOffset|EntryHeightOffset");
            if (sTemp.Length > 0)
                this.fEntryHeightOffset = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fEntryHeight|EntryHeight");
            if (sTemp.Length > 0)
                this.fEntryHeight = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fEntryWidth|EntryWidth");
            if (sTemp.Length > 0)
                this.fEntryWidth = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fEntry_StraightBottomWallLength|Entry_StraightBottomWallLength");
            if (sTemp.Length > 0)
                this.fEntry_StraightBottomWallLength = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fAngleOfRamp|AngleOfRamp");
            if (sTemp.Length > 0)
                this.fAngleOfRamp = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject,"iWallWidth|WallWidth");
            if (sTemp.Length > 0)
                this.iWallWidth = Utility.GetObjectIntValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "iWidth|Width");
            if (sTemp.Length > 0)
                this.iWidth = Utility.GetObjectIntValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeight|Height");
            if (sTemp.Length > 0)
                this.iHeight = Utility.GetObjectIntValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "iWallValue|WallValue");
            if (sTemp.Length > 0)
                this.iWallValue = Utility.GetObjectIntValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject,"bClearFront|ClearFront");
            if (sTemp.Length > 0)
                this.bClearFront = Utility.GetObjectBooleanValue(sTemp);
        }

        /// <summary>
        /// Creates a JSON object with current vars.
        /// </summary>
        /// <returns></returns>
        public override Newtonsoft.Json.Linq.JObject ExportSetting()
        {
            // Writes the prefixed key names, which ReadSetting accepts, plus a "name" entry for
            // the layer type.
            Newtonsoft.Json.Linq.JObject oJObject = new Newtonsoft.Json.Linq.JObject();
            oJObject.Add("name", "layer_ballentry");
            oJObject.Add("fEntryWidthOffset",this.fEntryWidthOffset);
            oJObject.Add("fEntryHeightOffset", this.fEntryHeightOffset);
            oJObject.Add("fEntryHeight", this.fEntryHeight);
            oJObject.Add("fEntryWidth", this.fEntryWidth);
            oJObject.Add("fEntry_StraightBottomWallLength", this.fEntry_StraightBottomWallLength);
            oJObject.Add("fAngleOfRamp", this.fAngleOfRamp);
            oJObject.Add("iWallWidth", this.iWallWidth);
            oJObject.Add("iWidth", this.iWidth);
            oJObject.Add("iHeight", this.iHeight);
            oJObject.Add("iWallValue", this.iWallValue);
            oJObject.Add("bClearFront",this.bClearFront);
            return oJObject;
        }

        /// <summary>
        /// Returns the "noise level" value from 0 to 255.
        /// </summary>
        /// <param name="oPoint"></param>
        /// <returns></returns>
        public RenderResponse Render(RenderPoint oPoint)
        {
            if (this.enumEntry == BallEntryStyle.None)
                return new RenderResponse(false);

            // Right and bottom edges of the entry as fractions. Pixels outside this rectangle
            // return false before any wall test.
            double fEntryRight = this.fEntryWidth + this.fEntryWidthOffset;
            double fEntryBottom = this.fEntryHeight + this.fEntryHeightOffset;
            double fX = (double)oPoint.iX / (double)this.iWidth;
            double fY = (double)oPoint.iY / (double)this.iHeight;

            if (fY < this.fEntryHeightOffset | fY > fEntryBottom | fX < this.fEntryWidthOffset | fX > fEntryRight)
                return new RenderResponse(false);

            // Position within the entry from 0 to 1, then back to pixels from the entry's top-left
            // corner, so iX equals round((fX - fEntryWidthOffset) * iWidth). With the defaults on
            // 256×256, image x 50 gives fX ≈ 0.195, fPX ≈ 0.381 and iX = round(64 × 0.381) = 24.
            double fPX = (fX - this.fEntryWidthOffset) / this.fEntryWidth;
            double fPY = (fY - this.fEntryHeightOffset) / this.fEntryHeight;
            int iX = (int)Math.Round(this.fEntryWidth * this.iWidth * fPX, 0);
            int iY = (int)Math.Round(this.fEntryHeight * this.iHeight * fPY, 0);
            double fAngle = Utility.DegreeToRadian(this.fAngleOfRamp);
            switch (this.enumEntry)
            {
                case BallEntryStyle.Straight:
                    // Straight walls are tested against the entry's size in pixels, as iX and iY
                    // are measured inside the entry.
                    if (iY < this.iWallWidth | iX < this.iWallWidth | iX > this.fEntryWidth * this.iWidth - this.iWallWidth)
                        return new RenderResponse(this.iWallValue);

                    // The bottom wall covers only the left fEntry_StraightBottomWallLength of the
                    // width (60% by default). The right part of the bottom stays open.
                    if (iY > this.fEntryHeight * this.iHeight - this.iWallWidth && fPX < this.fEntry_StraightBottomWallLength)
                        return new RenderResponse(this.iWallValue);

                    return new RenderResponse(true);

                case BallEntryStyle.Angled:
                    // sin(a)/sin(π/2 − a) is tan(a), so the left wall moves right by tan(a) pixels
                    // per row going down. The right wall sits tan(a) × (rows left to the bottom)
                    // in from the entry's right edge. At 45° with the defaults (entry 64×38.4 px),
                    // row iY = 10 gives fProtrusion 10 and fIndention 64 − 28.4 = 35.6.
                    double fProtrusion = Math.Sin(fAngle) * (double)iY / Math.Sin(1.57079633d - fAngle);
                    double fIndention = this.fEntryWidth * this.iWidth - Math.Sin(fAngle) * (double)(this.fEntryHeight * iHeight - (double)iY) / Math.Sin(1.57079633d - fAngle);

                    // These checks run in order and the first match wins: outside left of the left
                    // wall, then the left wall band, then outside past fIndention, then the right
                    // wall band, then the top band. In the example row, x below 10 is outside,
                    // 11–24 is left wall, 25–35 is right wall and 36 up is outside.
                    if ((double)iX < fProtrusion)
                        return new RenderResponse(false);

                    if ((double)iX > fProtrusion && (double)iX < fProtrusion + (double)this.iWallWidth)
                        return new RenderResponse(this.iWallValue);

                    if ((double)iX > fIndention)
                        return new RenderResponse(false);

                    if ((double)iX < fIndention && (double)iX > fIndention - (double)this.iWallWidth)
                        return new RenderResponse(this.iWallValue);

                    // Rows within iWallWidth of the entry's top become wall wherever they fall
                    // between the side walls.
                    if ((double)iY < (double)this.iWallWidth)
                        return new RenderResponse(this.iWallValue);

                    return new RenderResponse(true);
            }

            // Reached for any enumEntry value the switch does not handle.
            return new RenderResponse(false);
        }

        /// <summary>
        /// No pre-render state is needed; Render reads only the settings.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Dismiss()
        {
        }

        public override void AnimationFrameStep(int iFrame)
        {
        }
    }
}
