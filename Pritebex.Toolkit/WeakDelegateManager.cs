/*
 * Keeps a list of delegate subscriptions that callers can add to, remove from and enumerate. Any
 * entry whose Target has become null is dropped when a scan reaches it. Enumerate yields the live
 * delegates of the requested type in the order they were added.
 */
namespace Pritebex.Toolkit
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class WeakDelegateManager
    {
        private readonly List<WeakDelegateReference> _subscriptions = new List<WeakDelegateReference>();

        public void Add<TDelegate>(TDelegate @delegate) where TDelegate : class
        {
            _subscriptions.Add(new WeakDelegateReference(@delegate as Delegate));
        }

        public void Remove<TDelegate>(TDelegate @delegate) where TDelegate : class
        {
            // Scans newest to oldest and removes only the first equal entry found, so a delegate
            // added twice needs two calls; dead entries passed on the way are pruned.
            for (int i = _subscriptions.Count - 1; i >= 0; i--)
            {
                Delegate subscription = _subscriptions[i].Target;

                if (subscription is null)
                {
                    _subscriptions.RemoveAt(i);
                }
                else if (subscription.Equals(@delegate))
                {
                    _subscriptions.RemoveAt(i);
                    return;
                }
            }
        }

        public IEnumerable<TDelegate> Enumerate<TDelegate>() where TDelegate : class
        {
            // Reverse buffers the whole newest-first walk before yielding, which restores add
            // order and finishes pruning first, so handlers may Add or Remove while the result is
            // being consumed.
            return EnumerateAll<TDelegate>().Reverse();
        }

        private IEnumerable<TDelegate> EnumerateAll<TDelegate>() where TDelegate: class
        {
            for (int i = _subscriptions.Count - 1; i >= 0; i--)
            {
                Delegate target = _subscriptions[i].Target;

                if (target is null)
                {
                    _subscriptions.RemoveAt(i);
                }
                else
                {
                    // Entries of other delegate types are skipped but kept.
                    if (target is TDelegate action)
                    {
                        yield return action;
                    }
                }
            }
        }
    }
}
