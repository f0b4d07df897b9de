/*
 * Exercises ModuleInitializer and ModuleManager against the ModuleRegistration types declared here
 * in the test assembly. The static fields on TestModule and NotAwareModule outlive the instances
 * the initializer creates, so the tests reset them first. One test reads a module catalog written
 * to a temporary XML file and feeds each credit to the manager.
 */
using System.Collections.Generic;
using System.IO;
using Pritebex.Toolkit.Extensibility;
using Pritebex.Toolkit.Modularity;
using Pritebex.Toolkit.Modularity.Behaviors;
using Xunit;

namespace Wcct.Tests.Toolkit
{
    [ModuleRegistration("Test")]
    public sealed class TestModule : IModuleAware
    {
        /// <summary>
        /// Static because the initializer creates the instance itself; it is shared across tests,
        /// so the tests that count entries clear it first.
        /// </summary>
        public static readonly List<IModuleProperties> Initialized = new List<IModuleProperties>();

        public void Initialize(IModuleProperties properties)
        {
            Initialized.Add(properties);
        }
    }

    [ModuleRegistration("NotAware")]
    public sealed class NotAwareModule
    {
        /// <summary>
        /// Stays 0 only if nothing constructs this type, which has no IModuleAware.
        /// </summary>
        public static int Created;

        public NotAwareModule()
        {
            Created++;
        }
    }

    public class ModularityTests
    {
        /// <summary>
        /// Both instances write into one list, so the order of every Setup and Run across behaviors
        /// can be checked.
        /// </summary>
        private sealed class RecordingBehavior : IRegistrationBehavior
        {
            private readonly List<string> _calls;

            public RecordingBehavior(List<string> calls)
            {
                _calls = calls;
            }

            public void Setup(Registration registration) { _calls.Add("Setup"); }

            public void Run(object args) { _calls.Add("Run"); }
        }

        [Fact]
        public void InitializerStartsTheModuleAwareRegistrationsOnceWithTheProperties()
        {
            TestModule.Initialized.Clear();
            NotAwareModule.Created = 0;
            var properties = new ModuleProperties();

            // Scans the whole test assembly, so both registrations are seen; only TestModule may
            // be created and initialized.
            new ModuleInitializer(new[] { new ModuleAwareBehavior() }).Initialize(typeof(TestModule).Assembly, properties);

            Assert.Single(TestModule.Initialized);
            Assert.Same(properties, TestModule.Initialized[0]);
            Assert.Equal(0, NotAwareModule.Created);
        }

        [Fact]
        public void InitializerSetsUpEveryRegistrationBeforeAnyBehaviorRuns()
        {
            var calls = new List<string>();
            var behaviors = new[] { new RecordingBehavior(calls), new RecordingBehavior(calls) };

            // Null properties are fine here because RecordingBehavior ignores them.
            new ModuleInitializer(behaviors).Initialize(typeof(TestModule).Assembly, null);

            // With two behaviors, the last two calls are the two Runs and none appears earlier, so
            // every Setup comes before any Run.
            Assert.Equal(new[] { "Run", "Run" }, calls.GetRange(calls.Count - 2, 2));
            Assert.DoesNotContain("Run", calls.GetRange(0, calls.Count - 2));
            // At least four calls means at least two Setups came before the two Runs.
            Assert.True(calls.Count >= 4);
        }

        [Fact]
        public void ManagerRunsTheCatalogModulesOnceAndGoesOnPastAMissingOne()
        {
            TestModule.Initialized.Clear();
            string source = typeof(TestModule).Assembly.Location;
            string path = Path.GetTempFileName();
            try
            {
                // The first credit names a dll that doesn't exist, the second names this assembly
                // with properties A and B, and the third repeats that path in upper case.
                File.WriteAllText(path,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                    "<Modules>\n" +
                    "  <ModuleCredit>\n    <Source>Missing.Module.dll</Source>\n  </ModuleCredit>\n" +
                    "  <ModuleCredit>\n    <Source>" + source + "</Source>\n" +
                    "    <Properties>\n      <A>1.5</A>\n      <B>x</B>\n    </Properties>\n  </ModuleCredit>\n" +
                    "  <ModuleCredit>\n    <Source>" + source.ToUpperInvariant() + "</Source>\n  </ModuleCredit>\n" +
                    "</Modules>\n");
                var catalog = new XmlModuleCatalog(path);
                catalog.Initialize();
                var manager = new ModuleManager(new ModuleInitializer(new[] { new ModuleAwareBehavior() }));
                var added = new List<bool>();
                foreach (ModuleCredit credit in catalog.Modules)
                {
                    // Expected results are true, true, false: the missing module is still added,
                    // and the upper-cased duplicate is refused, so the path comparison ignores
                    // case.
                    added.Add(manager.AddModule(credit));
                }

                // The second Run must not initialize again, and the missing module must not stop
                // the first.
                manager.Run();
                manager.Run();

                Assert.Equal(new[] { true, true, false }, added);
                Assert.Single(TestModule.Initialized);
                // The XML text 1.5 comes back converted to double, and B comes back as the string
                // x.
                Assert.Equal(1.5, TestModule.Initialized[0].GetProperty<double>("A", 0));
                Assert.Equal("x", TestModule.Initialized[0].GetProperty<string>("B", null));
            }
            finally
            {
                // Deletes the temp file even when an assertion failed.
                File.Delete(path);
            }
        }
    }
}
