/*
 * Computes an oval border intensity for each point of an iWidth by iHeight area: each axis gives a
 * normalized distance from the centre, these are combined by one of three power formulas, and the
 * sum is scaled by iStrength. ReadSetting and ExportSetting use the same key names and lowercase
 * enum text, so an exported object reads back to the same settings. The constructor binds Render
 * as the layer's render delegate, and the other overrides keep no state.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace NoiseWalker
{
    public class Layer_BorderOval : Layer
    {
        private double fBorderSolid_;
        public double fBorderSolid { get { return fBorderSolid_; } set { fBorderSolid_ = value; } }
        public double fBorderGradiant = 1337;
        private double fBorderStrength_;
        public double fBorderStrength { get { return fBorderStrength_; } set { fBorderStrength_ = value; } }
        public enum BorderType
        {
            Empty,
            OvalType1,
            OvalType2,
            OvalType3
        }
        private BorderType enumBorder_;
        public BorderType enumBorder { get { return enumBorder_; } set { enumBorder_ = value; } }
        private int iWidth_;
        public int iWidth { get { return iWidth_; } set { iWidth_ = value; } }
        private int iHeight_;
        public int iHeight { get { return iHeight_; } set { iHeight_ = value; } }
        private double fPower_;
        public double fPower { get { return fPower_; } set { fPower_ = value; } }
        private int iStrength_;
        public int iStrength { get { return iStrength_; } set { iStrength_ = value; } }
        public Layer_BorderOval()
        {
            // Render is bound here and reached through deleRender, so it is invoked per point
            // rather than called directly.
            deleRender = new DelegateRender(Render);
            fBorderSolid = 0.01;
            // Overrides the field initializer, so a new instance holds 0.2, not 1337.
            fBorderGradiant = 0.2;
            fBorderStrength = 1;
            enumBorder = BorderType.OvalType3;
            iWidth = 256;
            iHeight = 256;
            fPower = 5;
            iStrength = 200;
        }
        public override void ReadSetting(JObject oJObject)
        {
            // Each key string lists alternative names separated by '|'; a field changes only when
            // a non-empty value comes back, otherwise its current value is kept.
            string sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "fBorderSolid|BorderSolid");
            if (sSetting.Length != 0) fBorderSolid = Utility.GetObjectDoubleValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "fBorderGradiant|BorderGradiant");
            if (sSetting.Length != 0) fBorderGradiant = Utility.GetObjectDoubleValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "fBorderStrength|BorderStrength");
            if (sSetting.Length != 0) fBorderStrength = Utility.GetObjectDoubleValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "enumBorder|Border");
            if (sSetting.Length != 0)
            {
                // Lowercasing makes the match case-insensitive; unrecognised text leaves
                // enumBorder unchanged.
                switch (sSetting.ToLower())
                {
                    case "empty": enumBorder = BorderType.Empty; break;
                    case "ovaltype1": enumBorder = BorderType.OvalType1; break;
                    case "ovaltype2": enumBorder = BorderType.OvalType2; break;
                    case "ovaltype3": enumBorder = BorderType.OvalType3; break;
                }
            }
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "iWidth|Width");
            if (sSetting.Length != 0) iWidth = Utility.GetObjectIntValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeight|Height");
            if (sSetting.Length != 0) iHeight = Utility.GetObjectIntValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "iStrength|Strength");
            if (sSetting.Length != 0) iStrength = Utility.GetObjectIntValue(sSetting);
            sSetting = Utility.JSONGetFirstAvailableSetting(oJObject, "fPower|Power");
            if (sSetting.Length != 0) fPower = Utility.GetObjectDoubleValue(sSetting);
        }
        public override JObject ExportSetting()
        {
            JObject ojobject = new JObject();
            ojobject.Add("name", "layer_borderoval");
            ojobject.Add("fBorderSolid", fBorderSolid);
            ojobject.Add("fBorderGradiant", fBorderGradiant);
            ojobject.Add("fBorderStrength", fBorderStrength);
            // Writes the same lowercase names ReadSetting's switch accepts.
            switch (enumBorder)
            {
                case BorderType.Empty: ojobject.Add("enumBorder", "empty"); break;
                case BorderType.OvalType1: ojobject.Add("enumBorder", "ovaltype1"); break;
                case BorderType.OvalType2: ojobject.Add("enumBorder", "ovaltype2"); break;
                case BorderType.OvalType3: ojobject.Add("enumBorder", "ovaltype3"); break;
            }
            ojobject.Add("iWidth", iWidth);
            ojobject.Add("iHeight", iHeight);
            ojobject.Add("iStrength", iStrength);
            ojobject.Add("fPower", fPower);
            return ojobject;
        }

        private RenderResponse Render(RenderPoint oPoint)
        {
            // Empty short-circuits before any division, returning intensity 0 for every point.
            if (enumBorder == BorderType.Empty) return new RenderResponse(0);
            // The larger of the distances to the left and right edges, normalized by width, runs
            // from 0.5 at the centre to 1 at x = 0 or x = iWidth. Example: iWidth 256, iX 64 gives
            // max(0.25, 0.75) = 0.75.
            double fDistanceX = Math.Max((double)oPoint.iX / iWidth, (double)(iWidth - oPoint.iX) / iWidth);
            double fDistanceY = Math.Max((double)oPoint.iY / iHeight, (double)(iHeight - oPoint.iY) / iHeight);
            double fResult = Math.Min(fDistanceX, fDistanceY);
            switch (enumBorder)
            {
                case BorderType.OvalType1:
                    // With the defaults (fPower 5, iStrength 200), the centre gives 2 × 0.5^5 =
                    // 0.0625, which becomes 12 after truncation. A corner gives 2 × 1 = 2, which
                    // becomes 400. The high power keeps the middle dark and raises values sharply
                    // near the edges.
                    fResult = Math.Pow(fDistanceX, fPower) + Math.Pow(fDistanceY, fPower);
                    return new RenderResponse((int)(fResult * iStrength));
                case BorderType.OvalType2:
                    // A root instead of a power flattens the curve. With fPower 5 the centre gives
                    // 2 × 0.5^0.2 ≈ 1.741, which becomes 348, so values stay high across most of
                    // the area.
                    fResult = Math.Pow(fDistanceX, 1 / fPower) + Math.Pow(fDistanceY, 1 / fPower);
                    return new RenderResponse((int)(fResult * iStrength));
                case BorderType.OvalType3:
                    // Adds the product of both distances weighted by the point's iValue over 255,
                    // so the incoming value brightens the border. At a corner with iValue 255 the
                    // result is 3 × 200 = 600.
                    fResult = (Math.Pow(fDistanceX, fPower) + Math.Pow(fDistanceY, fPower) + fDistanceX * fDistanceY * (oPoint.iValue / 255d));
                    return new RenderResponse((int)(fResult * iStrength));
            }
            // Only reached when enumBorder holds a value outside the declared cases.
            return new RenderResponse(false);
        }
        /// <summary>
        /// Empty because Render depends only on the settings and the point.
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
