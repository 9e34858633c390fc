/*
 * A step function whose value follows a cosine over frames, at its low point at frame zero when
 * iFrameOffset is zero. Step ignores the previous value, and the settings are read from and
 * written to JSON under the same key names.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;


namespace NoiseWalker
{
    public class StepFunction_Wave : StepFunction
    {
        int _iFrameOffset;
        int _iCycleDuration;
        double _dAmplitude;
        double _dAmplitudeOffset;

        [Category("Wave")]
        [Description("By default, the wave begins at the lower bound. Use an offset equal to half the iCycleDuration to begin at the upper bound.")]
        public int iFrameOffset { get { return _iFrameOffset; } set { _iFrameOffset = value; } }

        [Category("Wave")]
        [Description("The duration in frames of a full cycle.")]
        public int iCycleDuration { get { return _iCycleDuration; } set { _iCycleDuration = value; } }

        [Category("Wave")]
        [Description("Assuming an dAmplitudeOffset of zero, the wave moves between zero and this value during half a cycle.")]
        public double dAmplitude { get { return _dAmplitude; } set { _dAmplitude = value; } }

        [Category("Wave")]
        [Description("Moves the wave lower bound off of zero.")]
        public double dAmplitudeOffset { get { return _dAmplitudeOffset; } set { _dAmplitudeOffset = value; } }

        /// <summary>
        /// The defaults give a 24-frame cycle that starts at 0 on frame 0.
        /// </summary>
        public StepFunction_Wave()
        {
            iFrameOffset = 0;
            iCycleDuration = 24;
            dAmplitude = 1;
            dAmplitudeOffset = 0;
        }
        public override double Step(int iFrame, double dPreviousFrameValue)
        {
            // Here half is iCycleDuration / 2 in integer math, and the cosine repeats every 2 *
            // half frames, so an odd duration of 25 repeats every 24 frames. Adding dAmplitude
            // lifts the low point to dAmplitudeOffset and puts the peak at dAmplitudeOffset + 2 *
            // dAmplitude. With the defaults, frame 0 gives cos(-π) + 1 = 0, frame 6 gives 1 and
            // frame 12 gives 2.
            return Math.Cos((iFrame - (iCycleDuration / 2) - iFrameOffset) * Math.PI / (iCycleDuration / 2)) * dAmplitude + dAmplitude + dAmplitudeOffset;
        }
        /// <summary>
        /// Absent keys leave the current values unchanged. The names read include those
        /// ExportSetting writes, so an exported object restores the same wave.
        /// </summary>
        public override void ReadSetting(JObject oJObject)
        {
            string s = string.Empty;
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iFrameOffset|FrameOffset");
            if (s.Length != 0) iFrameOffset = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "iCycleDuration|CycleDuration");
            if (s.Length != 0) iCycleDuration = Utility.GetObjectIntValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "dAmplitude|Amplitude");
            if (s.Length != 0) dAmplitude = Utility.GetObjectDoubleValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "dAmplitudeOffset|AmplitudeOffset");
            if (s.Length != 0) dAmplitudeOffset = Utility.GetObjectDoubleValue(s);
            s = Utility.JSONGetFirstAvailableSetting(oJObject, "sVariableName|VariableName");
            if (s.Length != 0) sVariableName = Utility.GetObjectStringValue(s);
        }
        public override JObject ExportSetting()
        {
            JObject JO = new JObject();
            JO.Add("name", GetType().Name);
            JO.Add("iFrameOffset", iFrameOffset);
            JO.Add("iCycleDuration", iCycleDuration);
            JO.Add("dAmplitude", dAmplitude);
            JO.Add("dAmplitudeOffset", dAmplitudeOffset);
            JO.Add("VariableName", sVariableName);
            return JO;
        }
    }
}
