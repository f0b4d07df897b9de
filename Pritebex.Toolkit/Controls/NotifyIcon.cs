/*
 * Wraps a Windows Forms tray icon in a WPF Freezable so Icon, Text, IsVisible, ContextMenu and
 * ContextWindow can be set or bound from XAML. Property-changed callbacks forward new values to
 * the tray icon, which is never created in design mode. Icon images become System.Drawing icons
 * loaded from a file path or an application resource, optionally kept in a small
 * first-in-first-out cache. Windows Forms mouse events are re-raised with WPF
 * MouseButtonEventArgs: a right click opens ContextMenu, and other clicks can show ContextWindow,
 * possibly after a delay. Dispose frees the icons, the tray icon and a hidden window.
 */
namespace Pritebex.Toolkit.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Pritebex.Win32;

    public sealed class NotifyIcon : Freezable, IDisposable
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(NotifyIcon), new PropertyMetadata(null, OnIconChanged));
        /// <summary>
        /// Capacity of the icon cache. The default of 0, or any value below 1, disables caching.
        /// </summary>
        public static readonly DependencyProperty MaxCachedIconCountProperty = DependencyProperty.Register("MaxCachedIconCount", typeof(int), typeof(NotifyIcon), new PropertyMetadata(0));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(NotifyIcon), new PropertyMetadata(null, OnTextChanged));
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.Register("ContextMenu", typeof(ContextMenu), typeof(NotifyIcon), new PropertyMetadata(null));
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(NotifyIcon), new PropertyMetadata(false, OnVisibleChanged));
        public static readonly DependencyProperty ContextWindowProperty = DependencyProperty.Register("ContextWindow", typeof(Window), typeof(NotifyIcon), new PropertyMetadata(null, OnContextWindowChanged));
        /// <summary>
        /// Attached property that is read from the ContextWindow itself, not from this object. A
        /// value above 0 postpones showing the window after a click by passing it to
        /// DispatcherHelper.DelayInvoke.
        /// </summary>
        public static readonly DependencyProperty ContextWindowShowDelayProperty = DependencyProperty.RegisterAttached("ContextWindowShowDelay", typeof(int), typeof(NotifyIcon), new PropertyMetadata(0));

        /// <summary>
        /// Null in design mode and after Dispose; the Icon, Text and IsVisible callbacks check it
        /// before touching the tray icon.
        /// </summary>
        System.Windows.Forms.NotifyIcon _notifyIcon;
        HwndSource _hwndSource;
        MouseButtonEventHandler _mouseClick;
        MouseButtonEventHandler _mouseDoubleClick;
        /// <summary>
        /// Loaded icons in first-in-first-out order, keyed by the image's string form. Entries own
        /// their icons, which are disposed when evicted or on Dispose.
        /// </summary>
        readonly Queue<CachedIconEntry> _iconCache = new Queue<CachedIconEntry>();
        /// <summary>
        /// Pending delayed showing of ContextWindow; replacing it through the property setter
        /// cancels the previous one.
        /// </summary>
        DispatcherDelayOperation _delayedMouseLeftButtonClickOperation;

        public NotifyIcon()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Initialize();
        }

        private void Initialize()
        {
            // Created with no styles and no parent, so the window is never shown. Only its handle
            // is used, for SetForegroundWindow.
            _hwndSource = new HwndSource(0, 0, 0, 0, 0, null, IntPtr.Zero);
            _notifyIcon = new System.Windows.Forms.NotifyIcon();
            _notifyIcon.MouseClick += NotifyIcon_MouseClick;
            _notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
        }

        #region Icon
        /// <summary>
        /// Gets or sets a image source to use as a notify icon.
        /// </summary>
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        static void OnIconChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon notifyIcon = (NotifyIcon)o;
            if (notifyIcon._notifyIcon != null)
            {
                notifyIcon.UpdateIcon(e);
            }
        }

        private void UpdateIcon(DependencyPropertyChangedEventArgs e)
        {
            System.Drawing.Icon oldIcon = _notifyIcon.Icon;
            _notifyIcon.Icon = GetDrawingIcon((ImageSource)e.NewValue);
            // An icon that is not held by the cache is used nowhere else, so its handle is freed.
            if (oldIcon != null && !_iconCache.Any(c => c.Icon == oldIcon))
            {
                oldIcon.Dispose();
            }
        }

        /// <summary>
        /// Gets or sets the max icon cache count.
        /// </summary>
        public int MaxCachedIconCount
        {
            get { return (int)GetValue(MaxCachedIconCountProperty); }
            set { SetValue(MaxCachedIconCountProperty, value); }
        }

        /// <summary>
        /// Uses the ImageSource's string form both as the cache key and as a URI. A cached entry
        /// with the same key is reused as it is. Otherwise, a file at the URI's local path is
        /// loaded directly, and anything else is read through Application.GetResourceStream.
        /// </summary>
        private System.Drawing.Icon GetDrawingIcon(ImageSource icon)
        {
            if (icon == null)
            {
                return null;
            }

            string path = icon.ToString();
            CachedIconEntry cache = _iconCache.FirstOrDefault(e => e.Path == path);
            if (cache != null)
            {
                return cache.Icon;
            }

            System.Drawing.Icon drawingIcon = null;
            var uri = new Uri(icon.ToString());
            if (System.IO.File.Exists(uri.LocalPath))
            {
                drawingIcon = new System.Drawing.Icon(uri.LocalPath);
            }
            else
            {
                var sri = Application.GetResourceStream(uri);
                // The resource stream is closed as soon as the icon has been constructed from it.
                using (System.IO.Stream iconStream = sri.Stream)
                {
                    drawingIcon = new System.Drawing.Icon(iconStream);
                }
            }

            // Makes room for the new icon. With MaxCachedIconCount 2 and cache [a, b], loading c
            // dequeues and disposes a, then c is enqueued to give [b, c].
            int cacheCount = MaxCachedIconCount;
            if (cacheCount > 0)
            {
                while (_iconCache.Count >= cacheCount)
                {
                    cache = _iconCache.Dequeue();
                    if (cache != null)
                    {
                        cache.Icon.Dispose();
                    }
                }
            }

            // With caching off, nothing is enqueued, so the icon belongs only to the tray icon,
            // and UpdateIcon disposes it when it is replaced.
            if (_iconCache.Count < cacheCount)
            {
                _iconCache.Enqueue(new CachedIconEntry { Icon = drawingIcon, Path = path });
            }

            return drawingIcon;
        }
        #endregion

        #region Text
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        static void OnTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon notifyIcon = (NotifyIcon)o;
            if (notifyIcon._notifyIcon != null)
            {
                notifyIcon.UpdateText(e.NewValue as string);
            }
        }

        /// <summary>
        /// Picks one of three paths by length. Null text or fewer than 64 characters go through the
        /// public Text setter. From 64 to 127 characters, the text is written into the private
        /// field by reflection. At 128 or more characters the method throws, in line with the
        /// shell's 128-character tooltip buffer, which includes its terminator.
        /// </summary>
        private void UpdateText(string text)
        {
            int length = text == null ? -1 : text.Length;
            if (length >= 128)
            {
                throw new ArgumentOutOfRangeException("text", "Text is limited to 127 characters");
            }
            else if (length >= 64)
            {
                Type type = typeof(System.Windows.Forms.NotifyIcon);

                FieldInfo textField = type.GetField("text", BindingFlags.Instance | BindingFlags.NonPublic);
                textField.SetValue(_notifyIcon, text);

                // This relies on private members named text, added and UpdateIcon. When the icon
                // is already added to the tray, UpdateIcon(true) is invoked so the shell receives
                // the new tooltip.
                FieldInfo addField = type.GetField("added", BindingFlags.Instance | BindingFlags.NonPublic);
                if ((bool)addField.GetValue(_notifyIcon))
                {
                    MethodInfo method = type.GetMethod("UpdateIcon", BindingFlags.Instance | BindingFlags.NonPublic);
                    method.Invoke(_notifyIcon, new object[] { true });
                }
            }
            else
            {
                _notifyIcon.Text = text;
            }
        }
        #endregion

        #region ContextMentu
        public ContextMenu ContextMenu
        {
            get { return (ContextMenu)GetValue(ContextMenuProperty); }
            set { SetValue(ContextMenuProperty, value); }
        }
        #endregion

        #region IsVisible
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        static void OnVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon notifyIcon = o as NotifyIcon;
            if (notifyIcon._notifyIcon != null)
            {
                notifyIcon.UpdateIsVisible((bool)e.NewValue);
            }
        }

        private void UpdateIsVisible(bool newValue)
        {
            // Setting Visible adds the icon to the notification area or removes it from there.
            _notifyIcon.Visible = newValue;
        }
        #endregion

        /// <summary>
        /// Casts this library's ToolTipIcon to the Windows Forms enum by numeric value. Nothing
        /// happens in design mode or after Dispose.
        /// </summary>
        public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
        {
            if (_notifyIcon != null)
            {
                _notifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, (System.Windows.Forms.ToolTipIcon)tipIcon);
            }
        }

        /// <summary>
        /// Subscriptions use a lock-free compare-and-swap loop. Delegate.Combine builds a new
        /// multicast delegate, and the swap is retried whenever another thread changed _mouseClick
        /// between the read and the exchange, so no concurrent add is lost.
        /// </summary>
        public event MouseButtonEventHandler MouseClick
        {
            add
            {
                MouseButtonEventHandler handler = _mouseClick;
                MouseButtonEventHandler currentHandler;
                do
                {
                    currentHandler = handler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Combine(currentHandler, value);
                    handler = Interlocked.CompareExchange<MouseButtonEventHandler>(ref _mouseClick, newHandler, currentHandler);
                }
                while (handler != currentHandler);
            }

            // Same loop with Delegate.Remove; removing a handler that was never added leaves the
            // list unchanged.
            remove
            {
                MouseButtonEventHandler handler = _mouseClick;
                MouseButtonEventHandler currentHandler;
                do
                {
                    currentHandler = handler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Remove(currentHandler, value);
                    handler = Interlocked.CompareExchange<MouseButtonEventHandler>(ref _mouseClick, newHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as MouseClick, applied to _mouseDoubleClick.
        /// </summary>
        public event MouseButtonEventHandler MouseDoubleClick
        {
            add
            {
                MouseButtonEventHandler handler = _mouseDoubleClick;
                MouseButtonEventHandler currentHandler;
                do
                {
                    currentHandler = handler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Combine(currentHandler, value);
                    handler = Interlocked.CompareExchange<MouseButtonEventHandler>(ref _mouseDoubleClick, newHandler, currentHandler);
                }
                while (handler != currentHandler);
            }

            remove
            {
                MouseButtonEventHandler handler = _mouseDoubleClick;
                MouseButtonEventHandler currentHandler;
                do
                {
                    currentHandler = handler;
                    MouseButtonEventHandler newHandler = (MouseButtonEventHandler)Delegate.Remove(currentHandler, value);
                    handler = Interlocked.CompareExchange<MouseButtonEventHandler>(ref _mouseDoubleClick, newHandler, currentHandler);
                }
                while (handler != currentHandler);
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clearing the property cancels a ContextWindow show that is still waiting from the
            // first click. As a result, a double click within the delay never shows the window.
            DelayedMouseLeftButtonClickOperation = null;
            // The field is copied to a local so a concurrent unsubscribe cannot set it to null
            // between the check and the call.
            MouseButtonEventHandler doubleClick = _mouseDoubleClick;
            if (doubleClick != null)
            {
                // The timestamp is 0, the button is mapped by GetMouseButton, and the sender is
                // this object rather than the Windows Forms icon.
                var args = new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, GetMouseButton(e.Button));
                doubleClick(this, args);
            }
        }

        private void NotifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DelayedMouseLeftButtonClickOperation = null;
            // Right clicks only try to open ContextMenu and never reach MouseClick subscribers,
            // even when ContextMenu is null.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TryOpenContextMenu();
                return;
            }

            MouseButtonEventHandler click = _mouseClick;
            if (click != null)
            {
                var args = new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, GetMouseButton(e.Button));
                click(this, args);
            }
        }

        private bool TryOpenContextMenu()
        {
            if (ContextMenu != null)
            {
                // Brings the hidden window of this process to the foreground, then opens the menu
                // at the cursor.
                SafeNativeMethods.SetForegroundWindow(_hwndSource.Handle);
                ContextMenuService.SetPlacement(ContextMenu, PlacementMode.MousePoint);
                ContextMenu.IsOpen = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a single Windows Forms button to its WPF counterpart. None, or a combination of
        /// buttons, throws InvalidOperationException.
        /// </summary>
        private static MouseButton GetMouseButton(System.Windows.Forms.MouseButtons mouseButton)
        {
            switch (mouseButton)
            {
                case System.Windows.Forms.MouseButtons.Left: return MouseButton.Left;
                case System.Windows.Forms.MouseButtons.Right: return MouseButton.Right;
                case System.Windows.Forms.MouseButtons.Middle: return MouseButton.Middle;
                case System.Windows.Forms.MouseButtons.XButton1: return MouseButton.XButton1;
                case System.Windows.Forms.MouseButtons.XButton2: return MouseButton.XButton2;
                default: throw new InvalidOperationException();
            }
        }

        public Window ContextWindow
        {
            get { return (Window)GetValue(ContextWindowProperty); }
            set { SetValue(ContextWindowProperty, value); }
        }

        public static int GetContextWindowShowDelay(DependencyObject obj)
        {
            return (int)obj.GetValue(ContextWindowShowDelayProperty);
        }

        public static void SetContextWindowShowDelay(DependencyObject obj, int value)
        {
            obj.SetValue(ContextWindowShowDelayProperty, value);
        }

        /// <summary>
        /// Keeps at most one subscription of the static ContextWindowHandleMouseClick. Switching
        /// from one window to another removes the handler and adds it again, and null removes it.
        /// Any pending delayed show is canceled first.
        /// </summary>
        static void OnContextWindowChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon notifyIcon = (NotifyIcon)o;
            notifyIcon.DelayedMouseLeftButtonClickOperation = null;
            var oldValue = (Window)e.OldValue;
            var newValue = (Window)e.NewValue;
            if (oldValue != null)
            {
                notifyIcon.MouseClick -= ContextWindowHandleMouseClick;
            }

            if (newValue != null)
            {
                notifyIcon.MouseClick += ContextWindowHandleMouseClick;
            }
        }

        /// <summary>
        /// Reads the delay from the window and the cursor position in device-independent units at
        /// click time, so a delayed show still opens where the click happened. A delay of zero or
        /// less shows the window at once.
        /// </summary>
        private static void ContextWindowHandleMouseClick(object sender, MouseButtonEventArgs e)
        {
            NotifyIcon notifyIcon = (NotifyIcon)sender;
            Window window = notifyIcon.ContextWindow;
            if (window != null)
            {
                int delay = GetContextWindowShowDelay(window);
                Point position = UIHelper.GetMousePosition(null);
                if (delay > 0)
                {
                    notifyIcon.DelayedMouseLeftButtonClickOperation = DispatcherHelper.DelayInvoke(delay, () =>
                    {
                        notifyIcon.OnContextWindowHandleMouseClick(position);
                    });
                }
                else
                {
                    notifyIcon.OnContextWindowHandleMouseClick(position);
                }
            }
        }

        internal DispatcherDelayOperation DelayedMouseLeftButtonClickOperation
        {
            get { return _delayedMouseLeftButtonClickOperation; }
            // Replacing the operation cancels the one it replaces. Assigning the same operation
            // again does nothing, and assigning null only cancels.
            private set
            {
                if (_delayedMouseLeftButtonClickOperation != value)
                {
                    if (_delayedMouseLeftButtonClickOperation != null)
                    {
                        _delayedMouseLeftButtonClickOperation.Cancel();
                    }

                    _delayedMouseLeftButtonClickOperation = value;
                }
            }
        }

        /// <summary>
        /// Reads ContextWindow again when it runs, so a delayed call uses whatever window is set by
        /// then. An enabled window with a manual startup location pops up at the click position,
        /// and other enabled windows are simply shown. A disabled window with a manual location
        /// opens ContextMenu instead, and any other disabled window leads to nothing.
        /// </summary>
        private void OnContextWindowHandleMouseClick(Point position)
        {
            Window window = ContextWindow;
            if (window != null)
            {
                if (window.IsEnabled)
                {
                    if (window.WindowStartupLocation == WindowStartupLocation.Manual)
                    {
                        window.PopupAsync(position);
                    }
                    else
                    {
                        window.Show();
                    }
                }
                else
                {
                    if (window.WindowStartupLocation == WindowStartupLocation.Manual)
                    {
                        TryOpenContextMenu();
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the mouse handlers and disposes the current icon and every cached icon, then
        /// the tray icon and the hidden window. A second call finds both fields null and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (_notifyIcon != null)
            {
                _notifyIcon.MouseClick -= NotifyIcon_MouseClick;
                _notifyIcon.MouseDoubleClick -= NotifyIcon_MouseDoubleClick;
                if (_notifyIcon.Icon != null)
                {
                    _notifyIcon.Icon.Dispose();
                    _notifyIcon.Icon = null;
                }

                // Cached icons other than the current one hold native handles too.
                foreach (CachedIconEntry entry in _iconCache)
                {
                    entry.Icon.Dispose();
                }
                _iconCache.Clear();

                _notifyIcon.Dispose();
                _notifyIcon = null;
            }

            if (_hwndSource != null)
            {
                _hwndSource.Dispose();
                _hwndSource = null;
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable copies such as Clone obtain their new instance here, so copying this
            // object throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Cache entry that pairs an image's string form with the icon loaded for it.
        /// </summary>
        class CachedIconEntry
        {
            public string Path { get; set; }

            public System.Drawing.Icon Icon { get; set; }
        }
    }
}
