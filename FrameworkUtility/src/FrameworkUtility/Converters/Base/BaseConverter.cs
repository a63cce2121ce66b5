using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FrameworkUtility.Converters.Base
{
  /// <summary>
  /// Base for converters that turn one bound value into a display value; derived classes supply
  /// ConvertBack and the conversion of non-null values.
  /// </summary>
  public abstract class BaseConverter : MarkupExtension, IValueConverter
  {
    /// <summary>
    /// A null value is handed back as it is, which the derived converters rely on for null input.
    /// </summary>
    public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

    public override object ProvideValue(IServiceProvider serviceProvider) => this;
  }
}
