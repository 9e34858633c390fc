/*
 * Base for per-frame value generators: each subclass computes a number from a frame index in Step
 * and moves its settings to and from JSON. Subclasses are found by reflection, matched by type
 * name regardless of case, and restored from a JSON array in array order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NoiseWalker
{
    public abstract class StepFunction : IComparable<StepFunction>
    {
        /// <summary>
        /// Set from the VariableName setting by the subclasses shown; empty until then.
        /// </summary>
        public string sVariableName = string.Empty;
        /// <summary>
        /// The subclasses shown compute from iFrame alone and ignore dPreviousFrameValue.
        /// </summary>
        public abstract double Step(int iFrame, double dPreviousFrameValue = 0);
        public abstract void ReadSetting(JObject oJObject);
        public abstract JObject ExportSetting();
        /// <summary>
        /// Orders by type name, so sorting the result of GetAllStepFunction makes it alphabetical.
        /// </summary>
        public int CompareTo(StepFunction oOtherFunction) { return GetType().Name.CompareTo(oOtherFunction.GetType().Name); }
        public static StepFunction[] GetAllStepFunction() { return ReflectiveEnumerator.GetEnumerableOfType<StepFunction>().ToArray(); }
        public static StepFunction GetStepFunctionByName(string sName)
        {
            // Both sides are lowered, so "stepfunction_slope" finds StepFunction_Slope. The first
            // match wins, and null means no type matched.
            foreach (StepFunction x in ReflectiveEnumerator.GetEnumerableOfType<StepFunction>().ToArray())
                if (x.GetType().Name.ToLower() == sName.ToLower()) return x;
            return null;
        }
        public static JArray ExportSettings(List<StepFunction> oaStepFunction) {
            JArray JA = new JArray();
            foreach (StepFunction SF in oaStepFunction) JA.Add(SF.ExportSetting());
            return JA;
        }
        public static List<StepFunction> ReadSettings(JArray oJA)
        {
            List<StepFunction> oaStepFunction = new List<StepFunction>();
            // Each element must be a JObject or the foreach cast throws. A single bad entry aborts
            // the whole read.
            foreach (JObject JO in oJA)
            {
                oaStepFunction.Add(ReadSetting_Static(JO));
            }
            return oaStepFunction;
        }
        /// <summary>
        /// Reads "Name" to pick the concrete type and then lets that type read its own fields. An
        /// entry with no name throws before any lookup, and one with an unknown name after it.
        /// </summary>
        public static StepFunction ReadSetting_Static(JObject oJObject)
        {
            string sName = string.Empty;
            sName = Utility.JSONGetFirstAvailableSetting(oJObject, "Name");
            if (sName.Length == 0) { throw new Exception("StepFunction was asked to read a setting for an entry without a name."); }
            StepFunction SF = GetStepFunctionByName(sName);
            if (SF == null) { throw new Exception("StepFunction was asked to read a setting for an unknown name: " + sName); }
            SF.ReadSetting(oJObject);
            return SF;
        }
        /// <summary>
        /// Prints the exported JSON, so debug output matches what would be saved.
        /// </summary>
        public override string ToString() { return ExportSetting().ToString(); }
    }
}
