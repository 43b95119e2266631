/*
 * Value converters that can be written straight in XAML as markup extensions, each handed out as
 * one shared instance by the base class. The int converters treat any value of 1 or more as on,
 * and the bool converters treat null as false. Most of them read the converter parameter "!" to
 * swap their two outputs. ConvertBack throws for all but the string, visibility and invert
 * converters.
 */
using BRILERO.Application.MarkupExtensions;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;

namespace BRILERO.Application.Converters
{

    /// <summary>
    /// Maps a count to full or zero opacity: 0 or less gives 0, 1 or more gives 1, swapped by "!".
    /// The value is unboxed straight to int, so null or a boxed long or double throws.
    /// </summary>
    [ValueConversion(typeof(int), typeof(double))]
    [MarkupExtensionReturnType(typeof(IntToOpacityConverter))]
    public class IntToOpacityConverter : ConverterMarkupExtension<IntToOpacityConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var inverse = (parameter != null && parameter.ToString() == "!");
            if ((int)value >= 1)
            {
                return !inverse ? 1d : 0d;
            }
            return !inverse ? 0d : 1d;
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(int), typeof(bool))]
    [MarkupExtensionReturnType(typeof(IntToBoolConverter))]
    public class IntToBoolConverter : ConverterMarkupExtension<IntToBoolConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var inverse = (parameter != null && parameter.ToString() == "!");
            if (System.Convert.ToDouble(value) >= 1)
            {
                return !inverse;
            }
            return inverse;
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Formats an int as text one way and parses text back to an int the other way.
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    [MarkupExtensionReturnType(typeof(IntToStringConverter))]
    public class IntToStringConverter : ConverterMarkupExtension<IntToStringConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return ((int)value).ToString();
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The TryParse result is ignored, so empty or non-numeric text comes back as 0 rather
            // than failing the binding.
            int result;
            int.TryParse(value as string, out result);
            return result;
        }
    }

    /// <summary>
    /// True shows the element and false collapses it, and "!" swaps the two. Collapsed takes no
    /// layout space, unlike Hidden.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    [MarkupExtensionReturnType(typeof(BoolToVisibilityConverter))]
    public class BoolToVisibilityConverter : ConverterMarkupExtension<BoolToVisibilityConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var inverse = (parameter != null && parameter.ToString() == "!");
            if ((bool)(value ?? (object)false))
            {
                return !inverse ? Visibility.Visible : Visibility.Collapsed;
            }
            return !inverse ? Visibility.Collapsed : Visibility.Visible;
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Only Visible maps back to true, so Hidden, Collapsed and null all come back as
            // false.
            if (value != null)
            {
                return (Visibility)value == Visibility.Visible;
            }
            return false;
        }
    }

    /// <summary>
    /// Full opacity for true and zero for false, with null counted as false and "!" swapping the
    /// two.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(double))]
    [MarkupExtensionReturnType(typeof(BoolToOpacityConverter))]
    public class BoolToOpacityConverter : ConverterMarkupExtension<BoolToOpacityConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var inverse = (parameter != null && parameter.ToString() == "!");
            if ((bool)(value ?? (object)false))
            {
                return !inverse ? 1d : 0d;
            }
            return !inverse ? 0d : 1d;
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Dims to 0.4 instead of hiding, so the element stays visible, e.g. false gives 0.4 and false
    /// with "!" gives 1.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(double))]
    [MarkupExtensionReturnType(typeof(BoolToSemiOpacityConverter))]
    public class BoolToSemiOpacityConverter : ConverterMarkupExtension<BoolToSemiOpacityConverter>
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var inverse = (parameter != null && parameter.ToString() == "!");
            if ((bool)(value ?? (object)false))
            {
                return !inverse ? 1d : 0.4d;
            }
            return !inverse ? 0.4d : 1d;
        }

        public override object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Negates in both directions with null becoming true, so a two-way binding round-trips, e.g.
    /// true gives false and false gives back true.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    [MarkupExtensionReturnType(typeof(BoolInvertConverter))]
    public class BoolInvertConverter : ConverterMarkupExtension<BoolInvertConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)(value ?? (object)false) ? false : true;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            return (bool)(value ?? (object)false) ? false : true;
        }
    }
}
