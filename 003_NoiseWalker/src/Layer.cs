using System;
using System.Collections.Generic;
using System.Linq;
using UtilityAki;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace NoiseWalker
{
    /// <summary>
    /// A render layer. Render produces this layer's own value for a point through deleRender, and
    /// FilterValues merges it into the value already accumulated in the point.
    /// </summary>
    public abstract class Layer : IComparable<Layer>
    {
        public List<StepFunction> oaStepFunction = new List<StepFunction>();
        protected DelegateRender deleRender;

        /// <summary>
        /// 255 means uncapped; any smaller value limits each step in FilterValues.
        /// </summary>
        byte _iCapLayerDeviation = 255;
        JObject _oJOFilterByJSON = JSONAki.JSONParseJObject("{\"Filter\": []}");

        #region Filter Control

        public enum Filter
        {
            /// <summary>
            /// value = amAbove - amSelf
            /// </summary>
            Difference,
            /// <summary>
            /// value = amSelf - amAbove
            /// </summary>
            DifferenceNegitive,
            /// <summary>
            /// value = amSelf * amAbove / 255
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            Multiply,
            /// <summary>
            /// value = amSelf * amAbove / 255 + amSelf
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            MultiplyPlusSelf,
            /// <summary>
            /// value = amSelf * amAbove / 255 + amAbove
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            MultiplyPlusPrev,
            /// <summary>
            /// value = sqrt(amSelf * amAbove / 255) * 255
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            MultiplyThenSqrt,
            /// <summary>
            /// value = sqrt(amSelf * amAbove / 255) * 255 + amSelf
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            MultiplyPlusSelfThenSqrt,
            /// <summary>
            /// value = sqrt(amSelf * amAbove / 255) * 255 + amAbove
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            MultiplyPlusPrevThenSqrt,
            /// <summary>
            /// value = amSelf
            /// </summary>
            Opaque,
            /// <summary>
            /// value = amSelf + amAbove
            /// </summary>
            Sum,
            /// <summary>
            /// Calculate value using a compoetely seperate JSON object.  Designed to be used with another noise render selected ran with settings that do not effect this one.
            /// 
            /// If slef is not transparent and above is transparent (includes Ignore), self is copied directly.
            /// If self is transparent, no value is altered.
            /// </summary>
            FilterByJSON
        }

        [Category("Image"), Description("Alters how lower layers change this layer. Opaque means no interaction."), DisplayName("Filter"), TypeConverterAttribute(typeof(FilterConverter))]
        public Filter enumFilter { get { return _enumFilter; } set { _enumFilter = value; } }
        Filter _enumFilter;

        public enum FilterAllows { Any, Darken, Lighten }

        [Category("Image"), Description("Which direction is a value able to change in this layer? Darken: Values may only lower. Lighten: Values may only rise."), DisplayName("Filter Allows"), TypeConverterAttribute(typeof(FilterAllowsConverter))]
        public FilterAllows enumAllows { get { return _enumFilterAllows; } set { _enumFilterAllows = value; } }

        [Category("Image"), Description("Value may not change from the previous layer more then this amount."), DisplayName("Max Deviation")]
        public byte iCapLayerDeviation { get { return _iCapLayerDeviation; } set { _iCapLayerDeviation = value; } }

        public JObject oJOFilterByJSON { get { return _oJOFilterByJSON; } set { _oJOFilterByJSON = value; } }

        FilterAllows _enumFilterAllows;
        #endregion

        /// <summary>
        /// deleRender must be assigned by the subclass constructor; DelegatesCheck enforces this.
        /// </summary>
        public void Render(RenderPoint oPoint)
        {
            RenderResponse oAbove = deleRender.Invoke(oPoint);
            FilterValues(oPoint, oAbove);
        }
        /// <summary>
        /// Order matters. Ignore leaves the point untouched and Transparent clears it. A point that
        /// is still transparent simply takes this layer's value, because there is nothing to blend
        /// with. Only after that are blending, the cap, the direction rule and the final clamp
        /// applied.
        /// </summary>
        public void FilterValues(RenderPoint oPoint, RenderResponse oAbove)
        {
            if (oAbove.oValue == RenderResponse.Value.Ignore) return;
            if (oAbove.oValue == RenderResponse.Value.Transparent) { oPoint.isTransparent = true; oPoint.iValue = 0; return; }

            // Is rendered but empty?  Then it can't filter.  Just stamp the value.
            if (oPoint.isTransparent == true) { oPoint.isTransparent = false; oPoint.iValue = oAbove.iValue; return; }

            double dc = 0;

            switch (enumFilter)
            {
                case Filter.Multiply:
                    // Normalised product. For example, 128 and 255 give 128, and anything combined
                    // with 0 gives 0.
                    dc = ((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255) * 255;
                    break;
                case Filter.MultiplyPlusPrev:
                    dc = ((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255) * 255 + oPoint.iValue;
                    break;
                case Filter.MultiplyPlusPrevThenSqrt:
                    dc = Math.Sqrt(((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255)) * 255 + oPoint.iValue;
                    break;
                case Filter.MultiplyPlusSelf:
                    dc = ((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255) * 255 + oAbove.iValue;
                    break;
                case Filter.MultiplyPlusSelfThenSqrt:
                    dc = Math.Sqrt(((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255)) * 255 + oAbove.iValue;
                    break;
                case Filter.MultiplyThenSqrt:
                    dc = Math.Sqrt(((double)oPoint.iValue / 255) * ((double)oAbove.iValue / 255)) * 255;
                    break;
                case Filter.Opaque:
                    // This layer's value replaces the accumulated one.
                    dc = oAbove.iValue;
                    break;
                case Filter.Sum:
                    dc = oAbove.iValue + oPoint.iValue;
                    break;
                case Filter.Difference:
                    dc = oPoint.iValue - oAbove.iValue;
                    break;
                case Filter.DifferenceNegitive:
                    dc = oAbove.iValue - oPoint.iValue;
                    break;
                case Filter.FilterByJSON:
                    dc = FilterByJSON.GetNewValue(oJOFilterByJSON, oPoint.iValue, oAbove.iValue);
                    break;
                default: throw new Exception("Non-existant Filter type.  Needs created.");
            }

            // Cap difference.
            if (_iCapLayerDeviation < 255) dc = Utility.MathClamp(dc, (double)oPoint.iValue - (double)_iCapLayerDeviation, (double)oPoint.iValue + (double)_iCapLayerDeviation);

            switch (enumAllows)
            {
                case FilterAllows.Any: break;
                // With Darken, the result never rises above the current value.
                case FilterAllows.Darken: dc = Math.Min(dc, (double)oPoint.iValue); break;
                // With Lighten, the result never falls below the current value.
                case FilterAllows.Lighten: dc = Math.Max(dc, (double)oPoint.iValue); break;
                default: throw new Exception("Non-existant FilterAllows type.  Needs created.");
            }

            // Sums and differences can leave 0..255, so the result is clamped and rounded here, as
            // the last step.
            oPoint.iValue = (int)(Math.Round(Utility.MathClamp(dc, 0, 255)));
        }
        public abstract void Prepare();
        public abstract void Dismiss();
        public abstract void ReadSetting(JObject oJObject);
        public abstract JObject ExportSetting();
        public abstract void AnimationFrameStep(int iFrame);
        public void DelegatesCheck()
        {
            // The message is logged and the same text is thrown, so a layer without a delegate
            // fails before rendering.
            if (deleRender == null) { Debug.Log(DebugLevel.Error, "Layer.DelegatesCheck", Debug.DebugInfo.None, this.ToString() + " failed to assign a Render Delegate. This prevents the layer from working correctly."); throw new Exception(this.ToString() + " failed to assign a Render Delegate. This prevents the layer from working correctly.");  }
        }

        public int CompareTo(Layer oOtherLayer) { return GetType().Name.CompareTo(oOtherLayer.GetType().Name); }
        public static Layer[] GetAllLayers() { return ReflectiveEnumerator.GetEnumerableOfType<Layer>().ToArray(); }
        /// <summary>
        /// The match ignores case. An unknown name returns null.
        /// </summary>
        public static Layer GetLayerByName(string sName)
        {
            foreach (Layer x in ReflectiveEnumerator.GetEnumerableOfType<Layer>().ToArray())
                if (x.GetType().Name.ToLower() == sName.ToLower()) return x;
            return null;
        }
    }
}
