/*
 * Remembers a delegate without keeping its target object alive. The target is held weakly and the
 * method and delegate type strongly, and Target builds a new delegate on each read, or returns
 * null once an instance target is gone.
 */
using System;
using System.Reflection;

namespace Pritebex.Toolkit {
	public class WeakDelegateReference {
		private readonly WeakReference _weakReference;
		private readonly MethodInfo _method;
		private readonly Type _delegateType;

		public WeakDelegateReference(Delegate @delegate) {
			if (@delegate == null) {
				throw new ArgumentNullException("delegate");
			}

			_weakReference = new WeakReference(@delegate.Target);
			_method = @delegate.Method;
			_delegateType = @delegate.GetType();
		}

		public Boolean IsAlive {
			get {
				// Static methods have no target, so they always count as alive.
				return _method.IsStatic || _weakReference.IsAlive;
			}
		}

		public Delegate Target {
			get {
				if (_method.IsStatic) {
					return Delegate.CreateDelegate(_delegateType, null, _method);
				}

				if (_weakReference.IsAlive) {
					var target = _weakReference.Target;
					return Delegate.CreateDelegate(_delegateType, target, _method);
				}
				return null;
			}
		}
	}
}
