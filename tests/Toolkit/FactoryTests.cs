using System;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Extensibility;
using Xunit;

namespace Wcct.Tests.Toolkit
{
    public class FactoryTests
    {
        [Fact]
        public void CacheModesDecideWhetherAnInstanceIsReused()
        {
            var factory = new Factory<object, string>(m => new object(), "metadata");

            object clr = factory.GetOrCreate(FactoryCacheMode.Clr);

            Assert.NotSame(factory.GetOrCreate(FactoryCacheMode.None), factory.GetOrCreate(FactoryCacheMode.None));
            Assert.Same(factory.GetOrCreate(FactoryCacheMode.Singleton), factory.GetOrCreate(FactoryCacheMode.Singleton));
            Assert.Same(clr, factory.GetOrCreate(FactoryCacheMode.Clr));
            GC.KeepAlive(clr);
        }
    }

    public interface IPendingService
    {
    }

    public sealed class PendingService : IPendingService, IDisposable
    {
        public bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    [Collection("Ports")]
    public class ServiceKitTests
    {
        [Fact]
        public void PendingTypeMappingIsCreatedOnlyByTheLookupWithoutFallback()
        {
            ServiceKit.Close();
            ServiceKit.Register<IPendingService, PendingService>();

            IPendingService beforeCreation = ServiceLocator.GetInstance<IPendingService>(null);
            var created = (PendingService)ServiceLocator.GetInstance<IPendingService>();
            IPendingService afterCreation = ServiceLocator.GetInstance<IPendingService>(null);
            ServiceKit.Close();

            Assert.Null(beforeCreation);
            Assert.Same(created, afterCreation);
            Assert.True(created.IsDisposed);
            Assert.Null(ServiceLocator.GetInstance<IPendingService>(null));
        }
    }
}
