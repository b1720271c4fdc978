/*
 * WPF value converters that turn check-box states, text and booleans into enabled flags, negated
 * booleans or Visibility values for bindings. Each Convert checks the runtime type of its input
 * first and hands back any other input untouched, so a binding fed an unexpected type gets the
 * original object back instead of an exception. CheckedEnabledConverter is split over two partial
 * declarations in this file, one holding ConvertBack and the other Convert; the class needs both
 * to satisfy IValueConverter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Media3D;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace CustomizationKit.Code.Binding
{
    public class InverseCheckedEnabledConverter : IValueConverter
    {
        public object Convert(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is bool?)
            {
                bool? state = (bool?)value;
                // A null (indeterminate) state counts as not checked, so it maps to true just like
                // false: null gives true, false gives true, true gives false.
                return !(state == true);
            }

            return value;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            // ConvertBack passes the value through as is, so a two-way binding writes the target's
            // value back without inverting it.
            return value;
        }
    }

    public class TextNotEmpty_To_Enabled_Converter : IValueConverter
    {
        public object Convert(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is String)
            {
                // Only a non-empty string enables; a whitespace string such as " " still counts as
                // non-empty, while null and non-string values fall to the false below.
                return ((String)value).Equals("") ? false : true;
            }
            return false;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
    public partial class CheckedEnabledConverter : IValueConverter
    {
        public object ConvertBack(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
    public class BooleanVisibleConverter : IValueConverter
    {
        public object Convert(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is Boolean)
            {
                // Collapsed rather than Hidden, so a false value also gives up the element's
                // layout space.
                return ((Boolean)value) ? Visibility.Visible : Visibility.Collapsed;
            }

            return value;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                // Hidden and Collapsed both map back to false; only Visible gives true.
                return ((Visibility)value == Visibility.Visible) ? true : false;
            }
            return value;
        }
    }


    public class NegateConverter : IValueConverter
    {
        public object Convert(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is Boolean)
            {
                return !((Boolean)value);
            }

            return value;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is Boolean)
            {
                // The same negation runs in both directions, so the converter is its own inverse
                // in a two-way binding.
                return !((Boolean)value);
            }

            return value;
        }
    }
}

namespace CustomizationKit.Code.Binding
{
    public partial class CheckedEnabledConverter
    {
        public object Convert(object value,
            Type targetType,
            object parameter, CultureInfo culture)
        {
            // A checked box enables; unchecked or null disables. Values that are not booleans
            // pass through unchanged, as in InverseCheckedEnabledConverter.
            if (value is bool?)
            {
                return ((bool?)value) == true;
            }

            return value;
        }
    }
}
