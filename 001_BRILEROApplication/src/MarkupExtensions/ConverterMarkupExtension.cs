/*
 * Lets a value converter be written straight in XAML as a markup extension. Each closed type T
 * keeps one lazily created static instance, and ProvideValue hands that same new T, not the
 * extension object, to every use. Subclasses supply only Convert and ConvertBack.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BRILERO.Application.MarkupExtensions
{
    public abstract class ConverterMarkupExtension<T> : MarkupExtension, IValueConverter
        where T : class,new()
    {
        private static T converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new T());
        }

        public abstract object Convert(object value, Type targetType, object parameter,
            CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture);
    }
}
