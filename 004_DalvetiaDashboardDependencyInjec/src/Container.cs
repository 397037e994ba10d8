/*
 * Wraps one UnityContainer and one AssemblyLoader in a single shared object for the whole process.
 * Callers register a contract with its implementation, optionally under a string key and
 * optionally as a singleton, and then resolve it by type, by key or with constructor-parameter
 * overrides. Because the AssemblyLoader exposed here exists only once, its AutoLoad can succeed
 * only once.
 */
namespace Dalvetia.Dashboard.DependencyInjection
{
    using System.Collections.Generic;
    using System.Linq;
    using Unity;
    using Unity.Lifetime;
    using Unity.Resolution;

    public class Container
    {
        /// <summary>
        /// Built by the static initializer, and the private constructor stops other instances.
        /// </summary>
        private static readonly Container instance = new Container();
        private readonly UnityContainer container;

        private Container()
        {
            this.container = new UnityContainer();
            this.AssemblyLoader = new AssemblyLoader();
        }

        public static Container Instance
        {
            get { return instance; }
        }

        public AssemblyLoader AssemblyLoader { get; private set; }

        public void RegisterType<TContract, TImplementation>() where TImplementation : TContract
        {
            // By default each Resolve builds a new instance.
            this.RegisterType<TContract, TImplementation>(false);
        }

        public void RegisterType<TContract, TImplementation>(string key)
            where TImplementation : TContract
        {
            this.RegisterType<TContract, TImplementation>(key, false);
        }

        public void RegisterType<TContract, TImplementation>(bool singleton)
            where TImplementation : TContract
        {
            if (singleton)
            {
                // ContainerControlledLifetimeManager keeps the first instance it builds and
                // returns it for every later Resolve.
                container.RegisterType<TContract, TImplementation>(new ContainerControlledLifetimeManager());
            }
            else
            {
                container.RegisterType<TContract, TImplementation>();
            }
        }

        public void RegisterType<TContract, TImplementation>(string key, bool singleton)
            where TImplementation : TContract
        {
            if (singleton)
            {
                // A keyed registration is found only by Resolve with the same key.
                container.RegisterType<TContract, TImplementation>(key, new ContainerControlledLifetimeManager());
            }
            else
            {
                container.RegisterType<TContract, TImplementation>(key);
            }
        }

        public void RegisterInstance<TContract, TImplementation>(TImplementation impl)
            where TImplementation : TContract
        {
            // Later Resolve calls for TContract return this object.
            container.RegisterInstance<TContract>(impl);
        }

        public void RegisterInstance<TContract, TImplementation>(string key, TImplementation impl)
            where TImplementation : TContract
        {
            container.RegisterInstance<TContract>(key, impl);
        }

        public TContract Resolve<TContract>()
        {            
            return container.Resolve<TContract>();
        }

        public TContract Resolve<TContract>(Dictionary<string, object> overrides)
        {
            var paras = new ParameterOverrides();

            // Each entry overrides the constructor parameter with that name; for example
            // {"timeout", 30} passes 30 to a parameter named timeout.
            foreach (var kv in overrides)
            {
                paras.Add(kv.Key, kv.Value);
            }

            return container.Resolve<TContract>(paras.Cast<ResolverOverride>().ToArray());
        }

        public TContract Resolve<TContract>(string key)
        {
            return container.Resolve<TContract>(key);
        }
    }
}
