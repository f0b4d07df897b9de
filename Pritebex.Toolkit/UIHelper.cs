/*
 * Static WPF helpers that search down the visual tree depth-first, or walk up it, for an element
 * of a given type, optionally with a given Name. Cursor position and hover tests are built on the
 * Win32 GetCursorPos call. Screen pixels are converted to device-independent units with the system
 * DPI, which is read by reflection from non-public SystemParameters properties.
 */
namespace Pritebex.Toolkit
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Media;
    using Pritebex.Win32;

    public static class UIHelper
    {
        #region FindVisualChild
        /// <summary>
        /// Depth-first, pre-order search below obj that does not include obj. Each child is tested
        /// before its own descendants, and a child of type T with another name is still searched
        /// below. Returns the first match or null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var element = child as T;
                if (element != null && element.Name == name)
                {
                    return element;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child, name);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first descendant of type T in the same depth-first order, or null; obj
        /// itself is never returned.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var element = child as T;
                if (element != null)
                {
                    return element;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }
        #endregion

        #region FindVisualParent
        /// <summary>
        /// Walks up from the parent of child and returns the first ancestor of type T with the
        /// given Name. The walk stops with null at the root or at the first parent that is not a
        /// FrameworkElement.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child, string name) where T : FrameworkElement
        {
            var parent = VisualTreeHelper.GetParent(child) as FrameworkElement;
            if (parent == null)
            {
                return null;
            }

            var element = parent as T;
            if (element != null && element.Name == name)
            {
                return element;
            }
            else
            {
                return FindVisualParent<T>(parent, name);
            }
        }

        /// <summary>
        /// Walks up through parents of any kind and returns the nearest ancestor of type T, or null
        /// at the root.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
            {
                return null;
            }

            var element = parent as T;
            if (element != null)
            {
                return element;
            }
            else
            {
                return FindVisualParent<T>(parent);
            }
        }
        #endregion

        /// <summary>
        /// Without relativeTo, the physical pixel position is scaled to device-independent units:
        /// at 144 DPI, the cursor at (300, 150) becomes (200, 100). With relativeTo, the raw pixels
        /// go to PointFromScreen, which returns the point in that visual's coordinates and needs
        /// the visual to be connected to a presentation source.
        /// </summary>
        public static Point GetMousePosition(Visual relativeTo)
        {
            SafeNativeMethods.POINT point = new SafeNativeMethods.POINT();
#pragma warning disable 618
            SafeNativeMethods.GetCursorPos(ref point);
#pragma warning restore 618
            Point position = new Point(point.X, point.Y);
            if (relativeTo == null)
            {
                Point dpi = SystemDpi;
                position.X = (point.X * 96) / dpi.X;
                position.Y = (point.Y * 96) / dpi.Y;
                return position;
            }
            else
            {
                return relativeTo.PointFromScreen(position);
            }
        }

        /// <summary>
        /// Reads the non-public static DpiX and Dpi properties on each call and falls back to 96
        /// for either one that is not found. The first gives the horizontal value and the second
        /// the vertical.
        /// </summary>
        public static Point SystemDpi
        {
            get
            {
                PropertyInfo pixelDensityXPropertyInfo = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
                PropertyInfo pixelDensityYPropertyInfo = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);

                int pixelDensityX = pixelDensityXPropertyInfo == null ? 96 : (int)pixelDensityXPropertyInfo.GetValue(null, null);
                int pixelDensityY = pixelDensityYPropertyInfo == null ? 96 : (int)pixelDensityYPropertyInfo.GetValue(null, null);
                return new Point(pixelDensityX, pixelDensityY);
            }
        }

        /// <summary>
        /// Compares the cursor, in the target's own coordinates, with the bounds of the target and
        /// all its descendants. A null target counts as not hovered.
        /// </summary>
        public static bool GetIsMouseOver(Visual target)
        {
            if (target == null)
            {
                return false;
            }

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = GetMousePosition(target);
            return bounds.Contains(mousePos);
        }
    }
}
