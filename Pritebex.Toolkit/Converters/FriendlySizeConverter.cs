using System;
using System.Globalization;
using System.Windows.Data;

namespace Pritebex.Toolkit.Converters
{
    /// <summary>
    /// Converts a number of bytes to a friendly size string.
    /// </summary>
    /// <remarks>
    /// For example, <c>2883584</c> will be converted to <c>2.75 MB</c>.
    /// </remarks>
    public class FriendlySizeConverter : IValueConverter
    {
        public FriendlySizeConverter()
        {
            Prefix = "";
            Suffix = "";
        }

        public object Prefix { get; set; }

        public object Suffix { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source. </param>
        /// <param name="targetType">The type of the binding target property. </param>
        /// <param name="parameter">The converter parameter to use. </param>
        /// <param name="culture">The culture to use in the converter. </param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of other types, including float or decimal, end up as 0 Bytes.
            double numValue = Double.NaN;
            if (value is double)
            {
                numValue = (double)value;
            }
            else if (value is ulong)
            {
                numValue = (ulong)value;
            }
            else if (value is long)
            {
                numValue = (long)value;
            }
            else if (value is int)
            {
                numValue = (int)value;
            }
            else if (value is uint)
            {
                numValue = (uint)value;
            }
            if (Double.IsNaN(numValue))
            {
                numValue = 0;
            }
            // Uses 1024-based units: 2883584 / 1048576 = 2.75, shown as "2.75 MB".
            if (numValue < 1024)
            {
                return string.Format("{0}{1:N0} Bytes{2}", Prefix, numValue, Suffix);
            }
            if (numValue < 1048576)
            {
                // The N0 format rounds to the nearest KB: 1536 gives 2 KB.
                return string.Format("{0}{1:N0} KB{2}", Prefix, (numValue / 1024), Suffix);
            }
            if (numValue < 1073741824)
            {
                return string.Format("{0}{1:N2} MB{2}", Prefix, (numValue / 1048576), Suffix);
            }
            // GB is the largest unit, so a terabyte shows as "1,024.00 GB".
            return string.Format("{0}{1:N2} GB{2}", Prefix, (numValue / 1073741824), Suffix);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
