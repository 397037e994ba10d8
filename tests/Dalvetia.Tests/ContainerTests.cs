/*
 * Checks the dependency container through one interface registered under a different key for each
 * case. By default, Resolve builds a new object on each call. A registration flagged as single
 * gives back one shared object, and a registered instance comes back as it was given. Constructor
 * arguments can also be supplied by parameter name when resolving.
 */
using System.Collections.Generic;
using Dalvetia.Dashboard.DependencyInjection;
using Xunit;

namespace Dalvetia.Tests
{
    public class ContainerTests
    {
        public interface IGreeter
        {
            string Name { get; }
        }

        public class Greeter : IGreeter
        {
            public string Name { get; set; }
        }

        public class NamedGreeter : IGreeter
        {
            public NamedGreeter(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }

        [Fact]
        public void Resolve_ReturnsWhatWasRegistered_ByLifetimeKeyAndOverride()
        {
            // The distinct keys keep the four registrations of IGreeter apart in the one
            // container.
            Container container = Container.Instance;

            container.RegisterType<IGreeter, Greeter>("fresh");
            Assert.NotSame(container.Resolve<IGreeter>("fresh"), container.Resolve<IGreeter>("fresh"));

            container.RegisterType<IGreeter, Greeter>("single", true);
            Assert.Same(container.Resolve<IGreeter>("single"), container.Resolve<IGreeter>("single"));

            Greeter given = new Greeter { Name = "given" };
            container.RegisterInstance<IGreeter, Greeter>("given", given);
            Assert.Same(given, container.Resolve<IGreeter>("given"));

            container.RegisterType<IGreeter, NamedGreeter>();
            // The dictionary key is NamedGreeter's constructor parameter name, and the test
            // expects the value to reach that constructor.
            IGreeter named = container.Resolve<IGreeter>(new Dictionary<string, object> { { "name", "override" } });
            Assert.Equal("override", named.Name);
        }
    }
}
