/*
 * Base class for WPF multi-value converters that can be written directly in XAML as a markup
 * extension. Subclasses implement both conversion directions, and ProvideValue returns the
 * converter instance itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace StandardUtility.Converters.Base
{
  public abstract class BaseMultiConverter : MarkupExtension, IMultiValueConverter
  {
    public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

    public abstract object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);

    public override object ProvideValue(IServiceProvider serviceProvider) => this;
  }
}
