/*
 * Keeps an ordered list of filter names under a JObject's "Filter" key and applies that list to
 * pixel values. AddFilter appends a FilterTypes name to the array and creates the array when it is
 * absent. GetNewValue later walks the array in order, maps each name back through
 * GetFilterTypeByName and folds it into one running value.
 */
using System;
using Newtonsoft.Json.Linq;
using UtilityAki;
namespace NoiseWalker
{
    public static class FilterByJSON
    {
        /// <summary>
        /// These member names are what AddFilter stores. GetFilterTypeByName matches them
        /// case-insensitively against these same spellings.
        /// </summary>
        public enum FilterTypes
        {
            Multiply,
            AddSelf,
            AddPrevious,
            SquareRoot,
            Difference,
            DifferenceNegitive,
            Opaque,
            Sum
        }

        /// <summary>
        /// JSON in JSONString out.
        /// </summary>
        public static string AddFilter(string sJSON, FilterTypes oFilterType)
        {
            // The string overload parses through JSONAki.JSONTryParseJObject, delegates to the
            // JObject overload and serialises the changed object back to text.
            JObject oJObject = JSONAki.JSONTryParseJObject(sJSON);
            return AddFilter(oJObject, oFilterType).ToString();
        }

        /// <summary>
        /// Lower-cases the name before matching, so "Sum" and "SUM" both give FilterTypes.Sum. Any
        /// other string, including an empty one, throws.
        /// </summary>
        public static FilterTypes GetFilterTypeByName(string sName)
        {
            switch (sName.ToLower())
            {
                case "multiply":
                    return FilterTypes.Multiply;
                case "addself":
                    return FilterTypes.AddSelf;
                case "addprevious":
                    return FilterTypes.AddPrevious;
                case "squareroot":
                    return FilterTypes.SquareRoot;
                case "difference":
                    return FilterTypes.Difference;
                case "differencenegitive":
                    return FilterTypes.DifferenceNegitive;
                case "opaque":
                    return FilterTypes.Opaque;
                case "sum":
                    return FilterTypes.Sum;
            }

            throw new System.Exception("FilterByJSON:GetFilterTypeByName provided unreconized string.");
        }

        /// <summary>
        /// JObject in JObject out.
        /// </summary>
        public static JObject AddFilter(JObject oJObject, FilterTypes oFilterType)
        {
            // Makes sure the key exists, reads it back as an array, appends the enum's name and
            // stores the array under the key again. Calling it twice with Multiply leaves
            // ["Multiply","Multiply"].
            JArray jaFilter = new JArray();

            if (oJObject["Filter"] == null)
                oJObject["Filter"] = jaFilter;

            jaFilter = JSONAki.JSONTryParseJArray(oJObject["Filter"]);
            jaFilter.Add(oFilterType.ToString());
            oJObject["Filter"] = jaFilter;
            return oJObject;
        }

        /// <summary>
        /// Starts from dPrev and applies each listed filter in array order, each step working on
        /// the previous step's output while dPrev and dAbove stay fixed. With dPrev 100, dAbove 200
        /// and ["AddSelf","Multiply"], AddSelf clamps 300 to 255 and Multiply then gives
        /// 255*200/255 = 200. An empty array returns dPrev unchanged.
        /// </summary>
        public static double GetNewValue(JObject oJFilter, double dPrev, double dAbove)
        {
            double dOutput = dPrev;
            foreach (JToken oFilter in JSONAki.JSONTryParseJArray(oJFilter["Filter"]))
            {
                switch (GetFilterTypeByName(oFilter.ToString()))
                {
                    case FilterTypes.Multiply:
                        // Scales both values to 0..1, multiplies and rescales, which equals
                        // dOutput*dAbove/255. 128 against 255 stays 128.
                        dOutput = dOutput / 255 * (dAbove / 255) * 255;
                        break;

                    case FilterTypes.AddPrevious:
                        // Adds the original dPrev, not the running value, then clamps to 0..255.
                        dOutput = MathAki.Clamp(dOutput + dPrev, 0d, 255d);
                        break;

                    case FilterTypes.AddSelf:
                        dOutput = MathAki.Clamp(dOutput + dAbove, 0d, 255d);
                        break;

                    // Difference, DifferenceNegitive and Sum are not clamped, so results can leave
                    // 0..255: 50 minus 200 gives -150.
                    case FilterTypes.Difference:
                        dOutput = dOutput - dAbove;
                        break;

                    case FilterTypes.DifferenceNegitive:
                        dOutput = dAbove - dOutput;
                        break;

                    case FilterTypes.Opaque:
                        dOutput = dAbove;
                        break;

                    case FilterTypes.SquareRoot:
                        // Math.Sqrt of a negative running value gives NaN.
                        dOutput = System.Math.Sqrt(dOutput);
                        break;

                    case FilterTypes.Sum:
                        dOutput = dOutput + dAbove;
                        break;

                    default:
                        throw new System.Exception("FilterByJSON:GetNewValue asked to filter by unknown type.");
                }
            }

            return dOutput;
        }
    }
}
