using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Shows an enum value as the text of its Description attribute; a member without one is
    /// shown by its name.
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                FieldInfo field = value.GetType().GetField(value.ToString());
                if (field?.GetCustomAttribute<DescriptionAttribute>() is DescriptionAttribute description && !string.IsNullOrEmpty(description.Description))
                    return description.Description;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
