/*
 * A borderless, non-resizable window that owns a tray NotifyIcon. It links the icon back to
 * itself, keeps the icon's image bound to its own Icon, and hides and disposes the icon when it
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Pritebex.Toolkit.Controls
{
  public class TrayableWindow : Window
  {
    //this is here because a static DependencyProperty should be initialized after the static constructors are called.
    private static DependencyProperty FirstInitialize()
    {
      // These defaults change for this class only, so a TrayableWindow has no chrome and can't be
      // resized unless XAML sets otherwise.
      WindowStyleProperty.OverrideMetadata(typeof(TrayableWindow), new FrameworkPropertyMetadata(WindowStyle.None));
      ResizeModeProperty.OverrideMetadata(typeof(TrayableWindow), new FrameworkPropertyMetadata(ResizeMode.NoResize));
      return DependencyProperty.Register("NotifyIcon", typeof(NotifyIcon), typeof(TrayableWindow),
        new FrameworkPropertyMetadata(null, OnNotifyIconChanged));
    }

    /// <summary>
    /// Gets or sets a system tray Icon Control.
    /// </summary>
    public NotifyIcon NotifyIcon
    {
      get => (NotifyIcon)GetValue(NotifyIconProperty);
      set => SetValue(NotifyIconProperty, value);
    }

    /// <summary>
    /// A replaced icon is detached by clearing its Icon binding and window link. The new icon is
    /// then pointed at this window and its Icon is bound to the window's Icon, so later changes to
    /// the window's Icon reach the tray.
    /// </summary>
    private static void OnNotifyIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (e.OldValue != e.NewValue)
      {
        var oldIcon = (NotifyIcon)e.OldValue;
        var newIcon = (NotifyIcon)e.NewValue;

        if (oldIcon != null)
        {
          BindingOperations.ClearBinding(oldIcon, NotifyIcon.IconProperty);
          oldIcon.ContextWindow = null;
        }

        if (newIcon != null)
        {
          newIcon.ContextWindow = d as Window;

          var binding = new Binding("Icon") {Source = d};
          BindingOperations.SetBinding(newIcon, NotifyIcon.IconProperty, binding);
        }
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      // The icon is unlinked and hidden before it is disposed, so the tray icon does not outlive
      // the closed window.
      if (NotifyIcon != null)
      {
        NotifyIcon.ContextWindow = null;
        NotifyIcon.IsVisible = false;
        NotifyIcon.Dispose();
      }

      base.OnClosed(e);
    }

    public static readonly DependencyProperty NotifyIconProperty = FirstInitialize();
  }
}
