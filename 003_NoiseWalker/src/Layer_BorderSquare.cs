/*
 * Renders a square border that is solid at the image edges and fades toward the center. Each
 * pixel's value comes from its distance to the nearest edge. That distance is a fraction of each
 * axis's own size, or, for the Widest and Narrowest widths, a multiple of one thickness that
 * Prepare computes from the larger or smaller side. In those two modes Prepare must therefore run
 * before Render. ReadSetting and ExportSetting carry the settings through JSON, and the two
 * converters present the enum properties as text.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace NoiseWalker
{
    public class Layer_BorderSquare : Layer
    {
        
        /// <summary>
        /// Distance from the edge, as a fraction, within which a Square border is fully 255.
        /// </summary>
        public double fBorderSolid {get;set;}

        /// <summary>
        /// Distance at which the fade reaches 0. It is expected to be larger than fBorderSolid,
        /// since the fade divides by their difference.
        /// </summary>
        public double fBorderGradiant { get; set; }

        /// <summary>
        /// Square returns 0 past the fade. SquareOpen returns RenderResponse(false) there instead
        /// and has no solid band.
        /// </summary>
        public enum BorderType
        {
            Square,
            SquareOpen,
        }
        [Category("Image")]
        [TypeConverter(typeof(BorderTypeConverter)),
        Description(""),
        DisplayName("Border Type")]
        public BorderType enumBorder { get; set; }

        /// <summary>
        /// Default measures each axis against its own size, while Widest and Narrowest measure both
        /// axes against the larger or smaller side. For a 256×128 image and fBorderGradiant 0.2,
        /// Default fades over 51.2 px left and right and 25.6 px top and bottom. Widest fades over
        /// 51.2 px on all sides, and Narrowest over 25.6 px.
        /// </summary>
        public enum BorderWidth
        {
            Default,
            Widest,
            Narrowest
        }    
        [TypeConverter(typeof(BorderWidthConverter)),
        Description(""),Category("Image"),
        DisplayName("Border Width")]
        public BorderWidth enumBorderWidth { get; set; }

        public int iWidth {get; set;}
        public int iHeight {get; set;}
        /// <summary>
        /// Set by Prepare for Widest and Narrowest. It stays 0 until then, and Render's divisions
        /// would give infinity, or NaN on an edge.
        /// </summary>
        private int iTargetThickness = 0;

        public Layer_BorderSquare()
        {
            this.deleRender = new DelegateRender(this.Render);
            this.iWidth = 256;
            this.iHeight = 256;
            this.fBorderSolid = 0.01d;
            this.fBorderGradiant = 0.2d;
            this.enumBorder = Layer_BorderSquare.BorderType.Square;
            this.enumBorderWidth = Layer_BorderSquare.BorderWidth.Default;
        }

        /// <summary>
        /// Reads JSON to set vars.
        /// </summary>
        /// <param name="oJObject"></param>
        public override void ReadSetting(JObject oJObject)
        {
            string sTemp;
            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fBorderSolid|BorderSolid");
            if (sTemp.Length > 0)
                this.fBorderSolid = Utility.GetObjectDoubleValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "fBorderGradiant|BorderGradiant");
            if (sTemp.Length > 0)
                this.fBorderGradiant = Utility.GetObjectDoubleValue(sTemp);

            // Border names are matched case-insensitively, and an unknown name leaves the current
            // value.
            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "enumBorder|Border");
            if (sTemp.Length > 0)
            {
                switch (sTemp.ToLower())
                {
                    case "square":
                        this.enumBorder = Layer_BorderSquare.BorderType.Square;
                        break;

                    case "squareopen":
                        this.enumBorder = Layer_BorderSquare.BorderType.SquareOpen;
                        break;
                }
            }

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "enumBorderWidth|BorderWidth");
            if (sTemp.Length > 0)
            {
                switch (sTemp.ToLower())
                {
                    case "default":
                        this.enumBorderWidth = Layer_BorderSquare.BorderWidth.Default;
                        break;

                    case "narrowest":
                        this.enumBorderWidth = Layer_BorderSquare.BorderWidth.Narrowest;
                        break;

                    case "widest":
                        this.enumBorderWidth = Layer_BorderSquare.BorderWidth.Widest;
                        break;
                }
            }

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "iWidth|Width");
            if (sTemp.Length > 0)
                this.iWidth = Utility.GetObjectIntValue(sTemp);

            sTemp = Utility.JSONGetFirstAvailableSetting(oJObject, "iHeight|Height");
            if (sTemp.Length > 0)
                this.iHeight = Utility.GetObjectIntValue(sTemp);
        }

        /// <summary>
        /// Creates a JSON object with current vars.
        /// </summary>
        /// <returns></returns>
        public override JObject ExportSetting()
        {
            // Enum values are written as names that ReadSetting lower-cases before matching, so
            // the different capitalisation of the two keys still reads back.
            JObject oJObject = new JObject();
            oJObject.Add("name", "layer_bordersquare");
            oJObject.Add("fBorderSolid", this.fBorderSolid);
            oJObject.Add("fBorderGradiant", this.fBorderGradiant);
            switch (this.enumBorder)
            {
                case BorderType.Square:
                    oJObject.Add("enumBorder","square");
                    break;
                case BorderType.SquareOpen:
                    oJObject.Add("enumBorder", "squareopen");
                    break;
            }
            switch (this.enumBorderWidth)
            {
                case BorderWidth.Default:
                    oJObject.Add("enumBorderWidth","Default");
                    break;
                case BorderWidth.Narrowest:
                    oJObject.Add("enumBorderWidth","Narrowest");
                    break;
                case BorderWidth.Widest:
                    oJObject.Add("enumBorderWidth","Widest");
                    break;
            }
            oJObject.Add("iWidth", this.iWidth);
            oJObject.Add("iHeight", this.iHeight);
            return oJObject;
        }

        /// <summary>
        /// Returns the "noise level" value from 0 to 255.
        /// </summary>
        /// <param name="oPoint"></param>
        /// <returns></returns>
        private RenderResponse Render(RenderPoint oPoint)
        {
            double fXDeviation =0d;
            double fYDeviation = 0d;
            switch (this.enumBorderWidth)
            {
                case BorderWidth.Default:
                    // Distance to the nearer of the two edges on each axis, as a fraction of that
                    // axis's size: 0 on an edge, 0.5 at the center.
                    fXDeviation = Math.Min((double)oPoint.iX / (double)this.iWidth, ((double)this.iWidth - (double)oPoint.iX) / (double)this.iWidth);
                    fYDeviation = Math.Min((double)oPoint.iY / (double)this.iHeight, ((double)this.iHeight - (double)oPoint.iY) / (double)this.iHeight);
                    break;
                case BorderWidth.Widest:
                case BorderWidth.Narrowest:
                    fXDeviation = Math.Min((double)oPoint.iX / (double)this.iTargetThickness, ((double)this.iWidth - (double)oPoint.iX) / (double)this.iTargetThickness);
                    fYDeviation = Math.Min((double)oPoint.iY / (double)this.iTargetThickness, ((double)this.iHeight - (double)oPoint.iY) / (double)this.iTargetThickness);
                    break;
            }

            // The nearer of the horizontal and vertical distances decides the value, which gives
            // the square shape.
            double fDeviation = Math.Min(fXDeviation, fYDeviation);
            switch (this.enumBorder)
            {
                case BorderType.Square:
                    if (fDeviation > this.fBorderGradiant)
                        return new RenderResponse(0);
                    if (fDeviation < this.fBorderSolid)
                        return new RenderResponse(255);
                    // Linear fade from 255 at fBorderSolid to 0 at fBorderGradiant. With the
                    // defaults on 256×256, pixel (128, 20) has deviation 20/256 ≈ 0.078 and fTemp
                    // ≈ 0.068/0.19 ≈ 0.359, so the result is 255 − floor(91.4) = 164.
                    double fTemp = (fDeviation - this.fBorderSolid) / (this.fBorderGradiant - this.fBorderSolid);
                    if (fTemp >= 1)
                        return new RenderResponse(0);

                    return new RenderResponse(255 - Convert.ToInt32(Math.Floor(fTemp * 255)));
                case BorderType.SquareOpen:
                    {
                        if (fDeviation > this.fBorderGradiant)
                            return new RenderResponse(false);
                        // Same fade with no solid band. Below fBorderSolid the value keeps rising
                        // past 255, so deviation 0 with the defaults gives 255 − floor(−13.4) =
                        // 269.
                        return new RenderResponse(255 - Convert.ToInt32(Math.Floor(((fDeviation - this.fBorderSolid) / (this.fBorderGradiant - this.fBorderSolid)) * 255)));
                    }
                default:
                    return new RenderResponse(false);
            }
        }

        /// <summary>
        /// Used to establish a pre-render state. Some noises, like Voronoi, need to
        /// create a list of points prior to rendering any one point.
        /// </summary>
        public override void Prepare()
        {
            // Only Narrowest and Widest set iTargetThickness. Default leaves it as it was, because
            // Render does not read it in that mode.
            switch (this.enumBorderWidth)
            {
                case BorderWidth.Narrowest:
                    this.iTargetThickness = Math.Min(this.iWidth,this.iHeight);
                    break;

                case BorderWidth.Widest:
                    this.iTargetThickness = Math.Max(this.iWidth,this.iHeight);
                    break;
            }
        }

        /// <summary>
        /// When a animation is done, this can be used to clear memory.
        /// </summary>
        public override void Dismiss()
        {
        }

        public override void AnimationFrameStep(int iFrame)
        {
        }
    }
#region Converters
    /// <summary>
    /// The BorderType and BorderWidth members carry no DescriptionAttribute. These converters
    /// therefore show and parse the plain member names, and parsing is case-sensitive.
    /// </summary>
    class BorderTypeConverter : EnumConverter
    {
        private Type _enumType;
        public BorderTypeConverter(Type type) : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo culture, object value, Type destType)
        {
            System.Reflection.FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if(dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context,Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo culture, object value)
        {
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                // The first field whose description equals the text exactly is chosen. Otherwise
                // the text is parsed as a member name, which throws ArgumentException if nothing
                // matches.
                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            return Enum.Parse(_enumType, (string)value);
        }
    }

    /// <summary>
    /// Same conversion rules as BorderTypeConverter.
    /// </summary>
    class BorderWidthConverter : EnumConverter
    {
        private Type _enumType;
        public BorderWidthConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            System.Reflection.FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            return Enum.Parse(_enumType, (string)value);
        }
    }
#endregion // Converters
}
