/*
 * Keeps a tray icon whose context menu and tooltip text follow what services add and remove. Each
 * activity is mapped to its own menu item so that the item can be removed later. Indications are
 * kept in the order they were added, and the text falls back to the newest one still present, or
 * to the default text when none is left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Controls;
using Wcct.Infrastructure;

namespace Wcct
{
    /// <summary>
    /// The tray icon: its menu lists the activities above Open and Exit, and its text shows the
    /// latest indication.
    /// </summary>
    internal sealed class TrayDataService : ITrayDataService, IDisposable
    {
        private const string DefaultText = "Wcct";

        private readonly NotifyIcon _icon;
        private readonly ContextMenu _menu = new ContextMenu();
        private readonly Dictionary<object, MenuItem> _activities = new Dictionary<object, MenuItem>();
        private readonly List<Indication> _indications = new List<Indication>();

        public TrayDataService()
        {
            var open = new MenuItem { Header = "Open" };
            open.Click += (sender, e) => Application.Current.Activate();
            var exit = new MenuItem { Header = "Exit" };
            // Shutdown ends the program through App.OnExit, which closes ServiceKit.
            exit.Click += (sender, e) => Application.Current.Shutdown();
            _menu.Items.Add(open);
            _menu.Items.Add(exit);

            _icon = new NotifyIcon
            {
                Icon = new BitmapImage(new Uri("pack://application:,,,/Wcct;component/Wcct.ico")),
                Text = DefaultText,
                ContextMenu = _menu,
                IsVisible = true
            };
        }

        public void AddActivity(object activity)
        {
            var item = new MenuItem { Header = activity };
            // Inserting at index 0 puts the newest activity first, above older activities and
            // above Open and Exit.
            _menu.Items.Insert(0, item);
            // Activities are dictionary keys, so adding the same activity twice makes Add throw.
            _activities.Add(activity, item);
        }

        public void RemoveActivity(object activity)
        {
            MenuItem item;
            // Removing an activity that was never added, or was already removed, does nothing.
            if (_activities.TryGetValue(activity, out item))
            {
                _menu.Items.Remove(item);
                _activities.Remove(activity);
            }
        }

        public void AddIndication(Indication indication)
        {
            _indications.Add(indication);
            UpdateText();
        }

        public void RemoveIndication(Indication indication)
        {
            // Indication does not override Equals, so only the instance that was added is matched.
            // An unknown instance changes nothing, but the text is still refreshed.
            _indications.Remove(indication);
            UpdateText();
        }

        private void UpdateText()
        {
            if (_indications.Count > 0)
            {
                // For example, after adding A and then B, the text shows B. Removing B shows A
                // again, while removing A instead leaves B shown.
                Indication latest = _indications[_indications.Count - 1];
                _icon.Text = latest.Title + ": " + latest.Text;
            }
            else
            {
                _icon.Text = DefaultText;
            }
        }

        /// <summary>
        /// Removes the icon from the tray.
        /// </summary>
        public void Dispose()
        {
            _icon.Dispose();
        }
    }
}
