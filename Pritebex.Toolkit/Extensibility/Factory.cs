using System;

namespace Pritebex.Toolkit.Extensibility
{
    /// <summary>
    /// Creates instances from its metadata and keeps them as the cache mode asks.
    /// </summary>
    /// <typeparam name="T">The type of the instances.</typeparam>
    /// <typeparam name="TMetadata">The type of the metadata.</typeparam>
    public sealed class Factory<T, TMetadata> where T : class
    {
        private readonly Func<TMetadata, T> _creator;
        private readonly WeakReference _clrInstance = new WeakReference(null);
        private T _singletonInstance;

        public Factory(Func<TMetadata, T> creator, TMetadata metadata)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }
            _creator = creator;
            Metadata = metadata;
        }

        public TMetadata Metadata { get; private set; }

        /// <summary>
        /// None creates a new instance on each call, Clr returns the last one while it is still
        /// referenced, Singleton keeps the first one for the lifetime of the factory.
        /// </summary>
        public T GetOrCreate(FactoryCacheMode cacheMode)
        {
            switch (cacheMode)
            {
                case FactoryCacheMode.Singleton:
                    if (_singletonInstance == null)
                    {
                        _singletonInstance = _creator(Metadata);
                    }
                    return _singletonInstance;
                case FactoryCacheMode.Clr:
                    var instance = (T)_clrInstance.Target;
                    if (instance == null)
                    {
                        instance = _creator(Metadata);
                        _clrInstance.Target = instance;
                    }
                    return instance;
                default:
                    return _creator(Metadata);
            }
        }
    }
}
