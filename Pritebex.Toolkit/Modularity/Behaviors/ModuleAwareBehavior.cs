/*
 * Defers module start-up. Setup queues a factory for each registration that carries a
 * ModuleRegistrationAttribute and whose source type implements IModuleAware. Run drains the queue
 * in that order: it creates each module through its public parameterless constructor and calls
 * Initialize with args cast to IModuleProperties, which is null for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Modularity.Behaviors {
	public sealed class ModuleAwareBehavior : IRegistrationBehavior {
		public void Setup(Registration registration) {
			var attribute = registration.Attributes.FirstOrDefault(at => at is ModuleRegistrationAttribute);
			if (attribute != null && typeof(IModuleAware).IsAssignableFrom(registration.SourceType)) {
				var factory = new Factory<IModuleAware, IModuleRegistration>(
					arg => (IModuleAware)Activator.CreateInstance(registration.SourceType), 
					(IModuleRegistration)attribute
				);
				_moduleFactories.Enqueue(factory);
			}
		}

		public void Run(Object args) {
			var moduleProperties = args as IModuleProperties;
			// Because the queue is emptied, a later Run handles only registrations set up since
			// the previous Run.
			while (_moduleFactories.Count > 0) {
				var moduleFactory = _moduleFactories.Dequeue();
				var moduleInstance = moduleFactory.GetOrCreate(FactoryCacheMode.Clr);
				moduleInstance.Initialize(moduleProperties);
			}
		}

		private readonly Queue<Factory<IModuleAware, IModuleRegistration>> _moduleFactories = new Queue<Factory<IModuleAware, IModuleRegistration>>();
	}
}
