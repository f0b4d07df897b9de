namespace Pritebex.Toolkit.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Creates an object via its general constructor.
    /// </summary>
    public class ObjectCreationConverter : IValueConverter
    {
        /// <summary>
        ///  Initializes a new instance of the ObjectCreationConverter class.
        /// </summary>
        public ObjectCreationConverter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ObjectCreationConverter class.
        /// </summary>
        /// <param name="type">The type information to be supplied by the user.</param>
        public ObjectCreationConverter(Type type)
        {
            this.TargetType = type;
        }

        /// <summary>
        /// Gets or sets the target type of the object being created.
        /// </summary>
        /// <value>The target type of the object being created.</value>
        public Type TargetType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether an additional parameter to be passed to the constructor.
        /// </summary>
        /// <value>A value indicating whether an additional parameter to be passed to the constructor.</value>
        public bool AdditionalParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Converts the source to a new instance of the TargetType type.
        /// </summary>
        /// <param name="value">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="T:System.Type"/> of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>A new instance of the TargetType type.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TargetType has no default, so a converter built with the parameterless constructor
            // and never given a type fails on the first conversion rather than returning null.
            if (this.TargetType == null)
            {
                throw new InvalidOperationException("The creation type is invalid.");
            }

            // With AdditionalParameter set, the target type needs a constructor taking (value,
            // parameter); otherwise it needs one taking the value alone. A null value still counts
            // as one argument, so constructor lookup cannot use its type.
            object[] args = this.AdditionalParameter ? new object[] { value, parameter } : new object[] { value };
            // Any exception thrown while finding or running the constructor reaches the binding
            // engine unchanged; nothing here converts it to DependencyProperty.UnsetValue.
            return Activator.CreateInstance(this.TargetType, args);
        }

        /// <summary>
        /// Converts a value from an instance of the TargetType type to the type of the binding source property.
        /// </summary>
        /// <param name="value">The target data being passed to the source.</param>
        /// <param name="targetType">The <see cref="T:System.Type"/> of data expected by the source object.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>The value to be passed to the source object.</returns>
        /// <exception cref="T:System.NotSupportedException">This method is not supported in the current release.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The created object cannot be mapped back to a source value, so the binding must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
