/*
 * Attached properties that let XAML give an element focus once it has loaded, or move focus away
 * when chosen keys are pressed. Setting SetFocusWhenLoaded or MoveFocusForKeys on a
 * FrameworkElement hooks or unhooks that element's Loaded or PreviewKeyDown handler. Each handler
 * reads the property again when its event fires. When a matched key is pressed, focus goes up the
 * visual tree to the nearest focusable FrameworkElement ancestor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pritebex.Toolkit.Behaviors
{
  public static class FocusBehavior
  {
    public const string SetFocusWhenLoadedPropertyName = "SetFocusWhenLoaded";

    public static readonly DependencyProperty SetFocusWhenLoadedProperty =
      DependencyProperty.RegisterAttached(SetFocusWhenLoadedPropertyName, typeof(bool), typeof(FocusBehavior),
        new PropertyMetadata(OnSetFocusWhenLoadedChanged));

    public static bool GetSetFocusWhenLoaded(DependencyObject obj)
    {
      return (bool)obj.GetValue(SetFocusWhenLoadedProperty);
    }

    public static void SetSetFocusWhenLoaded(DependencyObject obj, bool value)
    {
      obj.SetValue(SetFocusWhenLoadedProperty, value);
    }

    /// <summary>
    /// This runs only when the value actually changes, so true subscribes Loaded and false removes
    /// it. Targets that are not FrameworkElements are ignored.
    /// </summary>
    private static void OnSetFocusWhenLoadedChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      if (d is FrameworkElement ctrl)
      {
        if ((bool) e.NewValue)
        {
          ctrl.Loaded += Control_Loaded;
        }
        else
        {
          ctrl.Loaded -= Control_Loaded;
        }
      }
    }

    private static void Control_Loaded(object sender, RoutedEventArgs e)
    {
      var control = sender as FrameworkElement;
      if ((control != null) && GetSetFocusWhenLoaded(control))
      {
        control.Focus(); //keyboard focus
        if (control is TextBox textBox)
        {
          // A null Text counts as empty, so the length used below is zero.
          var text = textBox.Text ?? string.Empty;
          textBox.SelectionStart = text.Length;
          textBox.SelectionLength = text.Length;
        }
      }
    }

    public static readonly DependencyProperty MoveFocusForKeysProperty =
      DependencyProperty.RegisterAttached("MoveFocusForKeys", typeof(string), typeof(FocusBehavior),
        new PropertyMetadata(null, OnMoveFocusForKeysChanged));

    public static string GetMoveFocusForKeys(DependencyObject obj)
    {
      return (string)obj.GetValue(MoveFocusForKeysProperty);
    }

    public static void SetMoveFocusForKeys(DependencyObject obj, string value)
    {
      obj.SetValue(MoveFocusForKeysProperty, value);
    }

    /// <summary>
    /// A null or empty key list removes the PreviewKeyDown handler, and any other string adds it.
    /// </summary>
    private static void OnMoveFocusForKeysChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      if (d is FrameworkElement ctrl)
      {
        var keys = e.NewValue as string;
        if (string.IsNullOrEmpty(keys))
        {
          ctrl.PreviewKeyDown -= MoveFocusForKeysControl_PreviewKeyDown;
        }
        else
        {
          ctrl.PreviewKeyDown += MoveFocusForKeysControl_PreviewKeyDown;
        }
      }
    }

    private static void MoveFocusForKeysControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      var control = sender as FrameworkElement;
      // Keys are handled only while the element itself has logical focus, not a child inside it.
      if (control.IsFocused)
      {
        var moveKeys = GetMoveFocusForKeys(control);
        if (!string.IsNullOrEmpty(moveKeys))
        {
          var keysPossibility = moveKeys.Split('|');
          // The value is split on '|' and each name is parsed case-insensitively as a Key, so
          // "enter|Escape" matches Enter or Escape. A name that is not a Key member makes
          // Enum.Parse throw.
          var keyMatch = Array.FindIndex(keysPossibility, k => e.Key == (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), k, true)) >= 0;
          if (keyMatch)
          {
            // move focus to the nearest focusable parent within its focus scope.
            var parentControl = VisualTreeHelper.GetParent(control) as FrameworkElement;
            var parentElement = parentControl as IInputElement;
            // The climb goes on while the current ancestor is not focusable. A parent that is not
            // a FrameworkElement ends it with null, and then focus is left where it is.
            while (parentElement != null && !parentElement.Focusable)
            {
              parentControl = VisualTreeHelper.GetParent(parentControl) as FrameworkElement;
              parentElement = parentControl;
            }
            if (parentControl != null)
            {
              // Focus is set as the focused element of the ancestor's focus scope, rather than by
              // calling Focus() on it.
              var scope = System.Windows.Input.FocusManager.GetFocusScope(parentControl);
              System.Windows.Input.FocusManager.SetFocusedElement(scope, parentElement);
            }
          }
        }
      }
    }
  }
}
