/*
 * Builds, for WPF binding, a list pairing every member of the bound enum's type with its display
 * text. Convert passes the value's runtime type to GetAllValuesAndDescriptions, which enumerates
 * that type and asks Description for each text. The text comes from a DescriptionAttribute or,
 * failing that, from the member name. Converting back always yields null.
 */
using FrameworkUtility.Converters.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FrameworkUtility.Converters
{
  [ValueConversion(typeof(Enum), typeof(IEnumerable<KeyValuePair<object, object>>))]
  public class EnumToCollectionConverter : BaseConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return base.Convert(value, targetType, parameter, culture);

      // Only the type of the value matters, so any member of the same enum produces the same list.
      var vType = value.GetType();

      return GetAllValuesAndDescriptions(vType);
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }

    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    private IEnumerable<KeyValuePair<object, object>> GetAllValuesAndDescriptions(Type t)
    {
      // A bound value that is not an enum, such as an int, ends here with an ArgumentException.
      if (!t.IsEnum)
        throw new ArgumentException("t must be an enum type");

      return Enum.GetValues(t).Cast<Enum>().Select((e) => new KeyValuePair<object, object>(e, Description(e))).ToList();
    }

    protected virtual string Description(Enum eValue)
    {
      //get attributes 
      var vField = eValue.GetType().GetField(eValue.ToString());
      // GetField finds nothing when ToString yields no single member name, such as combined flags
      // "A, B" or an undefined number, so the name-based fallback is used.
      var aDescription = vField != null ? vField.GetCustomAttributes(typeof(DescriptionAttribute), false) : new object[0];

      //return description
      if (aDescription.Any())
        return (aDescription.First() as DescriptionAttribute).Description;

      // replace underscores, apply title case
      var vInfo = CultureInfo.CurrentCulture.TextInfo;
      // For example, "DARK_GREY" becomes "dark grey" and then "Dark Grey". Lowering first is
      // needed because ToTitleCase leaves all-uppercase words unchanged.
      return vInfo.ToTitleCase(vInfo.ToLower(eValue.ToString().Replace("_", " ")));
    }
  }
}
