/*
 * Replaces a point's value when it falls outside a byte range and leaves points inside the range
 * alone. Render compares the incoming value with iMin and iMax. For a value below or above, it
 * hands the matching style to Render_Sub, which turns it into a response. ReadSetting and
 * ExportSetting carry the two bounds and two styles to and from JSON using the same lower-case
 * style words, so an exported object reads back to the same settings. The enumStyleConverter class
 * turns style values into strings and back for the property attributes on eStyleAbove and
 * eStyleBelow.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace NoiseWalker
{
    public class Layer_ColorLimit : Layer
    {
        /// <summary>
        /// The five ways an out-of-range value can be replaced; Render_Sub gives each one its
        /// meaning, and its default branch throws for any value outside these five.
        /// </summary>
        public enum enumStyle
        {
            Transparent,
            MaxValue,
            MinValue,
            SolidValue,
            Zero,
        }

        private const enumStyle EnumDefault_eStyleBelow = enumStyle.MinValue;
        private const enumStyle EnumDefault_eStyleAbove = enumStyle.MaxValue;
        private const byte iDefault_iMin = 0;
        private const byte iDefault_iMax = 255;
        byte iMin_;
        public byte iMin { get { return iMin_; } set { iMin_ = value; } }
        byte iMax_;
        public byte iMax { get { return iMax_; } set { iMax_ = value; } }
        enumStyle eStyleAbove_;
        /// <summary>
        /// The property grid shows and parses this value through enumStyleConverter, so it accepts
        /// plain enum names because no member here carries a Description.
        /// </summary>
        [TypeConverter(typeof(enumStyleConverter))]
        [DisplayName("Style Above")]
        [Description("When the limit for iMax is reached, this action takes place.")]
        [Category("Image")]
        public enumStyle eStyleAbove { get { return eStyleAbove_; } set { eStyleAbove_ = value; } }
        enumStyle eStyleBelow_;
        [TypeConverter(typeof(enumStyleConverter))]
        [DisplayName("Style Below")]
        [Description("When the limit for iMin is reached, this action takes place.")]
        [Category("Image")]
        public enumStyle eStyleBelow { get { return eStyleBelow_; } set { eStyleBelow_ = value; } }
        /// <summary>
        /// Both constructors go through ClassDefaults, so the render delegate and filter setting
        /// are installed however the layer is built.
        /// </summary>
        public Layer_ColorLimit()
        {
            ClassDefaults(iDefault_iMin, EnumDefault_eStyleBelow, iDefault_iMax, EnumDefault_eStyleAbove);
        }
        public Layer_ColorLimit(byte _iMin, enumStyle _eStyleBelow= EnumDefault_eStyleBelow, byte _iMax= iDefault_iMax, enumStyle _eStyleAbove = EnumDefault_eStyleAbove)
        {
            ClassDefaults(_iMin, _eStyleBelow, _iMax, _eStyleAbove);
        }
        private void ClassDefaults(byte _iMin= iDefault_iMin, enumStyle _eStyleBelow = EnumDefault_eStyleBelow, byte _iMax= iDefault_iMax, enumStyle _eStyleAbove = EnumDefault_eStyleAbove)
        {
            // Registers Render with the base layer; without this assignment the layer has no
            // render routine.
            deleRender = new DelegateRender(Render);

            enumAllows = FilterAllows.Any;
            iMin = _iMin;
            iMax = _iMax;
            eStyleBelow = _eStyleBelow;
            eStyleAbove = _eStyleAbove;
        }
        /// <summary>
        /// Each key string lists pipe-separated alternative names, such as "iMin|Min". An empty
        /// result means the setting was not found, and the current value is kept.
        /// </summary>
        public override void ReadSetting(JObject oJObject)
        {
            string sTmp;
            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMin|Min");
            if (sTmp.Length > 0)
                iMin = NoiseWalker.Utility.GetObjectByteValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "iMax|Max");
            if (sTmp.Length > 0)
                iMax = NoiseWalker.Utility.GetObjectByteValue(sTmp);

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "eStyleBelow|StyleBelow");
            if (sTmp.Length > 0)
            { 
                // Matching is case-insensitive, so "MaxValue" and "maxvalue" both work. A word
                // that matches no case leaves the style unchanged rather than failing.
                switch (sTmp.ToLower())
                {
                    case "maxvalue":
                        eStyleBelow = enumStyle.MaxValue;
                        break;
                    case "minvalue":
                        eStyleBelow = enumStyle.MinValue;
                        break;
                    case "solidvalue":
                        eStyleBelow = enumStyle.SolidValue;
                        break;
                    case "transparent":
                        eStyleBelow = enumStyle.Transparent;
                        break;
                    case "zero":
                        eStyleBelow = enumStyle.Zero;
                        break;
                }
            }

            sTmp = NoiseWalker.Utility.JSONGetFirstAvailableSetting(oJObject, "eStyleAbove|StyleAbove");
            if (sTmp.Length > 0)
            {
                switch (sTmp.ToLower())
                {
                    case "maxvalue":
                        eStyleAbove = enumStyle.MaxValue;
                        break;
                    case "minvalue":
                        eStyleAbove = enumStyle.MinValue;
                        break;
                    case "solidvalue":
                        eStyleAbove = enumStyle.SolidValue;
                        break;
                    case "transparent":
                        eStyleAbove = enumStyle.Transparent;
                        break;
                    case "zero":
                        eStyleAbove = enumStyle.Zero;
                        break;
                }
            }
        }
        /// <summary>
        /// Writes the first key name of each pair that ReadSetting accepts, and the same lower-case
        /// style words it switches on, so the output can be read back.
        /// </summary>
        public override JObject ExportSetting()
        {
            JObject oReturn = new JObject();
            oReturn.Add("name", "layer_colorlimit");

            // The byte bounds are stored as ints in the JSON object.
            oReturn.Add("iMin", (int)iMin);
            oReturn.Add("iMax", (int)iMax);

            switch (eStyleBelow)
            { 
                case enumStyle.MaxValue:
                    oReturn.Add("eStyleBelow", "maxvalue");
                    break;
                case enumStyle.MinValue:
                    oReturn.Add("eStyleBelow", "minvalue");
                    break;
                case enumStyle.SolidValue:
                    oReturn.Add("eStyleBelow", "solidvalue");
                    break;
                case enumStyle.Transparent:
                    oReturn.Add("eStyleBelow", "transparent");
                    break;
                case enumStyle.Zero:
                    oReturn.Add("eStyleBelow", "zero");
                    break;
            }
            switch (eStyleAbove)
            {
                case enumStyle.MaxValue:
                    oReturn.Add("eStyleAbove", "maxvalue");
                    break;
                case enumStyle.MinValue:
                    oReturn.Add("eStyleAbove", "minvalue");
                    break;
                case enumStyle.SolidValue:
                    oReturn.Add("eStyleAbove", "solidvalue");
                    break;
                case enumStyle.Transparent:
                    oReturn.Add("eStyleAbove", "transparent");
                    break;
                case enumStyle.Zero:
                    oReturn.Add("eStyleAbove", "zero");
                    break;

            }
            return oReturn;
        }
        /// <summary>
        /// The range is inclusive. With iMin 50 and iMax 200, a value of 30 uses eStyleBelow, 220
        /// uses eStyleAbove, and 50 or 200 fall through to the last branch.
        /// </summary>
        RenderResponse Render(RenderPoint oPoint)
        {
            if (oPoint.iValue < iMin)
            {
                return Render_Sub(eStyleBelow);
            }
            else if (oPoint.iValue > iMax)
            {
                return Render_Sub(eStyleAbove);
            }
            else
            {
                // Points inside the range get a response built from false rather than a value;
                // Render_Sub uses true for its transparent case.
                return new RenderResponse(false);
            }
        }
        /// <summary>
        /// MaxValue and MinValue return the current bounds. With eStyleBelow = MinValue and iMin
        /// 50, a value of 30 comes back as 50, which clamps it to the range.
        /// </summary>
        private RenderResponse Render_Sub(enumStyle eStyle)
        {
            switch (eStyle)
            {
                case enumStyle.MaxValue:
                    return new RenderResponse(iMax);
                case enumStyle.MinValue:
                    return new RenderResponse(iMin);
                case enumStyle.SolidValue:
                    // SolidValue and Zero ignore the bounds and give the fixed byte ends 255 and
                    // 0.
                    return new RenderResponse(255);
                case enumStyle.Zero:
                    return new RenderResponse(0);
                case enumStyle.Transparent:
                    return new RenderResponse(true); //This is the way to signal it is translucent
                // Only reachable for an enumStyle value that is not one of the five named members,
                // for example an integer cast to the enum.
                default:
                    throw new Exception("Layer_ColorLimit was asked to render a style it didn't know.");
            }
        }
        public override void Prepare()
        {
        }
        public override void Dismiss()
        {
        }
        public override void AnimationFrameStep(int iFrame)
        {
        }
    }
    /// <summary>
    /// Converts enum values to display text and back. It uses a field's DescriptionAttribute text
    /// when there is one and the member name otherwise.
    /// </summary>
    internal class enumStyleConverter : EnumConverter
    {
        /// <summary>
        /// The concrete enum type passed in by the TypeConverter attribute; every lookup below
        /// reflects over it.
        /// </summary>
        System.Type _enumType;
        public enumStyleConverter(System.Type type) : base(type)
        {
            _enumType = type;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context,
        System.Type destType)
        {
            return destType == typeof(string);
        }
        public override object ConvertTo(ITypeDescriptorContext context,
        System.Globalization.CultureInfo culture, object value,
        System.Type destType)
        {
            // Finds the enum member's field by name so its attributes can be read. A member
            // without a Description falls back to ToString, which gives the name.
            System.Reflection.FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna =(DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context,
        System.Type srcType)
        {
            return srcType == typeof(string);
        }
        public override object ConvertFrom(ITypeDescriptorContext context,
        System.Globalization.CultureInfo culture, object value)
        {
            // Looks first for a member whose Description text equals the entered string exactly.
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna =
                  (DescriptionAttribute)Attribute.GetCustomAttribute(fi,
                    typeof(DescriptionAttribute));
                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }
            // With no Description match, the string is parsed as a member name; Enum.Parse throws
            // for text that names no member.
            return Enum.Parse(_enumType, (string)value);
        }
    }
}
