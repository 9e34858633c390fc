using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NoiseWalker;

namespace UtilityAki
{
    /// <summary>
    /// Helpers shared by NoiseWalker, the Wire Mountain engine and its program. Most members hand
    /// on to NoiseWalker.Utility.
    /// </summary>
    public static class FileAki
    {
        public static string OpenFile(string sFile) { return Utility.OpenFile(sFile); }

        public static void SaveTextFile(string sFile, string sText) { File.WriteAllText(sFile, sText); }
    }

    public static class JSONAki
    {
        public static string JSONGetFirstAvailableSetting(JObject oJObject, string ssSettings) { return Utility.JSONGetFirstAvailableSetting(oJObject, ssSettings); }

        public static JObject JSONParseJObject(string sJSON) { return JObject.Parse(sJSON); }

        public static JArray JSONParseJArray(string sJSON) { return JArray.Parse(sJSON); }

        /// <summary>
        /// Null, text that does not parse, or anything that is not an array gives an empty array.
        /// </summary>
        public static JArray JSONTryParseJArray(this string sJSON)
        {
            try { return JArray.Parse(sJSON); }
            catch { return new JArray(); }
        }

        public static JArray JSONTryParseJArray(this JToken oJToken)
        {
            if (oJToken is JArray) return (JArray)oJToken;
            return oJToken == null ? new JArray() : oJToken.ToString().JSONTryParseJArray();
        }

        public static JObject JSONTryParseJObject(this string sJSON)
        {
            try { return JObject.Parse(sJSON); }
            catch { return new JObject(); }
        }
    }

    public static class GetObject
    {
        public static int IntValue(object oValue) { return Utility.GetObjectIntValue(oValue); }
        public static bool BooleanValue(object oValue) { return Utility.GetObjectBooleanValue(oValue); }
        public static double DoubleValue(object oValue) { return Utility.GetObjectDoubleValue(oValue); }
    }

    public static class MathAki
    {
        public static int RoundToInt(double dValue) { return Utility.MathRoundToInt(dValue); }
        public static int Remainder(int iValue, int iDivisor) { return Utility.MathRemainer(iValue, iDivisor); }
        public static int MillisecondsSinceStartOfYearToInt() { return Utility.MillisecondsSinceStartOfYearToInt(); }
        public static int Clamp(int iValue, int iMin, int iMax) { return Utility.MathClamp(iValue, iMin, iMax); }
        public static double Clamp(double dValue, double dMin, double dMax) { return Utility.MathClamp(dValue, dMin, dMax); }
    }

    public static class TimeAki
    {
        public static string GetDateTimeNow_FileNameFormat() { return DateTime.Now.ToString("yyyyMMdd.HHmmss.fff"); }

        public static string GetTimeSinceFormatted(TimeSpan ts) { return Utility.GetTimeSinceFormatted(ts, true).Trim(); }
    }

    public static class StringAki
    {
        /// <summary>
        /// Each run of white space becomes one space, and the ends are trimmed.
        /// </summary>
        public static string CollapseWhitespace(this string sText) { return Regex.Replace(sText, @"\s+", " ").Trim(); }
    }

    public static class ColorAki
    {
        /// <summary>
        /// Hex is "RRGGBB", HTMLHash is "#RRGGBB" and DisplayGIMP is "RGB(r, g, b)"; FromString
        /// reads all three.
        /// </summary>
        public enum ToStringFormat { Hex, HTMLHash, DisplayGIMP }

        public enum Algorithm { SpreadAllColorSpace }

        private static Random oRandom = new Random();

        public static string ToString(this Color oColor, ToStringFormat eFormat)
        {
            switch (eFormat)
            {
                case ToStringFormat.HTMLHash:
                    return "#" + oColor.ToString(ToStringFormat.Hex);
                case ToStringFormat.DisplayGIMP:
                    return "RGB(" + oColor.R + ", " + oColor.G + ", " + oColor.B + ")";
                default:
                    return oColor.R.ToString("X2") + oColor.G.ToString("X2") + oColor.B.ToString("X2");
            }
        }

        /// <summary>
        /// Throws on text that is no colour.
        /// </summary>
        public static Color FromString(string sColor)
        {
            bool bSuccess = false;
            Color oColor = FromString(sColor, ref bSuccess);
            if (!bSuccess) throw new FormatException("ColorAki.FromString: not a colour: " + sColor);
            return oColor;
        }

        /// <summary>
        /// Reads "RRGGBB", "#RRGGBB", "RGB(r, g, b)" and known colour names. bSuccess tells whether
        /// the text was read; Color.Empty is returned when it was not.
        /// </summary>
        public static Color FromString(string sColor, ref bool bSuccess)
        {
            string sText = (sColor ?? string.Empty).Trim();
            Match oMatch = Regex.Match(sText, @"^#?([0-9a-fA-F]{6})$");
            if (oMatch.Success)
            {
                bSuccess = true;
                return Color.FromArgb(255, Color.FromArgb(int.Parse(oMatch.Groups[1].Value, NumberStyles.HexNumber)));
            }
            oMatch = Regex.Match(sText, @"^RGB\(\s*(\d{1,3})\s*,\s*(\d{1,3})\s*,\s*(\d{1,3})\s*\)$", RegexOptions.IgnoreCase);
            if (oMatch.Success && int.Parse(oMatch.Groups[1].Value) < 256 && int.Parse(oMatch.Groups[2].Value) < 256 && int.Parse(oMatch.Groups[3].Value) < 256)
            {
                bSuccess = true;
                return Color.FromArgb(int.Parse(oMatch.Groups[1].Value), int.Parse(oMatch.Groups[2].Value), int.Parse(oMatch.Groups[3].Value));
            }
            Color oNamed = Color.FromName(sText);
            bSuccess = oNamed.IsKnownColor;
            return bSuccess ? oNamed : Color.Empty;
        }

        public static Color Random()
        {
            lock (oRandom)
                return Color.FromArgb(255, oRandom.Next(256), oRandom.Next(256), oRandom.Next(256));
        }

        /// <summary>
        /// iCount colours with their hues evenly spread around the wheel from a random start, each
        /// with a random saturation and brightness.
        /// </summary>
        public static Color[] Random(Algorithm eAlgorithm, int iCount, ref Random oRandom)
        {
            Color[] caColor = new Color[iCount];
            double dStart = oRandom.NextDouble() * 360;
            for (int i = 0; i < iCount; i++)
                caColor[i] = Utility.FromAhsb(255, (float)((dStart + 360.0 * i / iCount) % 360), (float)(0.4 + oRandom.NextDouble() * 0.6), (float)(0.2 + oRandom.NextDouble() * 0.6));
            return caColor;
        }

        /// <summary>
        /// a's hue moved toward b's the short way round by dMix (0 keeps a's, 1 takes b's), with
        /// a's saturation and the given brightness.
        /// </summary>
        public static Color HSBMixHue(Color oColorA, Color oColorB, double dMix, double dBrightness)
        {
            double dDelta = oColorB.GetHue() - oColorA.GetHue();
            if (dDelta > 180) dDelta -= 360;
            if (dDelta < -180) dDelta += 360;
            double dHue = (oColorA.GetHue() + dDelta * dMix + 360) % 360;
            return Utility.FromAhsb(255, (float)dHue, oColorA.GetSaturation(), (float)Utility.MathClamp(dBrightness, 0, 1));
        }

        /// <summary>
        /// The colour iIndex/iCount of the way along the list, blended between neighbours. An empty
        /// list gives Color.Transparent.
        /// </summary>
        public static Color MixColors(List<Color> colaColors, int iIndex, int iCount)
        {
            if (colaColors.Count == 0) return Color.Transparent;
            return Utility.MixColors(colaColors, 0, (int)(255.0 * iIndex / iCount));
        }

        public static Color FontColorByBackgroundColor(Color oBackground)
        {
            return (oBackground.R * 299 + oBackground.G * 587 + oBackground.B * 114) / 1000 >= 128 ? Color.Black : Color.White;
        }
    }

    /// <summary>
    /// A weighted die: each condition is the weight of the result beside it.
    /// </summary>
    public class Die
    {
        private int iRolls;
        private int iModifier;
        private int[] iaConditions;
        private int[] iaResults;

        public Die(int iRolls, int iModifier, int[] iaConditions, int[] iaResults)
        {
            this.iRolls = iRolls;
            this.iModifier = iModifier;
            this.iaConditions = iaConditions;
            this.iaResults = iaResults;
        }

        /// <summary>
        /// The results picked by iRolls weighted rolls, summed, plus the modifier.
        /// </summary>
        public int Roll(Random oRandom)
        {
            int iWeights = 0;
            foreach (int iWeight in iaConditions) iWeights += iWeight;
            int iTotal = iModifier;
            for (int iRoll = 0; iRoll < iRolls; iRoll++)
            {
                int iPick = oRandom.Next(iWeights);
                int i = 0;
                while (iPick >= iaConditions[i]) iPick -= iaConditions[i++];
                iTotal += iaResults[i];
            }
            return iTotal;
        }
    }
}
