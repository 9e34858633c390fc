/*
 * Produces a linear ramp between iMinValue and iMaxValue across a band of rows or columns. Prepare
 * must run before rendering because it computes the half width that Render reads. Render picks the
 * Y or X coordinate from the angle, shifts it by iOffset and flips it for 180 and 270. Points
 * beyond the band get a flat end value, and points inside are blended. ReadSetting and
 * ExportSetting carry the same five settings to and from JSON.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace NoiseWalker
{
    public class Layer_Gradiant : Layer
    {
        private const int iDefaultGradiantWidth = 50;
        private const byte iDefaultMaxValue = 255;
        private const double dDefaultAngle = 0;

        double _dAngle = dDefaultAngle;
        [Description("Angle this gradiant is. ATOW, values not divisable by 90 results in unwanted results due to unwritten features. (I haven't had a need for diagonal gradiants, so I haven't figured out the math for them)")]
        [Category("Gradiant")]
        [DisplayName("Gradiant Angle")]
        public double dAngle
        {
            get
            {
                return _dAngle;
            }
            set
            {
                // Out-of-range angles are dropped silently and the previous value stays. Render
                // only draws a ramp for 0, 90, 180 and 270.
                if (value < 0 || value > 360) return;
                _dAngle = value;
            }
        }

        int _iGradiantWidth;
        [Description("Width of the area that the gradiant is applied.")]
        [Category("Gradiant")]
        [DisplayName("Gradiant Width")]
        public int iGradiantWidth
        {
            get
            {
                return _iGradiantWidth;
            }
            set
            {
                // A zero or negative width is ignored, which keeps the division in Render from
                // using zero.
                if (value <= 0) return;
                _iGradiantWidth = value;
            }
        }
        /// <summary>
        /// Set only in Prepare from the width; until Prepare runs it is 0.
        /// </summary>
        int _iGradiantHalfWidth;

        int _iOffset;
        [DisplayName("Offset")]
        [Category("Gradiant")]
        [Description("Distance from (0,0), which is top left, traveling in the direction of dAngle.")]
        public int iOffset {
            get
            {
                return _iOffset;
            }
            set
            {
                _iOffset = value;
            }
        }

        int _iMaxValue;
        [Category("Image")]
        [Description("Highest value this layer is able to produce.")]
        [DisplayName("Max Value")]
        public int iMaxValue { get { return _iMaxValue; } set { _iMaxValue = value; } }
        int _iMinValue;
        [Category("Image")]
        [DisplayName("Min Value")]
        [Description("Lowest value this layer is able to produce.")]
        public int iMinValue { get { return _iMinValue; } set { _iMinValue = value; } }
        /// <summary>
        /// iMinValue, iOffset and the angle start at 0, so a new layer ramps from 0 to 255 down the
        /// Y axis.
        /// </summary>
        public Layer_Gradiant()
        {
            deleRender = new DelegateRender(Render);
            
            iGradiantWidth = iDefaultGradiantWidth;
            iMaxValue = iDefaultMaxValue;
        }
        public override void ReadSetting(JObject oJObject)
        {
            string sTmp;
            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "dAngle|Angle");
            // ReadSetting writes the angle and width fields directly, so the setter range checks
            // do not run on values read from JSON.
            if (sTmp.Length > 0)
                _dAngle = NoiseWalker.Utility.GetObjectDoubleValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iGradiantWidth|GradiantWidth");
            if (sTmp.Length > 0)
                _iGradiantWidth = NoiseWalker.Utility.GetObjectIntValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iOffset|Offset");
            if (sTmp.Length > 0)
                _iOffset = NoiseWalker.Utility.GetObjectIntValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMaxValue|MaxValue");
            // The min and max pass through the byte conversion here even though the properties are
            // ints.
            if (sTmp.Length > 0)
                iMaxValue = NoiseWalker.Utility.GetObjectByteValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMinValue|MinValue");
            if (sTmp.Length > 0)
                iMinValue = NoiseWalker.Utility.GetObjectByteValue(sTmp);
        }
        public override JObject ExportSetting()
        {
            JObject oReturn = new JObject();
            oReturn.Add("name", "layer_gradiant");
            oReturn.Add("dAngle", _dAngle);
            oReturn.Add("iGradiantWidth", _iGradiantWidth);
            oReturn.Add("iOffset", _iOffset);
            oReturn.Add("iMaxValue", iMaxValue);
            oReturn.Add("iMinValue", iMinValue);
            return oReturn;
        }
        RenderResponse Render(RenderPoint oPoint)
        {
            // Any other angle returns a value taken from the current clock ticks rather than a
            // ramp.
            if ((_dAngle != 0) && (_dAngle != 90) && (_dAngle != 180) && (_dAngle != 270))
                return new RenderResponse((int)(System.DateTime.Now.Ticks % 255));

            int iModifiedPosition=0;
            int iPosition=0;
            if ((_dAngle == 0)||(_dAngle == 180))
                iPosition = oPoint.iY;
            else if ((_dAngle == 90) || (_dAngle == 270))
                iPosition = oPoint.iX;

            iModifiedPosition = iPosition - _iOffset;
            // Negating the position makes 180 and 270 run the ramp the other way, so iMaxValue
            // lies toward smaller coordinates.
            if ((_dAngle == 180) || (_dAngle == 270))
            {
                iModifiedPosition *= -1;
            }
            // Past the band edge the sign decides the end. With half width 25, offset 100 and
            // angle 0, row 130 gives +30 and iMaxValue, and row 70 gives −30 and iMinValue.
            if (Math.Abs(iModifiedPosition) > _iGradiantHalfWidth)
            {
                if (iModifiedPosition > 0)
                    return new RenderResponse(iMaxValue);
                else
                    return new RenderResponse(iMinValue);
            }
            else
            {
                // Maps −half..+half onto 0..1. Example: width 50, half 25, offset 100, row 110.
                // The position is 10, the percent is 35 / 50 = 0.7, and with min 0 and max 255 the
                // result is (int)178.5 = 178.
                double dGradiantPercent = ((double)(iModifiedPosition + _iGradiantHalfWidth) / (double)_iGradiantWidth);
                return new RenderResponse((int)((dGradiantPercent * iMaxValue) + ((1-dGradiantPercent) * iMinValue)));
            }
        }
        public override void Prepare()
        {
            // Integer division, so an odd width of 51 gives 25.
            _iGradiantHalfWidth = _iGradiantWidth / 2;
        }
        public override void Dismiss()
        {
        }
        public override void AnimationFrameStep(int iFrame)
        {
        }
    }
}
