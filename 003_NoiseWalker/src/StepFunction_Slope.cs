/*
 * A step function whose value changes linearly with the frame number. Its slope, offset and
 * variable name are read from and written to JSON.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using System.ComponentModel;


namespace NoiseWalker
{
    public class StepFunction_Slope : StepFunction
    {
        double _dSlope;
        int _iOffset;

        [Category("Slope")]
        [Description("Speed and direction value changes.")]
        public double dSlope { get { return _dSlope; } set { _dSlope = value; } }

        [Category("Slope")]
        [Description("Value of frame zero. The point that dSlope moves from.")]
        public int iOffset { get { return _iOffset; } set { _iOffset = value; } }

        public StepFunction_Slope()
        {
            dSlope = 1;
            iOffset = 0;
        }


        /// <summary>
        /// Gives iFrame * dSlope + iOffset, regardless of the previous value. For example, dSlope
        /// 0.5 with iOffset 10 gives 12 at frame 4 and 8 at frame -4.
        /// </summary>
        public override double Step(int iFrame, double dPreviousFrameValue)
        {
            return ((iFrame) * dSlope) + iOffset;
        }

        /// <summary>
        /// Absent settings leave the current value unchanged. The keys ExportSetting writes,
        /// "dSlope", "iOffset" and "VariableName", are all among the names read here.
        /// </summary>
        public override void ReadSetting(JObject oJObject)
        {
            string s = string.Empty;
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "dSlope|Slope"); if (s.Length != 0) dSlope = Utility.GetObjectDoubleValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iOffset|Offset"); if (s.Length != 0) iOffset = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "sVariableName|VariableName"); if (s.Length != 0) sVariableName = Utility.GetObjectStringValue(s);
        }
        public override JObject ExportSetting()
        {
            JObject JO = new JObject();
            JO.Add("name", GetType().Name);
            JO.Add("dSlope", dSlope);
            JO.Add("iOffset", iOffset);
            JO.Add("VariableName", sVariableName);
            return JO;
        }
    }
}
