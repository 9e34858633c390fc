/*
 * Static helpers for a noise renderer. They map a cell value to a color through a palette, build
 * random palettes in hue/saturation/brightness space, clamp and round numbers, convert untyped
 * objects to typed values, format times, read a file and look up JSON settings. PickColor scales a
 * value against a solid threshold onto 0–255 and passes it to MixColors, which blends the two
 * neighbouring palette entries; PickRandomColors builds those palettes through FromAhsb. The
 * GetObject* converters return zero, false or a fixed default date for input their checks reject,
 * and Setting_WallWordsToValue combines them to read a wall density given as a word or a number.
 * RenderPoint and RenderResponse carry one pixel's coordinates and the value or transparency a
 * DelegateRender callback returns for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UtilityAki;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace NoiseWalker
    {
    /// <summary>
    /// Callback that takes one point's coordinates and returns either a value or a
    /// transparent/ignore marker for it.
    /// </summary>
    public delegate RenderResponse DelegateRender(RenderPoint oPoint);

    /// <summary>
    /// Pixel position handed to a DelegateRender callback; isTransparent starts true until
    /// something sets it.
    /// </summary>
    public class RenderPoint
        {
        private int _iValue;
        public int iValue
            {
            get { return _iValue;}
            set { _iValue = value; }
            }

        public int iX = 0;
        public int iY = 0;

        public bool isTransparent = true;

        public RenderPoint(int _iX, int _iY)
            {
            iX = _iX;
            iY = _iY;
            }

        }

    /// <summary>
    /// The int constructor keeps oValue at Normal with the given value, while the bool constructor
    /// leaves iValue at 0 and sets oValue to Transparent or Ignore.
    /// </summary>
    public class RenderResponse
        {
        private int _iValue;
        public int iValue
            {
            get { return _iValue; }
            set { _iValue = value; }
            }

        public enum Value
            {
            Transparent
            ,Ignore
            ,Normal
            }

        public Value oValue = Value.Normal;

         public RenderResponse(int _iValue)
            {
            iValue = _iValue;
            }

        public RenderResponse(bool bTransparent)
            {
            if (bTransparent)
                oValue = Value.Transparent;
            else
                oValue = Value.Ignore;
            }

        }

    public class Utility
        {
        public static float fDebugLevel = DebugLevel.Detailed;

        public enum DebugInfo
            {
            Error = 0            //Errors
            ,MethodEntry = 1     //Entry point of methods
            ,MethodExit = 2      //Exit point of methods
            }

        /// <summary>
        /// Reflects the coordinates in place. With width 100, x = 10 becomes 90 and x = 0 becomes
        /// 100, so results run from 0 to iWidth inclusive. A type that matches neither branch
        /// leaves both coordinates unchanged.
        /// </summary>
        public static void MirrorCalc(Core.MirrorType enumMirror, int iWidth, int iHeight, ref int iX, ref int iY)
            {
            if (enumMirror == Core.MirrorType.MirrorHorizonal || enumMirror == Core.MirrorType.MirrorBoth)
                {
                iX = iWidth - iX;
                }
            if (enumMirror == Core.MirrorType.MirrorVertical || enumMirror == Core.MirrorType.MirrorBoth)
                {
                iY = iHeight - iY;
                }            
            }

        /// <summary>
        /// Scales cval against iSolid onto 0–255. For example, cval 50 with iSolid 100 gives
        /// floor(0.5 × 255) = 127. Any cval at or above iSolid returns the last palette entry.
        /// </summary>
        public static Color PickColor(List<Color> cola, int cval, int iTransparentDown, int iSolid, bool bMixColorsBackward = false)
            {
            int d = (int)Math.Floor(((double)cval / (double)iSolid) * 255);
            if (d >= 255)
                {
                // Values at or past the solid threshold use the final color directly. This means
                // MixColors is only reached with d below 255, which keeps its segment index plus
                // one inside the list.
                return cola[cola.Count - 1];
                }
            else if (d < iTransparentDown)
                {
                return Color.Transparent;
                }
            else
                {
                return MixColors(cola, iTransparentDown, d, bMixColorsBackward);
                }
            }

        /// <summary>
        /// Splits the range from iTransparentDown to 255 into Count − 1 equal segments and blends
        /// the two colors at the ends of the segment iValue falls in. The result always has full
        /// alpha because FromArgb is given only red, green and blue.
        /// </summary>
        public static Color MixColors(List<Color> cola, int iTransparentDown, int iValue, bool bMixColorsBackward = false)
            {
            if (iValue < iTransparentDown)
                {
                return Color.Transparent;
                }
            // A one-color palette has no segments to blend, so every value at or above the cutoff
            // gets that color.
            if (cola.Count == 1)
                {
                return cola[0];
                }
            else
                {
                double r = ((double)iValue - iTransparentDown) / (double)(255 - iTransparentDown); //0-1 range, this is the perecntage into the color manifest
                // Example with three colors, cutoff 0 and iValue 191: r ≈ 0.749 and the segment
                // width is 0.5, so cb = 1 (between colors 1 and 2).
                short cb = Convert.ToInt16(Math.Floor(r / (1.0f / (cola.Count - 1)))); //Basic color base                     
                // Fraction of the way through the current segment. Continuing the example, 0.249 /
                // 0.5 ≈ 0.498.
                double percentleft = (r % (1.0f / (cola.Count - 1))) / (1.0f / (cola.Count - 1));
                double percentright = 1.0 - percentleft;

                // Backward swaps the weights, so a value near a segment's start leans toward the
                // upper color instead of the lower one.
                if (bMixColorsBackward)
                    {
                    return Color.FromArgb(
                    Convert.ToInt16(Math.Floor(cola[cb].R * percentleft + cola[cb + 1].R * percentright))
                    , Convert.ToInt16(Math.Floor(cola[cb].G * percentleft + cola[cb + 1].G * percentright))
                    , Convert.ToInt16(Math.Floor(cola[cb].B * percentleft + cola[cb + 1].B * percentright))
                    );

                    }
                else
                    {
                    // Forward blend. In the example this gives about 0.502 of color 1 plus 0.498
                    // of color 2.
                    return Color.FromArgb(
                    Convert.ToInt16(Math.Floor(cola[cb].R * percentright + cola[cb + 1].R * percentleft))
                    , Convert.ToInt16(Math.Floor(cola[cb].G * percentright + cola[cb + 1].G * percentleft))
                    , Convert.ToInt16(Math.Floor(cola[cb].B * percentright + cola[cb + 1].B * percentleft))
                    );

                    }
                }
            }

        /// <summary>
        /// Each call creates its own Random. With bSimilar false, every color gets an independent
        /// hue (0 to just under 360), saturation (0.5–1.0) and brightness (0.25–1.0). With bSimilar
        /// true, one base color is drawn and a single component is stepped once per color.
        /// </summary>
        public static List<Color> PickRandomColors(int iCount, bool bSimilar)
            {
            Random r = new Random();
            List<Color> cola = new List<Color>();

            float fHue, fSat, fBri;
            // Direction of the step for the similar palette, drawn once so that every color moves
            // the same way: 1 means up and 0 means down.
            int iChange = r.Next(0, 2);
            int cb;

            if (bSimilar == false)
                {
                for (cb = 0; cb < iCount; cb++)
                    {
                    fHue = r.Next(0, 360) + r.Next(0, 1000) / 1000f;
                    fSat = r.Next(500, 1001) / 1000f;
                    fBri = r.Next(250, 1001) / 1000f;
                    cola.Add(FromAhsb(255, fHue, fSat, fBri));
                    }
                return cola;
                }
            else
                {
                //Pick a single theme shingle item to change
                int iItem = r.Next(1, 4);
                //1 = Hue, 2 = Saturation, 3 = Brightness
                fHue = r.Next(0, 360) + r.Next(0, 1000) / 1000f;
                // The step is applied before the first color is added, so even the first entry
                // differs from this base.
                fSat = r.Next(500, 1001) / 1000f;
                fBri = r.Next(250, 1001) / 1000f;

                // Each iteration builds on the previous color, so the palette walks steadily away
                // from the base in one component.
                for (cb = 0; cb < iCount; cb++)
                    {
                    switch (iItem)
                        {
                        case 1: //Hue
                            if (iChange == 1)
                                fHue = AlterHueByValue(fHue, +15);
                            else
                                fHue = AlterHueByValue(fHue, -15);
                            cola.Add(FromAhsb(255, fHue, fSat, fBri));
                            break;
                        case 2: //Saturation
                            if (iChange == 1)
                                {
                                // Saturation steps by 0.15 and jumps back to 0.5 instead of
                                // passing 1. For example, 0.9 going up gives 0.5, 0.65, 0.8, 0.95,
                                // then 0.5 again.
                                if (fSat + 0.15f <= 1.0f)
                                    {
                                    fSat = fSat + 0.15f;
                                    }
                                else
                                    {
                                    fSat = 0.5f;
                                    }
                                }
                            else
                                {
                                // Going down from a start of at least 0.5, the sequence runs 0.35,
                                // 0.2, 0.05, and the next step would drop below zero, so it resets
                                // to 0.5.
                                if (fSat - 0.15f >= 0.0f)
                                    {
                                    fSat = fSat - 0.15f;
                                    }
                                else
                                    {
                                    fSat = 0.5f;
                                    }
                                }
                            cola.Add(FromAhsb(255, fHue, fSat, fBri));
                            break;
                        case 3: //Brightness
                            // Brightness uses the same ±0.15 stepping with the same reset to 0.5
                            // on either bound.
                            if (iChange == 1)
                                {
                                if (fBri + 0.15f <= 1.0f)
                                    {
                                    fBri = fBri + 0.15f;
                                    }
                                else
                                    {
                                    fBri = 0.5f;
                                    }
                                }
                            else
                                {
                                if (fBri - 0.15f >= 0.0f)
                                    {
                                    fBri = fBri - 0.15f;
                                    }
                                else
                                    {
                                    fBri = 0.5f;
                                    }
                                }
                            cola.Add(FromAhsb(255, fHue, fSat, fBri));
                            break;

                        }  //END SWITCH
                    }  //END FOR

                return cola;
                }  //END IF ELSE
            }  //END FUNC

        /// <summary>
        /// Wraps the shifted hue back into range with a single add or subtract, which is enough for
        /// the ±15 steps used here. For example, 350 + 15 gives 5 and 5 − 15 gives 350. An exact 0
        /// becomes 360, which FromAhsb still accepts.
        /// </summary>
        private static float AlterHueByValue(float fHue, float fAlter)
            {
            fHue += fAlter;
            if (fHue >= 360.0f)
                fHue -= 360.0f;
            else if (fHue <= 0.0f)
                fHue += 360.0f;

            return fHue;
            }

        /// <summary>
        /// Converts hue (degrees), saturation and lightness-style brightness to RGB. Every argument
        /// is range-checked first and throws ArgumentOutOfRangeException if it is outside its
        /// range.
        /// </summary>
        public static Color FromAhsb(int alpha, float hue, float saturation, float brightness)
            {
            if (0 > alpha || 255 < alpha)
                {
                throw new ArgumentOutOfRangeException("alpha", alpha, "Value must be within a range of 0 - 255.");
                }
            if (0f > hue || 360f < hue)
                {
                throw new ArgumentOutOfRangeException("hue", hue, "Value must be within a range of 0 - 360.");
                }
            if (0f > saturation || 1f < saturation)
                {
                throw new ArgumentOutOfRangeException("saturation", saturation, "Value must be within a range of 0 - 1.");
                }
            if (0f > brightness || 1f < brightness)
                {
                throw new ArgumentOutOfRangeException("brightness", brightness, "Value must be within a range of 0 - 1.");
                }

            // Zero saturation is a gray whose three channels all equal brightness × 255.
            if (0 == saturation)
                {
                return Color.FromArgb(alpha, Convert.ToInt32(brightness * 255), Convert.ToInt32(brightness * 255), Convert.ToInt32(brightness * 255));
                }

            float fMax = 0f;
            float fMin = 0f;

            // fMax and fMin are the highest and lowest channel levels. At brightness 0.5 and
            // saturation 1 they are 1 and 0.
            if (0.5 < brightness)
                {
                fMax = brightness - (brightness * saturation) + saturation;
                fMin = brightness + (brightness * saturation) - saturation;
                }
            else
                {
                fMax = brightness + (brightness * saturation);
                fMin = brightness - (brightness * saturation);
                }

            // Sextant 0–5 picks which channel is highest and which is lowest. A hue of exactly 360
            // gives 6, which falls to the default case and comes out the same as hue 0.
            int iSextant = (int)Math.Floor(hue / 60f);
            // Shifting hues from 300 upward to negative values lets the offset below bring them
            // near zero. For example, 330 becomes −30, then −0.5 after dividing by 60.
            if (300f <= hue)
                {
                hue -= 360f;
                }
            hue /= 60f;
            // Recentres the hue within its sextant pair. For hue 90 (sextant 1): 1.5 − 2 = −0.5,
            // and since the sextant is odd, fMid = fMin + 0.5 × (fMax − fMin), which is 0.5 at
            // full saturation.
            hue -= 2f * (float)Math.Floor(((iSextant + 1f) % 6f) / 2f);
            float fMid = 0f;
            if (0 == iSextant % 2)
                {
                fMid = hue * (fMax - fMin) + fMin;
                }
            else
                {
                fMid = fMin - hue * (fMax - fMin);
                }
            int iMax = Convert.ToInt32(fMax * 255);
            int iMin = Convert.ToInt32(fMin * 255);
            int iMid = Convert.ToInt32(fMid * 255);

            // Worked case: hue 120, saturation 1, brightness 0.5 gives sextant 2 and fMid = 0, so
            // the result is (0, 255, 0). Hue 90 gives case 1, (128, 255, 0), because
            // Convert.ToInt32 rounds 127.5 to the even 128.
            switch (iSextant)
                {
                case 1:
                    return Color.FromArgb(alpha, iMid, iMax, iMin);
                case 2:
                    return Color.FromArgb(alpha, iMin, iMax, iMid);
                case 3:
                    return Color.FromArgb(alpha, iMin, iMid, iMax);
                case 4:
                    return Color.FromArgb(alpha, iMid, iMin, iMax);
                case 5:
                    return Color.FromArgb(alpha, iMax, iMin, iMid);
                default:
                    return Color.FromArgb(alpha, iMax, iMid, iMin);
                }
            }

        public static double DegreeToRadian(double angle)
            {
            return System.Math.PI * angle / 180.0;
            }

        public static double RadianToDegree(double angle) 
            {
            return angle * (180.0 / Math.PI);
            }

        /// <summary>
        /// Applies Min first and then Max, so if iMin exceeds iMax the result is iMin. For example,
        /// clamp(5, 10, 0) returns 10.
        /// </summary>
        public static int MathClamp(int iValue, int iMin, int iMax)
            {
            return Math.Max(Math.Min(iValue, iMax), iMin);
            }

        public static float MathClamp(float fValue, float fMin, float fMax)
            {
            return Math.Max(Math.Min(fValue, fMax), fMin);
            }

        public static double MathClamp(double dValue, double dMin, double dMax)
            {
            return Math.Max(Math.Min(dValue, dMax), dMin);
            }

        /// <summary>
        /// Clamping in floating point before the cast makes out-of-range inputs saturate at
        /// int.MinValue or int.MaxValue.
        /// </summary>
        public static int MathFloorToInt(float fValue)
            {
            return (int)Utility.MathClamp(Math.Floor(fValue), int.MinValue, int.MaxValue);
            }

        public static int MathFloorToInt(double dValue)
            {
            return (int)Utility.MathClamp(Math.Floor(dValue), int.MinValue, int.MaxValue);
            }

        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static int MathRoundToInt(float fValue)
            {
            return (int)Utility.MathClamp(Math.Round(fValue), int.MinValue, int.MaxValue);
            }

        public static int MathRoundToInt(double dValue)
            {
            return (int)Utility.MathClamp(Math.Round(dValue), int.MinValue, int.MaxValue);
            }

        /// <summary>
        /// Counts UTC milliseconds since the start of the current year, rebuilt at millisecond
        /// precision, and folds them into the signed int range.
        /// </summary>
        public static int MillisecondsSinceStartOfYearToInt()
            {
            DateTime positiveStart = new DateTime(DateTime.UtcNow.Year, 1, 1);
            DateTime positiveNow = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour, DateTime.UtcNow.Minute, DateTime.UtcNow.Second, DateTime.UtcNow.Millisecond);
            TimeSpan positiveSpan = positiveNow - positiveStart; //Should always be positive!
            long lDivide = (long) Math.Floor(positiveSpan.TotalMilliseconds);

            // A year holds more milliseconds than this divisor, so the count wraps. The remainder
            // lies in 0…4294967293, and subtracting int.MaxValue moves it to
            // −2147483647…2147483646. For example, 1000 ms gives −2147482647.
            Math.DivRem(lDivide, 4294967294, out lDivide);
            lDivide -= int.MaxValue;

            return (int) lDivide;
            }

        /// <summary>
        /// The remainder takes the dividend's sign, so (−7, 3) gives −1. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static int MathRemainer(int iValue, int iDivisor)
            {
            int iRemainer = 0;
            Math.DivRem(iValue, iDivisor, out iRemainer);

            return iRemainer;
            }

        /// <summary>
        /// True for a string of one or more digits only; an empty string gives false.
        /// </summary>
        public static bool IsWholeNumber(string strNumber)
            {
            // Matches any single non-digit character, so a match anywhere means the string is not
            // a whole number.
            Regex regex = new Regex("[^0-9]");
            return strNumber.Length > 0 && !regex.IsMatch(strNumber);
            }

        /// <summary>
        /// DBNull, null and values Convert.ToBoolean cannot handle all give false. For example, the
        /// string "1" throws inside the try and comes back false, while "True" gives true.
        /// </summary>
        public static bool GetObjectBooleanValue(object oValue)
            {
            bool HackBack = false;
            if (oValue is System.DBNull) return HackBack;
            if (oValue == null) return HackBack;

            try
                {
                HackBack = System.Convert.ToBoolean(oValue);
                }
            catch
                {

                }

            return HackBack;
            }

        public static DateTime GetObjectDateTimeValue(object oValue)
            {
            DateTime HackBack = new DateTime(1970, 1, 1);

            // Input whose trimmed text is two characters or fewer, or that fails to parse, keeps
            // the fixed default date set above.
            if (oValue is System.DBNull == false)
                {
                if (System.Convert.ToString(oValue).Trim().Length > 2)
                    {
                    try
                        {
                        HackBack = System.Convert.ToDateTime(oValue);
                        }
                    catch
                        {
                        HackBack = new DateTime(1970, 1, 1);
                        }
                    }
                }

            return HackBack;
            }
       
       /// <summary>
       /// Tidies a decimal string before it is matched. ".5" becomes "0.5", "5." becomes "5" and
       /// "." becomes "0". A string with several dots is joined back unchanged, so it later fails
       /// the pattern.
       /// </summary>
       private static string GetObjectDecimalString(string sTemp)
            {
            if (sTemp.Trim().Length > 0)
                {
                if (sTemp.Contains("."))
                    {
                    string[] sTempArray = sTemp.Split('.');
                    if (sTempArray[0].Trim().Length == 0)
                        {
                        sTempArray[0] = "0";
                        }
                    if (sTempArray[1].Trim().Length == 0)
                        {
                        sTemp = sTempArray[0];
                        }
                    else
                        {
                        sTemp = string.Join(".", sTempArray);
                        }
                    }
                }

            return sTemp;
            }

        public static decimal GetObjectDecimalValue(object oValue)
            {
            decimal HackBack = new decimal(0);
            string sTemp = GetObjectDecimalString(Convert.ToString(oValue));
            // Accepts only an optional leading minus, digits and an optional fraction, with no
            // plus sign, exponent, spaces or group separators. For example, "-3.25" parses and
            // "1,5" gives 0.
            Regex dec = new Regex(@"^[-]?\d+(\.\d+)?$");

            if (dec.IsMatch(sTemp))
                {
                // The invariant culture makes the dot the decimal separator whatever the machine's
                // locale is.
                HackBack = Convert.ToDecimal(sTemp, System.Globalization.CultureInfo.InvariantCulture);
                }

            return HackBack;
            }

        /// <summary>
        /// Same rules as GetObjectDecimalValue, returning a double.
        /// </summary>
        public static double GetObjectDoubleValue(object oValue)
            {
            double HackBack = 0;
            string sTemp = GetObjectDecimalString(Convert.ToString(oValue));
            Regex dec = new Regex(@"^[-]?\d+(\.\d+)?$");

            if (dec.IsMatch(sTemp))
                {
                HackBack = Convert.ToDouble(sTemp, System.Globalization.CultureInfo.InvariantCulture);
                }

            return HackBack;
            }

        /// <summary>
        /// Accepts only digit strings, optionally with one minus sign that must be the first
        /// character. For example, "-42" gives −42, while "4-2", "12.0" and "" give 0.
        /// </summary>
        public static int GetObjectIntValue(object oValue)
            {
            int HackBack = 0;

            if (Utility.IsWholeNumber(Convert.ToString(oValue)))
                {
                HackBack = Convert.ToInt32(oValue);
                }
            else
                {
                // LastIndexOf equal to 0 means the only minus sign is the leading one.
                if (Convert.ToString(oValue).LastIndexOf("-") == 0)
                    {
                    if (Utility.IsWholeNumber(Convert.ToString(oValue).Remove(0, 1)))
                        {
                        HackBack = Convert.ToInt32(oValue);
                        }
                    }
                }

            return HackBack;
            }

        public static string GetObjectStringValue(object oValue)
            {
            return Convert.ToString(oValue);
            }

        /// <summary>
        /// Out-of-range integers saturate instead of wrapping: 300 gives 255 and −5 gives 0.
        /// Anything GetObjectIntValue rejects gives 0.
        /// </summary>
        public static byte GetObjectByteValue(object oValue)
            {
            int i = GetObjectIntValue(oValue);
            return (byte)MathClamp(i, 0, 255);
            }

        /// <summary>
        /// Allows only ASCII letters, digits, spaces and underscores. A null or empty input is
        /// false.
        /// </summary>
        public static bool IsAlphaNumericSpace(string sInput)
            {
            bool bHackBack = false;

            if (sInput == null)
                return bHackBack;
            if (sInput.Length == 0)
                return bHackBack;

            Regex alphaNumericSpaceCheck = new Regex("^[a-zA-Z0-9 _]+$");
            return alphaNumericSpaceCheck.IsMatch(sInput);            
            }

        public static bool HasNoExcapes(string sInput)
            {
            bool bHackBack = false;

            if (sInput == null)
                return bHackBack;

            // True only when none of the listed characters or sequences appears.
            Regex escapeCheck = new Regex("[;'\\/]|--|xp_");
            return !escapeCheck.IsMatch(sInput);
            }

        /// <summary>
        /// Hours left until the next :00 or :30 of local time. At 10:17:30, 17 mod 30 = 17, and (13
        /// − 0.5) / 60 ≈ 0.208. Exactly on the half hour it returns 0.5.
        /// </summary>
        public static double TimeInHoursToHalfHour()
            {
            int iOut = 0;
            Math.DivRem(DateTime.Now.Minute, 30, out iOut);

            return ((double)(30 - iOut) - ((double)DateTime.Now.Second / 60.0f)) / 60.0f;
            }

        public static string GetDateNowFormatted()
            {
            // Uses the current culture's short date and time formats, so the text varies by
            // locale.
            return DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            }

        /// <summary>
        /// Retrun time since in a verbal sense
        /// </summary>
        public static string GetTimeSinceFormatted(TimeSpan ts, bool bAbbrivated)
            {
            // Builds at most two units, largest first, with each piece preceded by a space. Days
            // appear whenever the span is at least one day; smaller units are skipped when their
            // component is zero. For example, 1 day 0 h 5 min 3 s abbreviated gives " 1d 5m", and
            // 90 s in full gives " 1 minute 30 seconds". Zero or negative spans give an empty
            // string.
            StringBuilder sb = new StringBuilder();
            // Counts the units written so far; once it reaches 2, the remaining smaller units are
            // dropped.
            int ictr = 0;

            if (ts.TotalDays >= 1)
                {
                if (ictr < 2)
                    {
                    ictr++;
                    sb.Append(" ");
                    sb.Append(ts.Days);
                    if (bAbbrivated == true)
                        {
                        sb.Append("d");
                        }
                    else
                        {
                        if (ts.Days > 1)
                            sb.Append(" days");
                        else
                            sb.Append(" day");
                        }
                    }
                }

            if (ts.TotalHours >= 1)
                {
                if (ts.Hours != 0)
                    {
                    if (ictr < 2)
                        {
                        ictr++;
                        sb.Append(" ");
                        sb.Append(ts.Hours);
                        if (bAbbrivated == true)
                            {
                            sb.Append("h");
                            }
                        else
                            {
                            if (ts.Hours > 1)
                                sb.Append(" hours");
                            else
                                sb.Append(" hour");
                            }
                        }
                    }
                }

            if (ts.TotalMinutes >= 1)
                {
                if (ts.Minutes != 0)
                    {
                    if (ictr < 2)
                        {
                        ictr++;
                        sb.Append(" ");
                        sb.Append(ts.Minutes);
                        if (bAbbrivated == true)
                            {
                            sb.Append("m");
                            }
                        else
                            {
                            if (ts.Minutes > 1)
                                sb.Append(" minutes");
                            else
                                sb.Append(" minute");
                            }
                        }
                    }
                }

            if (ts.TotalSeconds >= 1)
                {
                if (ts.Seconds != 0)
                    {
                    if (ictr < 2)
                        {
                        ictr++;
                        sb.Append(" ");
                        sb.Append(ts.Seconds);
                        if (bAbbrivated == true)
                            {
                            sb.Append("s");
                            }
                        else
                            {
                            if (ts.Seconds > 1)
                                sb.Append(" seconds");
                            else
                                sb.Append(" second");
                            }
                        }
                    }
                }

            if (ts.TotalMilliseconds >= 1)
                {
                if (ts.Milliseconds != 0)
                    {
                    if (ictr < 2)
                        {
                        ictr++;
                        sb.Append(" ");
                        sb.Append(ts.Milliseconds);
                        if (bAbbrivated == true)
                            {
                            sb.Append("ms");
                            }
                        else
                            {
                            if (ts.Milliseconds > 1)
                                sb.Append(" milliseconds");
                            else
                                sb.Append(" millisecond");
                            }
                        }
                    }
                }

            return sb.ToString();
            }

        /// <summary>
        /// Any exception while opening or reading returns an empty string, so a missing file looks
        /// the same as an empty one.
        /// </summary>
        public static string OpenFile(string sFile)
            {
            try
                {
                using (StreamReader sr = new StreamReader(sFile))
                    {
                    return sr.ReadToEnd();
                    }
                }
            catch (Exception)
                {

                }
            return string.Empty;
            }

        /// <summary>
        /// ssSettings lists alternative key names separated by '|'. Each name is tried as written,
        /// then in lower case, then in upper case, and the first non-empty value is returned and
        /// logged. For example, "Width|w" against a key "WIDTH" with value 64 returns "64".
        /// </summary>
        public static string JSONGetFirstAvailableSetting(JObject oJObject, string ssSettings)
            {
            StringBuilder sb = new StringBuilder();
            string value = string.Empty;

            foreach (string setting in ssSettings.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                if (oJObject[setting] != null)
                    {
                    value = Convert.ToString(oJObject[setting], System.Globalization.CultureInfo.InvariantCulture);
                    }
                else if (oJObject[setting.ToLower()] != null)
                    {
                    value = Convert.ToString(oJObject[setting.ToLower()], System.Globalization.CultureInfo.InvariantCulture);
                    }
                else if (oJObject[setting.ToUpper()] != null)
                    {
                    value = Convert.ToString(oJObject[setting.ToUpper()], System.Globalization.CultureInfo.InvariantCulture);
                    }

                // An existing key whose value is an empty string counts as missing, so the search
                // moves on. Because only a non-empty value returns, value is always empty at the
                // start of each later iteration.
                if (value.Length > 0)
                    {
                    sb.Append(setting);
                    sb.Append(" - ");
                    sb.Append(value);
                    Debug.Log(1, "JSON Setting", sb.ToString());
                    return value;
                    }
                }

            // The builder is still empty here, because it is only written to just before a
            // successful return.
            sb.Append("Setting not found: ");
            sb.Append(ssSettings);
            Debug.Log(DebugLevel.Detailed, "JSON Setting", sb.ToString());
            return string.Empty;
            }

        /// <summary>
        /// Turns a wall setting into a 0–255 density. The matching is case-sensitive, so only the
        /// listed lower-case words are recognized.
        /// </summary>
        public static int Setting_WallWordsToValue(string sValue)
            {
            if (sValue.Length == 0)
                return 0;

            switch (sValue)
                {
                case "solid":
                case "wall":
                case "full":
                    return 255;

                case "air":
                case "empty":
                case "zero":
                    return 0;

                case "half":
                    // Rounds 127.5 half to even, giving 128.
                    return MathRoundToInt(255 * 0.5);

                default:
                    // Numbers above 0 and up to 1 are treated as fractions: 0.25 gives 64 and "1"
                    // gives 255. Other numbers are only rounded and not clamped, so "2" gives 2
                    // and "300" gives 300. Unparseable text gives 0.
                    double d = GetObjectDoubleValue(sValue);
                    if (d > 0 && d <= 1)
                        return MathRoundToInt(255 * d);
                    else
                        return MathRoundToInt(d);
                }
            }


        //END CLASS
        }
    }
