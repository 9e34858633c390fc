/*
 * A step function whose value rises and falls in straight lines as frames advance, scaled by
 * dAmplitude and lifted by dAmplitudeOffset. Step ignores the previous value, and the settings are
 * read from and written to JSON under key names the reader accepts.
 */
using System;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using UtilityAki;


namespace NoiseWalker
{
    public class StepFunction_TriangularWave : StepFunction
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

        public StepFunction_TriangularWave()
        {
            iFrameOffset = 0;
            iCycleDuration = 24;
            dAmplitude = 1;
            dAmplitudeOffset = 0;
        }

        /// <summary>
        /// A wave with straight lines.  Resembles common computer artifacts on screens.
        /// </summary>
        public override double Step(int iFrame, double dPreviousFrameValue)
        {
            // Here half is iCycleDuration / 2 in integer math. The frame is shifted back by half
            // and by iFrameOffset, made non-negative, passed with the full cycle to
            // MathAki.Remainder, divided by half and lowered by 1. For an ordinary remainder this
            // gives -1 up to just under 1, and the outer Math.Abs folds it into a V, so a negative
            // dAmplitude acts like a positive one. With the defaults and an ordinary remainder,
            // frame 0 gives 0, frame 6 gives 0.5, frame 12 gives 1 and frame 24 gives 0 again.
            return Math.Abs((((double)(MathAki.Remainder(Math.Abs((iFrame - (iCycleDuration / 2) - iFrameOffset)), iCycleDuration)) / (iCycleDuration / 2)) - 1) * (dAmplitude)) + (dAmplitudeOffset);
        }
        /// <summary>
        /// Keys missing from the object leave the current values. Each pair of names includes the
        /// key ExportSetting writes, with "VariableName" for sVariableName.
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
