namespace Pritebex.Toolkit.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Returns the visibility value indicating if the binding returns same value for multiple bindings.</summary>
    /// <QualityBand>Preview</QualityBand>
    public class MultiEqualityToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>Converts DataBinding result to static value indicating if they are equal.</summary>
        /// <param name="values">values[0] binding result form ValueBinding, values[1] binding result form ValueCompareBinding.</param>
        /// <param name="targetType">target object type.</param>
        /// <param name="parameter">main binding object, can be null.</param>
        /// <param name="culture">culture information.</param>
        /// <returns>an object containing main binding value and indicating if the binding is return same value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "FxCop isn't smart enough.")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All bound values are compared with AreSequentialEqual, so a MultiBinding needs at
            // least the two bindings described for values.
            bool equal = values.AreSequentialEqual();

            // Only whether a ConverterParameter is present matters, not its value. Any non-null
            // parameter, even "False", inverts the result.
            if (parameter == null)
            {
                return equal ? Visibility.Visible : Visibility.Collapsed;
            }

            // When the values are not equal, the element is collapsed rather than hidden, so it
            // takes no layout space.
            return equal ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The type to convert to. </param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>An array of values that have been converted from the target value back to the source values.</returns>
        /// <exception cref="NotSupportedException">Unsupported exception.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
