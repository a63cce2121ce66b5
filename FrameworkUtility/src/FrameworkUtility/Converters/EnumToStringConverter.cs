/*
 * Converts a single enum value into its display text for WPF binding. The text is the member's
 * DescriptionAttribute if it has one, otherwise the member name with underscores turned to spaces
 * and title-cased in the current culture. Converting back always returns null.
 */
using FrameworkUtility.Converters.Base;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FrameworkUtility.Converters
{
  [ValueConversion(typeof(Enum), typeof(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>>))]
  public class EnumToStringConverter : BaseConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return base.Convert(value, targetType, parameter, culture);

      // A value that is not an enum throws InvalidCastException here.
      var vValue = (Enum)value;

      return Description(vValue);
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }

    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    protected virtual string Description(Enum eValue)
    {
      //get attributes 
      var vField = eValue.GetType().GetField(eValue.ToString());
      // Combined flags or undefined numeric values have no matching field and fall through to the
      // name-based text.
      var aDescription = vField != null ? vField.GetCustomAttributes(typeof(DescriptionAttribute), false) : new object[0];

      //return description
      if (aDescription.Any())
        return (aDescription.First() as DescriptionAttribute).Description;

      // replace underscores, apply title case
      var vInfo = CultureInfo.CurrentCulture.TextInfo;
      // For example, "LIGHT_BLUE" becomes "Light Blue" after being lowered and title-cased.
      return vInfo.ToTitleCase(vInfo.ToLower(eValue.ToString().Replace("_", " ")));
    }
  }
}
