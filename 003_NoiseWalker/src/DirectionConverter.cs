using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;

namespace NoiseWalker
{
	// https://code.msdn.microsoft.com/windowsdesktop/TypeConverter-to-display-c706ee81/sourcecode?fileId=96359&pathId=549741060
	// TypeConverters aren't inherently portable, but at least they're built into .NET instead of a package.
	internal class DirectionConverter : EnumConverter
	{	private Type _enumType;
		public DirectionConverter(Type type) : base(type)
		{
			_enumType = type;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) { return destType == typeof(string); }

		/// <summary>
		/// Shows a member by its Description text, or by its name when it has none. A value that is
		/// not a defined member makes GetName return null, so GetField throws.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{	FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
			DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
			if (dna != null) return dna.Description; else return value.ToString(); // assume value is not null
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) { return srcType == typeof(string); }

		/// <summary>
		/// Every field's Description is tried first. Only if none matches is the text parsed as a
		/// member name, and unknown text then throws.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{	foreach (FieldInfo fi in _enumType.GetFields())
			{	DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
				if ((dna != null) && ((string)value == dna.Description)) return Enum.Parse(_enumType, fi.Name);
			}
			return Enum.Parse(_enumType, (string)value); // Assume value is convertable. If not, there is a serious invalid storage.
		}
	}
}
