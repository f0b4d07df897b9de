/*
 * Exposes an attached property whose changes are forwarded, through reflection, to the framework's
 * TextOptions.SetTextFormattingMode for the same element. If the type or method cannot be found at
 * run time, the change does nothing.
 */
using System;
using System.Reflection;
using System.Windows;

namespace Pritebex.Toolkit.Behaviors
{
    public static class Net4TextFormattingModeBehavior
    {
        /// <summary>
        /// The default is Ideal, and the callback runs only when the value actually changes, so
        /// setting Ideal on an element that still has the default does not reach TextOptions.
        /// </summary>
        public static readonly DependencyProperty TextFormattingModeProperty =
            DependencyProperty.RegisterAttached("TextFormattingMode", typeof(TextFormattingMode), typeof(Net4TextFormattingModeBehavior), new PropertyMetadata(TextFormattingMode.Ideal, OnTextFormattingModeChanged));

        public static TextFormattingMode GetTextFormattingMode(DependencyObject obj)
        {
            return (TextFormattingMode)obj.GetValue(TextFormattingModeProperty);
        }

        public static void SetTextFormattingMode(DependencyObject obj, TextFormattingMode value)
        {
            obj.SetValue(TextFormattingModeProperty, value);
        }

        private static void OnTextFormattingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            const string TEXT_TYPE_NAME = "System.Windows.Media.TextOptions, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";
            const string METHOD_NAME = "SetTextFormattingMode";

            // Type.GetType returns null when the assembly-qualified name cannot be resolved, and
            // the change is then ignored.
            Type textType = Type.GetType(TEXT_TYPE_NAME);
            if (textType != null)
            {
                TextFormattingMode mode = (TextFormattingMode)e.NewValue;

                MethodInfo method = textType.GetMethod(METHOD_NAME);
                if (method != null)
                {
                    // The method is static, so the target is null, and the arguments go in the
                    // order element, then mode.
                    method.Invoke(null, new object[] { d, mode });
                }
            }
        }
    }
}
