/*
 * One-way converter that returns a boxed true when Variant.Compare, given the binding culture,
 * ranks the bound value above the converter parameter. ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pritebex.Toolkit.Converters {
	public class GreaterThanToBooleanConverter : IValueConverter {
		public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture) {
			return (Variant.Compare(value, parameter, culture) > 0L);
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
