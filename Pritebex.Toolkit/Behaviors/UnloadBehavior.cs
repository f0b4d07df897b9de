/*
 * Provides an attached bool property that, when set true on a FrameworkElement, subscribes to its
 * Unloaded event. On that unload the handler unsubscribes itself, sets the element's DataContext
 * to null and then calls Unload on the old DataContext if it implements IUnloadable. Setting the
 * property back to false before the unload removes the subscription.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pritebex.Toolkit.Behaviors
{
    public static class UnloadBehavior
    {
        public static readonly DependencyProperty AutoUnloadDataContextProperty =
            DependencyProperty.RegisterAttached(
                "AutoUnloadDataContext",
                typeof(bool),
                typeof(UnloadBehavior), new PropertyMetadata(false, OnAutoUnloadDataContextChanged));

        public static bool GetAutoUnloadDataContext(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoUnloadDataContextProperty);
        }

        public static void SetAutoUnloadDataContext(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoUnloadDataContextProperty, value);
        }

        private static void OnAutoUnloadDataContextChanged(DependencyObject d,
                                                           DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not FrameworkElements have no Unloaded event and are ignored.
            var element = d as FrameworkElement;
            if (element != null)
            {
                if ((bool)e.NewValue)
                {
                    element.Unloaded += FrameworkElement_Unloaded;
                }
                else
                {
                    element.Unloaded -= FrameworkElement_Unloaded;
                }
            }
        }

        private static void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // The DataContext is read before it is set to null so that Unload still reaches the
            // old object. Because the handler removes itself and the property value stays true,
            // only the first Unloaded after enabling is handled.
            var unloadable = element.DataContext as IUnloadable;
            element.Unloaded -= FrameworkElement_Unloaded;
            element.DataContext = null;

            if (unloadable != null)
            {
                unloadable.Unload();
            }
        }
    }
}
