/*
 * Attached properties that, once IsManaged is set true on a ListView, keep its GridView column
 * widths fitted to the list's width. Each column's ManagedColumnWidth string is read on the first
 * Loaded event and on every later SizeChanged. An unmanaged column keeps its width, and its
 * ActualWidth is subtracted from the space. A numeric string fixes the column at that width. Star
 * strings ("*" or "N*") split whatever width remains, in proportion to their factors. The helper
 * that listens to those events is kept in a private attached property, so each ListView gets only
 * one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Behavior for auto resizing the column of a gridview to auto-fit the contianer's width
    /// </summary>
    public static class ListViewGridLayoutBehavior
    {
        /// <summary>
        /// Only a ListView reacts to this property; setting it on any other element has no effect
        /// in the change callback.
        /// </summary>
        public static readonly DependencyProperty IsManagedProperty = DependencyProperty.RegisterAttached(
            "IsManaged",
            typeof(bool),
            typeof(ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior),
            new PropertyMetadata(false, OnIsManagedChanged));

        /// <summary>
        /// Private per-ListView slot holding the helper instance, so setting IsManaged to true
        /// again reuses the helper and does not subscribe a second time.
        /// </summary>
        static readonly DependencyProperty ListViewLayoutGridColumnsBehaviorProperty = DependencyProperty.RegisterAttached(
            "ListViewLayoutGridColumnsBehavior",
            typeof(ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior),
            typeof(ListViewGridLayoutBehavior),
            null);

        /// <summary>
        /// Set on each GridViewColumn. Null or empty means unmanaged, "*" or "N*" means a star
        /// share, and anything else is parsed with the invariant culture as a fixed width.
        /// </summary>
        public static readonly DependencyProperty ManagedColumnWidthProperty = DependencyProperty.RegisterAttached(
            "ManagedColumnWidth",
            typeof(string),
            typeof(ListViewGridLayoutBehavior),
            null);

        public static bool GetIsManaged(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsManagedProperty);
        }

        public static void SetIsManaged(DependencyObject obj, bool value)
        {
            obj.SetValue(IsManagedProperty, value);
        }

        /// <summary>
        /// True creates the helper or reuses the existing one; false only clears the stored helper.
        /// </summary>
        private static void OnIsManagedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView control = d as ListView;
            if (control != null)
            {
                if ((bool)e.NewValue)
                {
                    ListViewGridLayoutBehavior.GetOrCreateListViewLayoutGridColumnsBehavior(control);
                }
                else
                {
                    d.ClearValue(ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehaviorProperty);
                }
            }
        }

        private static ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior GetListViewLayoutGridColumnsBehavior(DependencyObject obj)
        {
            return (ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior)obj.GetValue(ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehaviorProperty);
        }

        private static void SetListViewLayoutGridColumnsBehavior(DependencyObject obj, ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior value)
        {
            obj.SetValue(ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehaviorProperty, value);
        }

        /// <summary>
        /// Creates the helper at most once per ListView and stores it before returning it, so later
        /// calls find it in the attached slot.
        /// </summary>
        private static ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior GetOrCreateListViewLayoutGridColumnsBehavior(ListView control)
        {
            ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior listViewLayoutGridColumnsBehavior = ListViewGridLayoutBehavior.GetListViewLayoutGridColumnsBehavior(control);
            if (listViewLayoutGridColumnsBehavior == null)
            {
                listViewLayoutGridColumnsBehavior = new ListViewGridLayoutBehavior.ListViewLayoutGridColumnsBehavior(control);
                ListViewGridLayoutBehavior.SetListViewLayoutGridColumnsBehavior(control, listViewLayoutGridColumnsBehavior);
            }
            return listViewLayoutGridColumnsBehavior;
        }

        public static string GetManagedColumnWidth(DependencyObject obj)
        {
            return (string)obj.GetValue(ListViewGridLayoutBehavior.ManagedColumnWidthProperty);
        }

        public static void SetManagedColumnWidth(DependencyObject obj, string value)
        {
            obj.SetValue(ListViewGridLayoutBehavior.ManagedColumnWidthProperty, value);
        }

        internal sealed class ListViewLayoutGridColumnsBehavior
        {
            private WeakReference _target;

            public ListViewLayoutGridColumnsBehavior(ListView control)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }

                // The ListView is held only weakly; TargetObject returns null once it has been
                // collected.
                _target = new WeakReference(control);

                // Layout waits for Loaded, when ActualWidth has a real value to share out.
                control.Loaded += ListView_Loaded;
            }

            private static void ListView_Loaded(object sender, RoutedEventArgs e)
            {
                var uiElement = (ListView)sender;
                // The handler detaches itself, so a later Loaded event does not run layout again
                // or add another SizeChanged handler.
                uiElement.Loaded -= ListView_Loaded;

                UpdateLayout(uiElement);

                // After the first pass, every size change recomputes the widths.
                uiElement.SizeChanged += (s1, e1) => UpdateLayout((ListView)s1);
            }

            /// <summary>
            /// Two passes. Example: ActualWidth 500, one unmanaged column of ActualWidth 100, one
            /// column "150", one "*" and one "2*". The available width is 500 - 100 - 150 = 250 and
            /// the star total is 3, so the star columns get 83.33 and 166.67.
            /// </summary>
            private static void UpdateLayout(ListView listView)
            {
                GridView view = listView.View as GridView;
                if (view != null)
                {
                    double totalWidth = listView.ActualWidth;
                    double availableWidth = totalWidth;
                    double totalStars = 0;
                    List<GridViewColumn> starColumns = new List<GridViewColumn>();

                    foreach (GridViewColumn col in view.Columns)
                    {
                        string widthValue = ListViewGridLayoutBehavior.GetManagedColumnWidth(col);
                        
                        if(String.IsNullOrEmpty(widthValue))
                        {
                            // this column is not managed, ignore it
                            availableWidth -= col.ActualWidth;
                        }
                        else
                        {
                            // Non-star strings give 0 here and take the fixed branch, where
                            // double.Parse throws FormatException if the text is not numeric; "0*"
                            // also lands in that branch.
                            double starValue = GetStarWidth(widthValue);
                            if (starValue != 0)
                            {
                                // The column width is a star value, so put aside it to manage it a litle bit later.
                                totalStars += starValue;
                                starColumns.Add(col);
                            }
                            else
                            {
                                // 'Static' columns perpetuals his size
                                double width = double.Parse(widthValue, CultureInfo.InvariantCulture);
                                col.Width = width;
                                availableWidth -= width;
                            }
                        }
                    }

                    // If unmanaged and fixed columns already use more than the list's width, the
                    // star columns keep their previous widths. With no star columns, this loop is
                    // empty, so a zero star total is never divided by.
                    if (availableWidth >= 0)
                    {
                        // we have some space to use star column
                        // Star value must be evaluated first because modify Width modify the ActualWidth property
                        foreach (GridViewColumn col in starColumns)
                        {
                            // The factor is parsed again here rather than stored in the first
                            // pass; the first pass must finish first, because setting Width
                            // changes the ActualWidth that the unmanaged columns contribute.
                            string widthValue = ListViewGridLayoutBehavior.GetManagedColumnWidth(col);
                            if (!String.IsNullOrEmpty(widthValue))
                            {
                                double starValue = GetStarWidth(widthValue);
                                // Share = factor / total * available; for "2*" in the example
                                // above, 2 / 3 * 250 = 166.67.
                                col.Width =  starValue / totalStars * availableWidth;
                            }
                        }
                    }    
                }
            }

            /// <summary>
            /// "*" gives 1, "N*" gives N parsed with the invariant culture (for example "2.5*"
            /// gives 2.5), and any other text gives 0. A non-numeric prefix such as "a*" makes
            /// double.Parse throw FormatException.
            /// </summary>
            private static double GetStarWidth(string columnWidth)
            {
                double retval = 0;
                if (columnWidth == "*")
                {
                    retval = 1;
                }
                else
                {
                    int length = columnWidth.Length;
                    if (columnWidth.EndsWith("*", StringComparison.Ordinal))
                    {
                        retval = double.Parse(columnWidth.Substring(0, length - 1), CultureInfo.InvariantCulture);
                    }

                }
                return retval;
            }

            /// <summary>
            /// Returns the ListView while it is still alive, otherwise null.
            /// </summary>
            public ListView TargetObject
            {
                get
                {
                    return this._target.Target as ListView;
                }
            }
        }
    }
}
