/*
 * One-way converter that maps the text of a bound value (for example an enum member name) to an
 * object taken from a XAML-filled list of string/object pairs. Unknown text yields Fallback, and a
 * null value yields null.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Pritebex.Toolkit.Converters
{
    /// <summary>
    /// Mappings is the content property, so the pairs can be written directly as child elements of
    /// the converter.
    /// </summary>
    [ContentProperty(@"Mappings")]
    public class EnumToObjectConverter : IValueConverter
    {
        public EnumObjectPairCollection Mappings { get; private set; }

        public object Fallback { get; set; }

        public EnumToObjectConverter()
        {
            Mappings = new EnumObjectPairCollection();
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            var text = value.ToString();
            // Matching uses ToString() against the pair keys, exactly and case-sensitively:
            // Color.Red matches a pair with Enum="Red" but not one with "red".
            return Mappings.Contains(text) ? Mappings[text].Value : Fallback;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public class EnumObjectPairCollection : KeyedCollection<string, EnumObjectPair>
    {
        /// <summary>
        /// The key is the pair's Enum text, so adding two pairs with the same text throws
        /// ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(EnumObjectPair item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            return item.Enum;
        }
    }

    public class EnumObjectPair
    {
        public string Enum { get; set; }

        public object Value { get; set; }
    }
}
