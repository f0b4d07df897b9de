/*
 * Attached properties that run an ICommand when a FrameworkElement raises Loaded. Setting Command
 * or CommandParameter, in either order, lazily creates one LoadCommandBehavior per element, keeps
 * it in a private attached property, and copies the new value into it. The behavior subscribes to
 * Loaded once, in its constructor. On each Loaded it reads the current Command and
 * CommandParameter and executes the command only if CanExecute returns true. Elements that are not
 * FrameworkElement are ignored.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Pritebex.Toolkit.Behaviors {
	public static class LoadBehavior {
		public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
			"Command"
			, typeof(ICommand)
			, typeof(LoadBehavior)
			, new PropertyMetadata(null, OnCommandChanged)
		);

		private static readonly DependencyProperty LoadCommandBehaviorProperty = DependencyProperty.RegisterAttached(
			"LoadCommandBehavior"
			, typeof(LoadCommandBehavior)
			, typeof(LoadCommandBehavior)
			, new PropertyMetadata(null)
		);

		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
			"CommandParameter"
			, typeof(Object)
			, typeof(LoadBehavior)
			, new PropertyMetadata(null, OnCommandParameterChanged)
		);

		public static ICommand GetCommand(DependencyObject obj) {
			return (ICommand)obj.GetValue(CommandProperty);
		}

		public static void SetCommand(DependencyObject obj, ICommand value) {
			obj.SetValue(CommandProperty, value);
		}

		private static LoadCommandBehavior GetLoadCommandBehavior(DependencyObject obj) {
			return (LoadCommandBehavior)obj.GetValue(LoadCommandBehaviorProperty);
		}

		private static void SetLoadCommandBehavior(DependencyObject obj, LoadCommandBehavior value) {
			obj.SetValue(LoadCommandBehaviorProperty, value);
		}

		public static Object GetCommandParameter(DependencyObject obj) {
			return obj.GetValue(CommandParameterProperty);
		}

		public static void SetCommandParameter(DependencyObject obj, Object value) {
			obj.SetValue(CommandParameterProperty, value);
		}

		private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var control = d as FrameworkElement;
			if (control != null) {
				// Creating the behavior here attaches the Loaded handler as soon as either
				// property is first set. A command that is set after the element has already
				// loaded runs only on a later Loaded.
				var behavior = GetOrCreateCommandBehavior(control);
				behavior.Command = e.NewValue as ICommand;
			}
		}

		private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var control = d as FrameworkElement;
			if (control != null) {
				var behavior = GetOrCreateCommandBehavior(control);
				behavior.CommandParameter = e.NewValue;
			}
		}

		private static LoadCommandBehavior GetOrCreateCommandBehavior(FrameworkElement control) {
			var behavior = GetLoadCommandBehavior(control);
			// The private attached property keeps one behavior per element, so repeated sets reuse
			// it and never add a second Loaded handler.
			if (behavior == null) {
				behavior = new LoadCommandBehavior(control);
				SetLoadCommandBehavior(control, behavior);
			}
			return behavior;
		}

		internal sealed class LoadCommandBehavior {
			public LoadCommandBehavior(FrameworkElement control) {
				if (control == null) {
					throw new ArgumentNullException("control");
				}
				_target = new WeakReference(control);
				// The handler is never removed, so the command runs again each time the element
				// raises Loaded, for example when it re-enters the visual tree.
				control.Loaded += delegate { ExecuteCommand(); };
			}

			public ICommand Command {
				get;
				set;
			}

			public Object CommandParameter {
				get;
				set;
			}

			public FrameworkElement TargetObject {
				get { 
					return _target.Target as FrameworkElement;
				}
			}

			private Boolean ExecuteCommand() {
				if (Command != null && Command.CanExecute(CommandParameter)) {
					Command.Execute(CommandParameter);
					return true;
				}
				return false;
			}

			private WeakReference _target;
		}
	}
}
