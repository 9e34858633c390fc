/*
 * Supplies two text converters for enum values. Each maps a value to its DescriptionAttribute text
 * when the enum field has one, and to the member name otherwise. Text is mapped back by first
 * matching descriptions and then falling back to parsing a member name. FilterConverter and
 * FilterAllowsConverter hold the same logic and differ only in name.
 */
using System;
using System.ComponentModel;

namespace NoiseWalker
{
#region Converters
    class FilterConverter : EnumConverter
    {
        /// <summary>
        /// The enum type given to the constructor. Both directions look up its fields by
        /// reflection.
        /// </summary>
        private Type _enumType;
        public FilterConverter(Type type)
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
            // Finds the field named for value. A number that is not a defined member has no name,
            // and GetField then throws on the null.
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
            // GetFields also returns the enum's value__ instance field, which has no description
            // and is skipped. The first field whose description equals the text exactly wins.
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            // Falls back to Enum.Parse on the raw text. The match is case-sensitive, so "sum" does
            // not match a member named Sum, and text naming no member throws ArgumentException.
            return Enum.Parse(_enumType, (string)value);
        }
    }

    /// <summary>
    /// Same conversion rules as FilterConverter.
    /// </summary>
    class FilterAllowsConverter : EnumConverter
    {
        private Type _enumType;
        public FilterAllowsConverter(Type type)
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
