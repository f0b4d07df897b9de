namespace Pritebex.Toolkit.Controls
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A DataTemplate selector to selecte one template out of two available according to the >= division criteria.
    /// </summary>
    /// <IsPublic>True</IsPublic>
    /// <IsPartial>False>True</IsPartial>
    /// <ExternalDependencies></ExternalDependencies>
    /// <Platforms>Desktop</Platforms>
    /// <Adopted>True</Adopted>
    /// <ReviewedVersion>1.0.0.0</ReviewedVersion>
    /// <ReviewedDate>2008-01-24</ReviewedDate>
    public class BooleanDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the False data template.
        /// </summary>
        /// <value>The False data template.</value>
        public DataTemplate FalseTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the True data template.
        /// </summary>
        /// <value>The True data template.</value>
        public DataTemplate TrueTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the division criteria for Boolean condition.
        /// </summary>
        /// <value>The division criteria for Boolean condition.</value>
        public long Division
        {
            get;
            set;
        }

        /// <summary>
        /// When overridden in a derived class, returns a different <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data item to represent.</param>
        /// <param name="container">The element to which the template is applied.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item counts as length 0, so it always gets FalseTemplate unless Division is
            // negative.
            long length = 0;
            if (item == null)
            {
                length = 0;
            }
            else if (item is bool || item is int || item is uint || item is short || item is ushort || item is long)
            {
                // Integer types and bool map to their numeric value, so true is 1. Floating-point
                // and decimal values are not converted and fall through to length 0.
                length = Convert.ToInt64(item, CultureInfo.InvariantCulture);
            }
            else
            {
                string str = item as string;
                if (str != null)
                {
                    length = str.Length;
                }
                else
                {
                    Array arr = item as Array;
                    if (arr != null)
                    {
                        length = arr.Length;
                    }
                    else
                    {
                        ICollection col = item as ICollection;
                        if (col != null)
                        {
                            length = col.Count;
                        }
                    }
                }
            }

            // Lengths at or below Division select FalseTemplate. For example, with Division 0, an
            // empty string gives False and "a" gives True. A template left unset yields null.
            return length <= this.Division ? this.FalseTemplate : this.TrueTemplate;
        }
    }
}
