/*
 * Three one-way converters for conditions on bound values. The presence converter returns true
 * when the value's text equals one of the '|'-separated entries in the converter parameter, and
 * the absence converter returns true when it equals none. The multi-value converter reports the
 * ContainsTrue result over its inputs, negated whenever a parameter is supplied.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Pritebex.Toolkit.Converters
{
    /// <summary>
    /// Convert a value from string type into Boolean type : return <c>true</c> if the value is found in the parameters list else return <c>false</c>.
    /// </summary>
    public sealed class PresenceToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
            // Example: parameter "Open|Closed|" with value "Closed" gives true. Empty segments are
            // dropped, so an empty-string value never matches, and the comparison is ordinal and
            // case-sensitive.
            string[] list = parameter.ToString().Split(new[] { '|' });

            var availableValues = list.Where(s => !string.IsNullOrEmpty(s));
            var matchValues = availableValues.FirstOrDefault(s => s == value.ToString());
            return (matchValues != null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public sealed class AbsenceToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                // A null value or parameter also gives false here, so this converter is not the
                // exact negation of the presence converter.
                return false;
            }
            string[] list = parameter.ToString().Split(new[] { '|' });

            var availableValues = list.Where(s => !string.IsNullOrEmpty(s));
            var matchValues = availableValues.FirstOrDefault(s => s == value.ToString());
            return (matchValues == null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }

    public class AnyTrueToBooleanConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool containTrue = values.ContainsTrue();
            // Any non-null parameter inverts the result, even the string "false".
            return parameter == null ? containTrue : !containTrue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
